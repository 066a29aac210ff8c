// Stand-in for I2 Text Animation: no visuals, so playing an animation does nothing.
using UnityEngine;

namespace I2.TextAnimation
{
    public class TextAnimation : MonoBehaviour
    {
        public void PlayAnim(int animSlot = -1)
        {
        }
    }
}
