/*
 * Pulses a post-processing volume's blend weight: entering its trigger or calling Trigger sets it
 * to full, and each frame it fades linearly back toward zero.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace SCPE
{
    public class VolumeTrigger : MonoBehaviour
    {
        [Header("Target volume")]
        public PostProcessVolume volume;

        [Space]
        public float decreaseSpeed = 1;

        float currentWeight;

        /// <summary>
        /// Starts the volume at zero weight, using this object's own volume if none is assigned.
        /// </summary>
        void OnEnable()
        {
            if (volume == null)
            {
                volume = GetComponent<PostProcessVolume>();
                if (volume)
                {
                    volume.weight = 0;
                }
            }
            else
            {
                volume.weight = 0;
            }
        }

        void OnTriggerEnter(Collider other)
        {
            Trigger();
        }

        public void Trigger()
        {
            currentWeight = 1;
        }

        void Update()
        {
            if (!volume) return;

            // Clamp01 stops the fade at 0; at speed 1 with 0.02 s frames, weight 1 becomes 0.98.
            currentWeight = Mathf.Clamp01(currentWeight - Time.deltaTime * decreaseSpeed);

            volume.weight = currentWeight;
        }
    }
}
