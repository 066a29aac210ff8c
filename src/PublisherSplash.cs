/*
 * Shows up to three splash images and then switches to the "splash" scene. Start reads the images
 * from StreamingAssets, fades out the black cover and starts loading the scene in the background
 * with activation held back. Update waits about two seconds after the cover is fully clear, then
 * fades to the next image that loaded, or fades in for the last time and lets the held scene
 * activate through GoToMenu. A key press after the first second shortens the wait. Delay,
 * SplashNow and the cover's alpha are the state that Update and the fade callbacks share.
 */
using DarkTonic.MasterAudio;

using System.Collections;
using System.IO;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PublisherSplash : MonoBehaviour
{
    public SpriteFadeInOut Black;
    private bool Completed;
    private float Delay;
    public Sprite Splash1;
    private string Splash1File;
    public Sprite Splash2;
    private string Splash2File;
    public Sprite Splash3;
    private string Splash3File;
    public Image SplashSprites;
    private AsyncOperation async;
    public bool LoadingMain = true;
    public bool PodeSair = false;
    public int SplashNow = 1;

    private void Start()
    {
        Splash1File = Application.streamingAssetsPath + "/splash1.jpg";
        Splash2File = Application.streamingAssetsPath + "/splash2.jpg";
        Splash3File = Application.streamingAssetsPath + "/splash3.jpg";

        // The three image loads and the scene load run as separate coroutines, so the first image
        // may show after the fade has begun.
        StartCoroutine("LoadSplash1");
        StartCoroutine("LoadSplash2");
        StartCoroutine("LoadSplash3");
        Black.gameObject.SetActive(true);
        Black.FadeOut();
        LoadingMain = false;
        StartCoroutine(LoadSplash());
    }

    private IEnumerator LoadSplash1()
    {
        // Paths with "://", as on platforms where StreamingAssets is not a plain folder, are
        // fetched with WWW; otherwise the file is read from disk, and if it is missing the sprite
        // set in the inspector is kept.
        if (Splash1File.Contains("://"))
        {
            WWW www = new WWW(Splash1File);
            yield return www;
            Texture2D texture = www.texture;
            www.Dispose();

            if (texture)
            {
                Splash1 = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1.0f);
            }
        }
        else
        {
            // The 2x2 texture is only a placeholder; LoadImage resizes it to the image's real
            // size.
            Texture2D spriteTexture = new Texture2D(2, 2);
            if (File.Exists(Splash1File))
            {
                spriteTexture.LoadImage(File.ReadAllBytes(Splash1File));
                Splash1 = Sprite.Create(spriteTexture, new Rect(0, 0, spriteTexture.width, spriteTexture.height), new Vector2(0.5f, 0.5f), 1.0f);
            }
        }

        // Only the first image is put on screen here; the second and third are set by the fade
        // callbacks ShowSplash2 and ShowSplash3.
        SplashSprites.sprite = Splash1;
    }

    private IEnumerator LoadSplash2()
    {
        if (Splash2File.Contains("://"))
        {
            WWW www = new WWW(Splash2File);
            yield return www;
            Texture2D texture = www.texture;
            www.Dispose();

            if (texture)
            {
                Splash2 = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1.0f);
            }
        }
        else
        {
            Texture2D spriteTexture = new Texture2D(2, 2);
            if (File.Exists(Splash2File))
            {
                spriteTexture.LoadImage(File.ReadAllBytes(Splash2File));
                Splash2 = Sprite.Create(spriteTexture, new Rect(0, 0, spriteTexture.width, spriteTexture.height), new Vector2(0.5f, 0.5f), 1.0f);
            }
        }
    }

    private IEnumerator LoadSplash3()
    {
        if (Splash3File.Contains("://"))
        {
            WWW www = new WWW(Splash3File);
            yield return www;
            Texture2D texture = www.texture;
            www.Dispose();

            if (texture)
            {
                Splash3 = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1.0f);
            }
        }
        else
        {
            Texture2D spriteTexture = new Texture2D(2, 2);
            if (File.Exists(Splash3File))
            {
                spriteTexture.LoadImage(File.ReadAllBytes(Splash3File));
                Splash3 = Sprite.Create(spriteTexture, new Rect(0, 0, spriteTexture.width, spriteTexture.height), new Vector2(0.5f, 0.5f), 1.0f);
            }
        }
    }

    private void Update()
    {
        if (!Completed)
        {
            Delay += Time.deltaTime;
            if (Delay > 2.0f)
            {
                if (!Completed)
                {
                    // Only steps forward once the cover is fully clear, i.e. the previous fade-out
                    // has finished.
                    if (Black.Color.a == 0f)
                    {
                        Delay = 0f;
                        SplashNow++;
                        // Each later image is shown only if its sprite exists; when it does not,
                        // the sequence ends at that step.
                        if (SplashNow == 2 && Splash2)
                        {
                            Black.FadeIn(ShowSplash2);
                        }
                        else if (SplashNow == 3 && Splash3)
                        {
                            Black.FadeIn(ShowSplash3);
                        }
                        else
                        {
                            if (!LoadingMain)
                            {
                                Completed = true;
                                Black.FadeIn(GoToMenu);
                            }
                            else
                            {
                                // Keeps Delay above 2 so the check runs again on the next frame
                                // while LoadingMain is true.
                                Delay = 3.5f;
                            }
                        }
                    }
                }
            }

            if (Input.anyKeyDown)
            {
                if (Black.Color.a == 0f)
                {
                    // Skipping is allowed only after 1 s of showing: setting Delay to 4 makes the
                    // check above move on at the next frame.
                    if (Delay > 1)
                    {
                        Delay = 4;
                    }
                }
            }
        }
    }

    private void ShowSplash3()
    {
        SplashSprites.sprite = Splash3;
        Black.FadeOut();
    }

    private void ShowSplash2()
    {
        SplashSprites.sprite = Splash2;
        Black.FadeOut();
    }

    public void GoToMenu()
    {
        // Needs async, which LoadSplash sets when Start runs.
        async.allowSceneActivation = true;
    }

    private IEnumerator LoadSplash()
    {
        async = SceneManager.LoadSceneAsync("splash", LoadSceneMode.Single);
        // With activation held back the load stops before finishing, so the yield below and the
        // PodeSair flag wait until GoToMenu allows activation.
        async.allowSceneActivation = false;
        yield return async;
        PodeSair = true;
    }
}
