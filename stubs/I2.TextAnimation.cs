// Stand-in for I2 Text Animation: no visuals; counts the animations played.
using UnityEngine;

namespace I2.TextAnimation
{
    public class TextAnimation : MonoBehaviour
    {
        /// <summary>Player/test hook: how many times PlayAnim was called.</summary>
        public int PlayCount;

        public void PlayAnim(int animSlot = -1)
        {
            PlayCount++;
        }
    }
}
