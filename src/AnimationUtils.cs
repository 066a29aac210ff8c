/*
 * Adds random variation each time the object is enabled. It may hide the object, set an Animator's
 * Random parameter, or start a PlayableDirector at a random time, and it re-rolls that Animator
 * parameter about once a second. It also offers small public actions for playing a sound,
 * cross-fading an animation and deactivating the object.
 */
using System;
using DarkTonic.MasterAudio;
using UnityEngine;

public class AnimationUtils : MonoBehaviour
{
    public Animation Animation;
    /// <summary>
    /// Static, so this one switch gates PlaySound on every instance at once.
    /// </summary>
    public static bool CanPlaySound = true;

    [Header("Random Invisible")]
    public bool RandomInvisible;
    public GameObject RequiresGameObject;

    [Header("AnimatorRandomTime")]
    public Animator AnimatorRandomTime;

    [Header("Playable Director Random Time")]
    public UnityEngine.Playables.PlayableDirector PlayableDirectorRandomTime;

    [Header("Runtime")]
    float TickCount;

    private void OnEnable()
    {
        if (RandomInvisible)
        {
	        // Hides the object on about half of enables (values 0 to 49 out of 0 to 99). It always
	        // hides it when RequiresGameObject is assigned but is itself inactive.
	        if (UnityEngine.Random.Range(0, 100) < 50 || (RequiresGameObject != null && !RequiresGameObject.gameObject.activeSelf))
	        {
		        gameObject.SetActive(false);
	        }
        }

        if (AnimatorRandomTime)
        {
            // The int overload of Random.Range excludes the upper bound, so the parameter gets a
            // value from 0 to 10.
            AnimatorRandomTime.SetInteger("Random", Mathf.RoundToInt(UnityEngine.Random.Range(0, 11)));
        }

        if (PlayableDirectorRandomTime)
        {
            PlayableDirectorRandomTime.time = UnityEngine.Random.Range(0, (float)PlayableDirectorRandomTime.duration);
        }
    }

    private void Update()
    {
        TickCount += Time.deltaTime;
        if (TickCount > 1)
        {
            // Setting the count to zero drops any overshoot, so a frame ending at 1.03 s starts
            // the next count from 0.
            TickCount = 0;

            if (AnimatorRandomTime)
            {
                AnimatorRandomTime.SetInteger("Random", Mathf.RoundToInt(UnityEngine.Random.Range(0, 11)));
            }
        }
    }

    public void PlaySound(string Sound)
    {
        if (CanPlaySound)  MasterAudio.PlaySound(Sound);
    }

    public void ChangeAnimation(string name)
    {
        if (Animation)
        {
            Animation.CrossFade(name, 1);
        }
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
