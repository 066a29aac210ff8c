/*
 * Sets up the game at startup and keeps the global settings and player list that are saved.
 * GameDate stores a day, month and year and formats them as text. MainBase survives scene loads:
 * Awake sets the frame rate and tween capacity, makes sure the save folder exists, shows build
 * info, picks a screen resolution, and then calls StartGame (which runs Load once) and
 * FinishLoading (which runs LoadPrefabs). Each frame it sends Escape and Return to the topmost
 * modal dialog and handles cheat and debug keys, and each fixed step it counts down the UI block
 * and copies the saved volumes into MasterAudio. All of this goes through the static Main.main,
 * whose SaveData, Player and Config are the state these members share.
 */
using DarkTonic.MasterAudio;

using DG.Tweening;

using I2.Loc;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Debug = UnityEngine.Debug;

[Serializable]
public class GameDate
{
    public int Day;
    public int Month;
    public int Year;

    public GameDate(DateTime _date)
    {
        Day = _date.Day;
        Month = _date.Month;
        Year = _date.Year;
    }

    /// <summary>
    /// Returns whole days from dayMonthFrom to dayMonthTo, negative when dayMonthFrom is later,
    /// e.g. day 3 to day 1 of the same month gives 2 and the reverse gives -2; either date being
    /// null or having Year 0 counts as unset and gives -1, and a nonzero year with an invalid month
    /// or day makes the DateTime constructor throw ArgumentOutOfRangeException.
    /// </summary>
    public static int DaysBetween(GameDate dayMonthTo, GameDate dayMonthFrom)
    {
        if (dayMonthTo == null || dayMonthTo.Year == 0)
        {
            return -1;
        }

        if (dayMonthFrom == null || dayMonthFrom.Year == 0)
        {
            return -1;
        }

        DateTime d1 = new DateTime(dayMonthTo.Year, dayMonthTo.Month, dayMonthTo.Day);
        DateTime d2 = new DateTime(dayMonthFrom.Year, dayMonthFrom.Month, dayMonthFrom.Day);

        return (d1 - d2).Days;
    }

    public string AsText
    {
        get
        {
            // Parts are joined by hyphens with no zero padding, so day 7 of month 3 starts
            // "Mar-7-" followed by the year as written.
            return MonthText(Month) + "-" + Day + "-" + Year;
        }
    }

    public string AsTextNoYear
    {
        get
        {
            // No separator is added, so day 7 of month 3 gives "Mar7".
            return MonthText(Month) + Day;
        }
    }

    /// <summary>
    /// Any month outside 1 to 12 returns an empty string instead of throwing.
    /// </summary>
    public string MonthText(int month)
    {
        switch (month)
        {
            case 1:
                return "Jan";

            case 2:
                return "Feb";

            case 3:
                return "Mar";

            case 4:
                return "Apr";

            case 5:
                return "May";

            case 6:
                return "Jun";

            case 7:
                return "Jul";

            case 8:
                return "Ago";

            case 9:
                return "Sep";

            case 10:
                return "Out";

            case 11:
                return "Nov";

            case 12:
                return "Dec";

            default:
                return "";
        }
    }
}

/// <summary>
/// The underscore fields are NonSerialized snapshots filled by Backup and read by Restore, so they
/// are never written to the save; only the public fields are kept.
/// </summary>
[Serializable]
public class BaseSaveData
{
    [NonSerialized]
    private bool _CustomCursor;

    [NonSerialized]
    private bool _FullScreen;

    [NonSerialized]
    private float _SfxVolume;

    [NonSerialized]
    private float _MusicVolume;

    public bool CustomCursor = true;
    public bool FullScreen = true;
    public float MusicVolume = 0.7f;
    public float SfxVolume = 0.7f;
    /// <summary>
    /// -1 means no player is selected; the Player getter returns null for it and for any index past
    /// the end of playerList.
    /// </summary>
    public int activePlayerIndex = -1;
    public string GameLanguage = "";

    public bool UnlockedGame = true;

    public List<Player> playerList = new List<Player>();

    [NonSerialized]
    public GameMode _GameMode;

    [NonSerialized]
    public Difficulty _Difficulty;

    public int ActivePlayerIndex
    {
        get => activePlayerIndex;
        // Writing through this property invokes Main.main.OnPlayerChanged on every set, even when
        // the value does not change; writing activePlayerIndex directly skips that notification.
        set
        {
            activePlayerIndex = value;
            Main.main.OnPlayerChanged.Invoke();
        }
    }

    /// <summary>
    /// Captures the current settings so that Restore can undo later edits; it reads
    /// Main.main.Player.SaveData, so a player must be selected or this throws
    /// NullReferenceException.
    /// </summary>
    public virtual void Backup()
    {
        _FullScreen = FullScreen;
        _MusicVolume = MusicVolume;
        _SfxVolume = SfxVolume;
        _CustomCursor = CustomCursor;
        _GameMode = Main.main.Player.SaveData.GameMode;
        _Difficulty = Main.main.Player.SaveData.Difficulty;
    }

    public virtual bool ChangedGameMode()
    {
        // True when the active player's Difficulty differs from the value captured by the last
        // Backup.
        return _Difficulty != Main.main.Player.SaveData.Difficulty;
    }

    public virtual void Restore()
    {
        FullScreen = _FullScreen;
        MusicVolume = _MusicVolume;
        SfxVolume = _SfxVolume;
        CustomCursor = _CustomCursor;
        Main.main.Player.SaveData.GameMode = _GameMode;
        Main.main.Player.SaveData.Difficulty = _Difficulty;
        // After the fields are copied back, the Main.main setters apply them to the screen, audio
        // and cursor, because copying the fields alone changes nothing on screen.
        Main.main.SetFullScreen(FullScreen);
        Main.main.SetMusicVolume(MusicVolume);
        Main.main.SetSFXVolume(SfxVolume);
        Main.main.SetCustomCursor(CustomCursor);
    }

    public virtual bool TemPlayer(string text)
    {
        bool ret = false;

        // Stops at the first exact, case-sensitive Name match; an empty list gives false.
        foreach (Player _p in playerList)
        {
            if (_p.Name == text)
            {
                ret = true;
                break;
            }
        }

        return ret;
    }
}

public class MainBase : MonoBehaviour
{
    public static string GameNameSaveFolder = "FishWitch Halloween";
    public GameSpriteAtlas GameSpriteAtlas;

    public GameSpriteAtlas LevelSpriteAtlas;

    [Header("Config")]
    public GameConfig Config;

    [Header("Editor Canvas")]
    public Canvas Canvas;

    public Canvas CanvasFront;
    public Canvas CanvasCursor;
    public Image BlackFront;

    [Header("Editor")]
    public TMPro.TextMeshProUGUI BuildVersion;

    public TMPro.TextMeshProUGUI BuildFPS;
    public GameCursor GameCursor;
    public RectTransform UIDisableInput;

    [Header("Runtime")]
    public string SaveFolder;

    public string BuildVersionText;
    public bool ShowBuildVersion;
    public bool GameStarted;
    public bool LoadingFinished;
    public bool NeedChangeResolution;
    public Vector2 RunningResolution;
    public float RunningTime;

    /// <summary>
    /// Seconds of UI blocking still left. FixedUpdate counts it down without a floor and
    /// IsUiBlocked is true only while it is above zero.
    /// </summary>
    public float BlockedUITickCount;
    /// <summary>
    /// Exponential moving average of frame time used for the FPS readout.
    /// </summary>
    private float deltaTime;

    public virtual void Awake()
    {
        Debug.Log("Starting Main...");
        Application.targetFrameRate = 60;
        Application.runInBackground = false;

        if (!Application.isEditor)
        {
            // Release builds outside the editor keep the configured CheatMode, debug builds turn
            // it on, and the editor always has cheats through isCheatEnabled.
            if (Debug.isDebugBuild)
            {
                //Enable cheat on debug Mode
                Main.main.Config.CheatMode = true;
            }
        }

        DG.Tweening.DOTween.SetTweensCapacity(TWEENER_CAPACITY: 250, SEQUENCE_CAPACITY: 50);

        // Keeps this object alive across scene loads such as the loadingscreen scene that
        // FadeInBlack loads.
        DontDestroyOnLoad(gameObject);
        SaveFolder = GetSaveFolder();

        Debug.Log("Save Folder : " + SaveFolder);

        if (!Directory.Exists(SaveFolder))
        {
            Directory.CreateDirectory(SaveFolder);
        }

        // Backslashes are turned into forward slashes so the path shows the same way on every
        // platform.
        BuildVersionText = "Save Folder : " + SaveFolder.Replace("\\", "/") + "\n";
        BuildVersionText += string.Format("Build {0} {1} - Publisher: {2}", Version, VersionDate, Config.Publisher);

        // Whether the version panel shows at first follows ShowBuildVersion; Ctrl+Alt+V or B
        // toggles it later.
        BuildVersion.transform.parent.gameObject.SetActive(ShowBuildVersion);
        BuildVersion.text = BuildVersionText;

        Debug.Log(BuildVersionText);

        string eventName = "Game Started";
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        eventParameters.Add("Publisher", Main.main.Config.Publisher.ToString());

        UnityEngine.Analytics.Analytics.CustomEvent(eventName, eventParameters);

        // Takes the last entry of Screen.resolutions as the full-screen size, and 80% of it as the
        // windowed size; an empty array would throw IndexOutOfRangeException here.
        RunningResolution = new Vector2(Screen.resolutions[Screen.resolutions.Length - 1].width, Screen.resolutions[Screen.resolutions.Length - 1].height);

        Debug.Log("Start Game... Resolution " + RunningResolution.ToString());
        // StartGame comes before FinishLoading, so Load always runs before LoadPrefabs.
        StartGame();

        FinishLoading();
    }

    public virtual void Update()
    {
        if (NeedChangeResolution)
        {
            // The flag is set by SetFullScreen and cleared before the resolution is applied, so a
            // change asked for several times in one frame is applied once.
            NeedChangeResolution = false;
            ChangeGameRosolution();
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape clicks the top modal's EscapeButton only if the button exists, is
            // interactable and has at least one listener wired in the inspector; listeners added
            // from code are not counted by GetPersistentEventCount, so such buttons fall through
            // to ReturnEscapeEvent.EscapePressed.
            if (Dialogs.Modals.Count > 0 && Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton != null && Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton.interactable && Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton.onClick.GetPersistentEventCount() > 0)
            {
                Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton.onClick.Invoke();
            }
            else
            {
                ReturnEscapeEvent.EscapePressed = true;
            }
        }

        if (Input.GetKeyDown(KeyCode.Return))
        {
            // Return follows the same rule with the top modal's OkButton, otherwise it sets
            // ReturnEscapeEvent.OkPressed.
            if (Dialogs.Modals.Count > 0 && Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton != null && Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton.interactable && Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton.onClick.GetPersistentEventCount() > 0)
            {
                Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton.onClick.Invoke();
            }
            else
            {
                ReturnEscapeEvent.OkPressed = true;
            }
        }

        // Moves the average 10% toward this frame's time: with an average of 0.0167 s and a 0.0333
        // s frame it becomes about 0.0183 s.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;

        if (isCheatEnabled)
        {
            if (Input.GetKeyDown(KeyCode.F5))
            {
                // F5 switches between 1 and 5, and any other speed (such as 0.1 from F4) goes back
                // to 1.
                Time.timeScale = (int)((Time.timeScale == 1) ? 5 : 1);
            }

            if (Input.GetKeyDown(KeyCode.F4))
            {
                Time.timeScale = (Time.timeScale == 1) ? 0.1f : 1;
            }
        }

        if (ShowBuildVersion)
        {
            float msec = deltaTime * 1000.0f;
            // With a smoothed 0.02 s frame this shows "20.0 ms (50 fps)".
            float fps = 1.0f / deltaTime;
            BuildFPS.text = string.Format(" {0:0.0} ms ({1:0.} fps)", msec, fps);
        }

        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt))
        {
            if (Input.GetKeyDown(KeyCode.V) || Input.GetKeyDown(KeyCode.B))
            {
                // Both the panel and the flag are toggled, because the flag also controls whether
                // the FPS text is updated above.
                BuildVersion.transform.parent.gameObject.SetActive(!BuildVersion.transform.parent.gameObject.activeSelf);
                ShowBuildVersion = !ShowBuildVersion;
            }
        }

        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.S))
        {
            // Opens the save folder path through Application.OpenURL.
            Application.OpenURL(SaveFolder);
        }

        if (isCheatEnabled && Input.GetKeyDown(KeyCode.F12))
        {
            // F12 reloads the active scene by build index.
            UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        }
    }

    public void SetSFXVolume(float value)
    {
        // Only stores the value; FixedUpdate copies it into MasterAudio.
        Main.main.SaveData.SfxVolume = value;
    }

    public void SetMusicVolume(float value)
    {
        Main.main.SaveData.MusicVolume = value;
    }

    public void ChangeFirstCursor()
    {
        SetCustomCursor(Main.main.SaveData.CustomCursor);
    }

    public void StartGame()
    {
        // GameStarted makes Load run once, unless something clears the flag.
        if (!GameStarted)
        {
            GameStarted = true;
            Load();
        }
    }

    public void SetCustomCursor(bool customCursor)
    {
        // The custom GameCursor object and the system cursor are shown in turn, and the choice is
        // saved in SaveData.
        if (customCursor)
        {
            GameCursor.gameObject.SetActive(true);
            Cursor.visible = false;
        }
        else
        {
            GameCursor.gameObject.SetActive(false);
            Cursor.visible = true;
        }

        Main.main.SaveData.CustomCursor = customCursor;
    }

    public bool isCheatEnabled
    {
        get
        {
            // The editor always counts as cheat-enabled, whatever Config says.
            return (Application.isEditor || Config.CheatMode);
        }
    }

    /// <summary>
    /// These static properties read Main.main.Config, so they work only once Main.main exists.
    /// </summary>
    public static string Version
    {
        get
        {
            return Main.main.Config.GameVersion.GameVersionAsTextWithBetaLabel;
        }
    }

    public static string VersionDate
    {
        get
        {
            return Main.main.Config.VersionDate.AsText;
        }
    }

    public static string VersionDateNoYear
    {
        get
        {
            return Main.main.Config.VersionDate.AsTextNoYear;
        }
    }

    public void FinishLoading()
    {
        Debug.Log("Finishing Loading...");
        // SetFullScreen checks LoadingFinished before starting the macOS resolution coroutine.
        LoadingFinished = true;

        LoadPrefabs();
    }

    public virtual void LoadPrefabs()
    {
    }

    public void SetFullScreen(bool _fullScreen)
    {
        Main.main.SaveData.FullScreen = _fullScreen;

        // Full screen is set at once and the matching resolution is applied on the next Update; on
        // the macOS player after loading it is also applied again by ChangeResolutionMac.
        Screen.fullScreen = _fullScreen;
        NeedChangeResolution = true;

        if (Application.platform == RuntimePlatform.OSXPlayer && LoadingFinished)
        {
            StartCoroutine(ChangeResolutionMac(_fullScreen));
        }
    }

    private void FixedUpdate()
    {
        RunningTime += Time.fixedDeltaTime;
        BlockedUITickCount -= Time.fixedDeltaTime;
        // The input blocker object stays active while the block time is positive.
        UIDisableInput.gameObject.SetActive(Main.main.IsUiBlocked);

        // Volumes are pushed only when MasterAudio is ready and the value really differs, so it is
        // not reset on every step.
        if (!MasterAudio.IsWarming && MasterAudio.SafeInstance != null)
        {
            if (!Mathf.Approximately(Main.main.SaveData.SfxVolume, MasterAudio.MasterVolumeLevel))
            {
                MasterAudio.MasterVolumeLevel = Main.main.SaveData.SfxVolume;
            }

            if (!Mathf.Approximately(Main.main.SaveData.MusicVolume, MasterAudio.PlaylistMasterVolume))
            {
                MasterAudio.PlaylistMasterVolume = Main.main.SaveData.MusicVolume;
            }
        }
    }

    public void SetBlockedUITickCount(float f)
    {
        // Can only make the block longer: with 1.0 s left a request for 0.3 keeps 1.0, and after
        // the count has gone below zero any positive request starts a new block.
        if (f > BlockedUITickCount)
        {
            BlockedUITickCount = f;
        }
    }

    public virtual void Load()
    {
    }

    public virtual void Save()
    {
        if (Main.main)
        {
            // Runs SaveNow as a coroutine on Main.main; if Main.main is gone nothing is saved.
            Main.main.StartCoroutine(Main.main.SaveNow());
        }
    }

    public virtual IEnumerator SaveNow()
    {
        yield return null;
    }

    private void OnApplicationFocus(bool focusStatus)
    {
    }

    /// <summary>
    /// Applies the resolution again at about 0.2, 0.7 and 1.7 s, then forces windowed mode if the
    /// setting is off.
    /// </summary>
    public System.Collections.IEnumerator ChangeResolutionMac(bool _fullscreen)
    {
        yield return new WaitForSeconds(0.2f);
        ChangeGameRosolution();

        yield return new WaitForSeconds(0.5f);
        ChangeGameRosolution();

        yield return new WaitForSeconds(1);
        ChangeGameRosolution();

        if (!Main.main.SaveData.FullScreen)
        {
            Screen.fullScreen = false;
        }
    }

    private void ChangeGameRosolution()
    {
        if (!Main.main.SaveData.FullScreen)
        {
            // Windowed mode uses 80% of RunningResolution in each axis, e.g. 1920x1080 gives
            // 1536x864.
            Screen.SetResolution((int)(RunningResolution.x * 0.8f), (int)(RunningResolution.y * 0.8f), false);
            Debug.Log(string.Format("Windowed Mode - {0}x{1}", (int)(RunningResolution.x * 0.8f), (int)(RunningResolution.y * 0.8f)));
        }
        else
        {
            // In full screen SetResolution is called only when the current resolution differs from
            // the chosen one.
            if (!Mathf.Approximately(Screen.currentResolution.width, RunningResolution.x) || !Mathf.Approximately(Screen.currentResolution.height, RunningResolution.y))
            {
                Screen.SetResolution((int)RunningResolution.x, (int)RunningResolution.y, true);
            }

            Debug.Log(string.Format("Full Screen - {0}x{1}", (int)(RunningResolution.x), (int)(RunningResolution.y)));
        }
    }

    private void OnApplicationQuit()
    {
        PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", 1);
        Debug.Log("Application ending after " + Time.time + " seconds");

        if (!Application.isEditor)
        {
            // Outside the editor the process is killed right after the log, so nothing after this
            // handler gets to run.
            Process.GetCurrentProcess().Kill();
        }
    }

    public Player Player
    {
        get
        {
            if (Main.main.SaveData.activePlayerIndex < 0 || Main.main.SaveData.ActivePlayerIndex > Main.main.SaveData.playerList.Count - 1)
            {
                return null;
            }
            else
            {
                return Main.main.SaveData.playerList[Main.main.SaveData.activePlayerIndex];
            }
        }
    }

    public bool IsUiBlocked { get => BlockedUITickCount > 0; }

    public string GetSaveFolder()
    {
        if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // The editor and the Windows player save under a subfolder of the roaming
            // ApplicationData folder, ending in a path separator; other platforms use
            // persistentDataPath.
            return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), @"Example Studio\" + GameNameSaveFolder + @"\");
        }

        return Application.persistentDataPath;
    }

    public void BuyNow()
    {
        LoadingScreen.LoadLevel("paywall");
    }

    internal void StartUnlockedInfo()
    {
        // Whether the game is unlocked always follows Config.FullGame at this call, replacing any
        // saved value.
        Main.main.SaveData.UnlockedGame = Config.FullGame;
    }

    public bool CheckExternalTranslation()
    {
        Debug.Log(LocalizationManager.CurrentLanguage);

        if (!Config.ExternalTranslation)
        {
            // When external translation is off, localization is left as it is and false is
            // returned.
            return false;
        }

        // Reads a tab-separated file from StreamingAssets named by the language code, replaces the
        // first source's terms with it and selects the language at index 1, so the import must
        // give at least two languages.
        var csv = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/" + GameUtils.AsLanguageCode(Config.GameLanguage) + ".txt", Encoding.UTF8);
        LocalizationManager.Sources[0].Import_CSV(string.Empty, csv, eSpreadsheetUpdateMode.Replace, '\t');

        LocalizationManager.CurrentLanguage = LocalizationManager.Sources[0].mLanguages[1].Name;
        LocalizationManager.LocalizeAll(false);
        return true;
    }

    public void ConfiguraGameLanguage()
    {
        if (Main.main.SaveData.GameLanguage == "")
        {
            Main.main.SaveData.GameLanguage = Application.systemLanguage.ToString();
        }

        Main.main.SaveData.GameLanguage = GameUtils.AsLanguageName(Config.GameLanguage);
        LocalizationManager.CurrentLanguage = Main.main.SaveData.GameLanguage;

        // The saved language ends up as the name LocalizationManager reports after being set from
        // Config.GameLanguage.
        Main.main.SaveData.GameLanguage = LocalizationManager.CurrentLanguage;
    }

    public void FadeInBlack(Action _OnComplete = null, float _Alpha = 1f)
    {
        // The black cover and the version panel are moved to the front so the fade covers
        // everything but the build info.
        BlackFront.rectTransform.SetAsLastSibling();
        BuildVersion.transform.parent.SetAsLastSibling();
        BlackFront.gameObject.SetActive(true);
        BlackFront.color = new Color(1, 1, 1, 0);
        // Fades from clear to _Alpha in 0.5 s, then runs the callback and loads the loadingscreen
        // scene in every case.
        BlackFront.DOFade(_Alpha, 0.5f).OnComplete(() =>
        {
            _OnComplete?.Invoke();
            SceneManager.LoadScene("loadingscreen");
        });
    }

    public void FadeOutBlack(Action _OnComplete = null)
    {
        // Fades to clear in 0.5 s, then runs the callback and hides the cover.
        BlackFront.DOFade(0, 0.5f).OnComplete(() =>
        {
            _OnComplete?.Invoke();
            BlackFront.gameObject.SetActive(false);
        });

        BuildVersion.transform.parent.SetAsLastSibling();
    }
}
