/*
 * Handles scene switches. LoadLevel stores the target scene name in a static field and starts a
 * fade to black. The loading scene's Start then loads that scene asynchronously with activation
 * held back and animates a fill bar. It plays the Hide trigger and calls ExitNow, which activates
 * the new scene and fades back in.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;



public class LoadingScreen : MonoBehaviour
{
	/// <summary>
	/// Shared between the static LoadLevel and the loading scene instance that reads it in
	/// LoadScene.
	/// </summary>
	public static string LevelToLoad = "";
    public static bool LoadingNow = false;
    public static string LasttLevelLoaded = "";
    public static string NeedBackTo = "";

    public Animator Animator;
	public Image FillBar;
    public ParticleSystem ParticleHalo;

	private AsyncOperation async;

    internal static void LoadLevel(string level)
    {
        LevelToLoad = level;
        Main.main.FadeInBlack();
    }

	// Use this for initialization
	void Start () {
		Resources.UnloadUnusedAssets();
		StartCoroutine (LoadScene ());
		Animator.SetTrigger ("Show");

	}


    public void ExitNow()
    {
        // The UI stays blocked for half a second of the switch.
        Main.main.BlockedUITickCount = 0.5f;
        LoadingNow = false;
        async.allowSceneActivation = true;
        Main.main.FadeOutBlack();
        Dialogs.CloseModals();
    }

	private System.Collections.IEnumerator LoadScene() {
		FillBar.GetComponent<RectTransform> ().sizeDelta = new Vector2 (25, 35);
        ParticleHalo.Play();
        ParticleHalo.gameObject.SetActive(true);
       async = SceneManager.LoadSceneAsync(LevelToLoad);
    
		// With activation disallowed, Unity's async progress stops at 0.9, which is why the first
		// loop ends there.
		async.allowSceneActivation = false;
		float progress = 0;
		while (progress < .9f) {
			// The bar grows 0.01 every 0.01 s but never passes the real load progress.
			if (progress < async.progress) progress += 0.01f;
			// The width runs from 25 at 0 to 512 at full progress; for example, 0.5 gives 25 +
			// 243.5 = 268.5.
			FillBar.GetComponent<RectTransform> ().sizeDelta = new Vector2 (25 + 487 * progress, 35);
			yield return new WaitForSeconds (0.01f);
		}

		// The last tenth is filled without waiting on the load, which is only finished by
		// activation.
		while (progress < 1) {
			progress += 0.01f;
			FillBar.GetComponent<RectTransform> ().sizeDelta = new Vector2 (25 + 487 * progress, 35);
			yield return new WaitForSeconds (0.01f);
		}


        ParticleHalo.Stop();
        ParticleHalo.gameObject.SetActive(false);
		Animator.SetTrigger ("Hide");
		yield return new WaitForSeconds (.5f);
        ExitNow();

	}



}
