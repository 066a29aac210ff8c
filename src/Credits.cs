using UnityEngine;
using DG.Tweening;
using TMPro;

public class Credits : MonoBehaviour
{

    [Header("Editor")]
    public int CreditsTime ;
    public RectTransform Scroll;
    public TextMeshPro LabelVersion;
    public SpriteRenderer LogoGroup;
    public SpriteRenderer LogoFrame;
    public int MaxY;
    Tween Timer;
    
    // Use this for initialization
    void Start()
    {

        LabelVersion.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("version"), MainBase.Version);
        

        // Scrolls to MaxY over CreditsTime seconds after a 0.5 second delay; the delayed call
        // matches that delay plus duration.
        Scroll.DOAnchorPos(new Vector3(0, MaxY), CreditsTime).SetEase(Ease.Linear).SetDelay(0.5f);
        
        Timer = DOVirtual.DelayedCall(CreditsTime + 0.5f, () => {
            Completed();
        });

       

        Main.main.FadeOutBlack();

    }

    void Update()
    {
        // A click skips the credits unless a load is already running, so a scene is not requested
        // twice; the timer's call is dropped for the same reason.
        if(Input.GetMouseButtonUp(0))
        {
            if(!LoadingScreen.LoadingNow)
            {
                Timer.Kill();
                Completed();
            }
        }
    }

    /// <summary>
    /// Returns to NeedBackTo when it is set and then clears it; otherwise it loads the main menu.
    /// Both the timer and a click can end up here.
    /// </summary>
    static void Completed()
    {
        if (LoadingScreen.NeedBackTo != "")
        {
            LoadingScreen.LoadLevel(LoadingScreen.NeedBackTo);
            LoadingScreen.NeedBackTo = "";
        }
        else
        {
            LoadingScreen.LoadLevel("mainmenu");
        }
    }
}
