/*
 * Options dialog. OnEnable loads the volume sliders and every toggle from the global and
 * active-player save data, then calls Backup on the global save data; Cancel calls Restore and
 * closes. Volume, full-screen, cursor, help and hint changes apply at once through their handlers,
 * while mode and difficulty are written only on Ok. Ok saves, and if mode or difficulty differs
 * from the values held in _GameMode and _Difficulty while a level is on screen, it opens the
 * restart prompt instead of closing.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class formOptions : MonoBehaviour
{
    public Slider MusicVolume;
    public Slider SFXVolume;
    public GameObject LanguageGameObject;
    public Image btFlag;
    public Toggle cbFullScreen;
    public Toggle cbCustomCursor;
    public Toggle cbShowHelp;
    public Toggle cbMatchHint;
    public Toggle cbCasual;
    public Toggle cbExpert;
    public Toggle cbRelaxed;
    public Toggle cbChallenge;
    public Toggle cbTimed;
    public List<Toggle> LanguageToggles = new List<Toggle>();
    
    void Start()
    {
    }

    private void OnEnable()
    {
        SFXVolume.value = Main.main.SaveData.SfxVolume;
        MusicVolume.value = Main.main.SaveData.MusicVolume;
        cbChallenge.isOn = Main.main.Player.SaveData.GameMode == GameMode.gmChallenge;
        cbRelaxed.isOn = Main.main.Player.SaveData.GameMode == GameMode.gmRelaxed;
        cbTimed.isOn = Main.main.Player.SaveData.GameMode == GameMode.gmTimed;
        cbCasual.isOn = Main.main.Player.SaveData.Difficulty == Difficulty.Casual;
        cbExpert.isOn = Main.main.Player.SaveData.Difficulty == Difficulty.Expert;
        cbFullScreen.isOn = Main.main.SaveData.FullScreen;
        cbCustomCursor.isOn = Main.main.SaveData.CustomCursor;
        cbShowHelp.isOn = Main.main.Player.SaveData.ShowHelp;
        cbMatchHint.isOn = Main.main.Player.SaveData.MatchHint;

        Main.main.SaveData.Backup();
    }

    public void UpdateFlagSprite()
    {
        // The flag sprite name is derived from the current language through AsFlagSprite and
        // looked up in the game atlas.
        btFlag.sprite = Main.main.GameSpriteAtlas.GetSprite(Main.main.SaveData.GameLanguage.AsFlagSprite());
    }
    
    public void Ok()
    {
        // Later checks win, so Timed beats Challenge beats Relaxed if several are on; with none
        // on, the saved mode is kept.
        if (cbRelaxed.isOn) Main.main.Player.SaveData.GameMode = GameMode.gmRelaxed;
        if (cbChallenge.isOn) Main.main.Player.SaveData.GameMode = GameMode.gmChallenge;
        if (cbTimed.isOn) Main.main.Player.SaveData.GameMode = GameMode.gmTimed;

        if (cbCasual.isOn) Main.main.Player.SaveData.Difficulty = Difficulty.Casual;
        if (cbExpert.isOn) Main.main.Player.SaveData.Difficulty = Difficulty.Expert;

        // Save runs before the comparison, so the new choice is stored whether or not a restart is
        // offered.
        Main.main.Save();
        // The restart prompt appears only while a level UI exists and is active in the hierarchy;
        // on that path this dialog is left open.
        if (Main.main.Player.SaveData.GameMode != Main.main.SaveData._GameMode || Main.main.Player.SaveData.Difficulty != Main.main.SaveData._Difficulty)
            if (LevelUI.instance != null && LevelUI.instance.gameObject.activeInHierarchy)
            {
                Dialogs.ShowDialog(Main.main.GameModeRestart);
                return;
            }
        Dialogs.CloseDialog(gameObject);
    }


    public void Cancel()
    {
        Main.main.SaveData.Restore();
        Dialogs.CloseDialog(gameObject);
    }

    /// <summary>
    /// These handlers are wired to the controls and apply each change at once rather than waiting
    /// for Ok.
    /// </summary>
    public void FullScreen(bool value)
    {
        Main.main.SetFullScreen(value);
    }

    public void ShowHelp(bool value)
    {
        Main.main.Player.SaveData.ShowHelp = value;
    }

    public void CustomCursor(bool value)
    {
        Main.main.SaveData.CustomCursor = value;
        Main.main.SetCustomCursor(value);
    }

    public void MatchHint(bool value)
    {
        Main.main.Player.SaveData.MatchHint = value;
    }

    public void SetSFXVolume(float volume)
    {
        Main.main.SetSFXVolume(volume);
    }

    public void SetMusicVolume(float volume)
    {
        Main.main.SetMusicVolume(volume);
    }

    public void Language()
    {
        // The panel grows from zero width and height with its image hidden, and the image is
        // enabled only when the 0.5 s scale-in completes.
        LanguageGameObject.GetComponent<Image>().enabled = false;
        LanguageGameObject.transform.localScale = new Vector3(0, 0, 1);
        LanguageGameObject.gameObject.SetActive(true);

        LanguageGameObject.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(()=>
        {
            LanguageGameObject.GetComponent<Image>().enabled = true;
        });
        MasterAudio.PlaySound("sfx_menu_in");
    }

    public void LanguageClose()
    {
        // Deactivation waits for the 0.5 s shrink to complete so the panel stays visible while it
        // closes; the image is hidden straight away.
        LanguageGameObject.transform.DOScale(new Vector3(0, 0, 1), 0.5f).SetEase(Ease.InSine).OnComplete(() =>
        {
            LanguageGameObject.gameObject.SetActive(false);
        });
        LanguageGameObject.GetComponent<Image>().enabled = false;

        MasterAudio.PlaySound("sfx_menu_out");
    }
}
