// Stand-in for Unity's Post Processing stack: a volume is only its blend weight.
namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessVolume : MonoBehaviour
    {
        public float weight = 1f;
    }
}
