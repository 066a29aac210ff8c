/*
 * Runs the main menu screen. On enable it subscribes to the player-changed event, refreshes the
 * welcome label and shows the level editor button and version label according to config and cheat
 * flags. It opens the create-player dialog when no player exists. The button handlers either open
 * dialogs or load scenes by name through LoadingScreen.
 */
using UnityEngine;
using I2.Loc;
using DarkTonic.MasterAudio;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class MainMenu : MonoBehaviour
{
    public formError formError;
    public Dialog formPlayers;
    public Dialog formCreatePlayer;
    public Dialog formExtras;
    public TMPro.TextMeshProUGUI labelPlayer;
    public UnityEngine.UI.Button btLevelEditor;
    public static MainMenu instance;
    public UnityEngine.UI.Image BackgroundFadeToLevel;
    public TMPro.TextMeshProUGUI labelVersion;

    void OnEnable()
    {
        // Paired with the removal in OnDisable, so each enable adds exactly one handler.
        Main.main.OnPlayerChanged += UpdatePlayerName;
        btLevelEditor.gameObject.SetActive(Main.main.Config.LevelEditor);
        UpdatePlayerName();
        
       

        // With no active player, the player must be created before the menu is usable.
        if (Main.main.Player == null)
        {
            Dialogs.ShowDialog(formCreatePlayer, 2f);
        }
        labelVersion.text = "Version " + Main.main.Config.GameVersion.GameVersionAsText;

        labelVersion.gameObject.SetActive(Main.main.isCheatEnabled);



    }
   

    void OnDisable()
    {
        // Main.main may already be gone when this object is disabled during teardown, so
        // unsubscribing is skipped then.
        if (Main.main)
        {
            Main.main.OnPlayerChanged -= UpdatePlayerName;
        }
    }

    void UpdatePlayerName()
    {
       
        // The "welcomeplayer" term is a format string taking the name as {0}. Without a player,
        // the translated word "player" fills that slot.
        if (Main.main.Player != null)
        {
            labelPlayer.text = string.Format(LocalizationManager.GetTermTranslation("welcomeplayer"), Main.main.Player.Name);
        }
        else
        {
            labelPlayer.text = string.Format(LocalizationManager.GetTermTranslation("welcomeplayer"), LocalizationManager.GetTermTranslation("player"));
        }
    }

    void Awake()
    {
        // Static access point used by formCreatePlayer to reach formError and formPlayers.
        instance = this;
    }

    public void ShowOptions()
    {
        Dialogs.ShowDialog(Main.main.formOptions);
    }

    public void Players()
    {
        Dialogs.ShowDialog(formPlayers);
    }

    public void LevelEditor()
    {
        LoadingScreen.LoadLevel("editor");
    }

    public void Play()
    {        
        LoadingScreen.LoadLevel("aquarium");        
    }

    public void QuitGame()
    {
        Dialogs.ShowDialog(Main.main.formQuitGame);
    }

    public void Extras()
    {
        Dialogs.ShowDialog(formExtras);
    }
}
