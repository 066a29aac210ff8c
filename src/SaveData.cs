/*
 * Holds the game's save data type and the Main singleton, which extends MainBase. Main loads and
 * saves the save data as JSON in SaveFolder. Load prefers the CLZF2-compressed "gamesave.sav" and
 * falls back to a plain "save.sav". SaveNow always writes the compressed file, after running the
 * BeforeSave callback. Main also wires up the software cursor and adds cheat keys when cheats are
 * enabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[Serializable]
public class SaveData : BaseSaveData
{
    
}



public class Main : MainBase
{
    /// <summary>
    /// Backing field for the main property; Awake fills it, or the getter fills it on first use.
    /// </summary>
    static public Main _main;

    [Header("Editor")]
    public frameBook   frameBook;
    public frameLog    frameLog;
    public Dialog      formOptions;
    public Dialog      formQuitGame;
    public Dialog      formExtras;
    public Dialog      formDemoEnded;
    public Dialog      formGameMode;
    public Dialog      formDifficulty;
    public Dialog      GameModeRestart;
    public Dialog      formMoreGamesBigFish;

    [Header("SaveData")]
    public bool     Saving;
    private Action beforeSave;

    public SaveData SaveData;


    public const int ScorePorToken = 10;

    [Header("Events")] 
    public Action OnPlayerChanged;
    

    static public Main main
    {
        get {
            // Found lazily, so code that runs before this Awake still gets the instance.
            if (_main == null) _main = FindObjectOfType<Main>();
            return _main;
        }
    }

    public Action BeforeSave
    {
        get { return beforeSave; }
        set { beforeSave = value; }
    }

    public override void Awake()
    {
        // Only the first instance is kept; later copies are destroyed. The lazy getter may have
        // found this one already.
        if (_main == null || _main == this)
        {
            Screen.fullScreen = true;
            _main = this;
            base.Awake();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public override void Update()
    {
        
        base.Update();
        if (isCheatEnabled)
        {
            // Cheat keys, each effective only with a loaded player: G adds 1000 coins and D adds
            // 100 diamonds.
            if (Input.GetKeyDown(KeyCode.G) && Player != null)
                Player.SaveData.Coins += 1000;
            if (Input.GetKeyDown(KeyCode.D) && Player != null)
                Player.SaveData.Diamonds += 100;
        }

    }

    public override void Load()
    {
        string Jsonbuffer = "";
        var fileName = Path.Combine(SaveFolder, "gamesave.sav");
        if (!File.Exists(fileName))
        {
            fileName = Path.Combine(SaveFolder, "save.sav");
        }

        if (File.Exists(fileName))
        {
            Debug.Log("Loading Game...");
            byte[] bytes = File.ReadAllBytes(fileName);
            // Only the newer file is compressed; "save.sav" is read as raw UTF-8 JSON.
            if(fileName.Contains("gamesave"))
                bytes = UnityEngine.UI.Extensions.CLZF2.Decompress(bytes);
            Jsonbuffer = System.Text.Encoding.UTF8.GetString(bytes,0, bytes.Length);
        }

        if (Jsonbuffer != "")
        {
            // Overwrites fields of the existing SaveData object, so fields missing from the JSON
            // keep their current values.
            JsonUtility.FromJsonOverwrite(Jsonbuffer, SaveData);
            SetFullScreen(SaveData.FullScreen);
            SetMusicVolume(SaveData.MusicVolume);
            SetSFXVolume(SaveData.SfxVolume);
        }
        else
        {
            // With no save, the language is the system language's enum name, such as "French".
            SaveData.GameLanguage = Application.systemLanguage.ToString();
            I2.Loc.LocalizationManager.CurrentLanguage = SaveData.GameLanguage;
            Debug.Log("No Previous Game Found...");
        }

        
        if (Config.FullGame) SaveData.UnlockedGame = true;
        // The language is configured here only when CheckExternalTranslation returns false.
        if (!CheckExternalTranslation())       ConfiguraGameLanguage();
        
       
    }

    public override System.Collections.IEnumerator SaveNow()
    {
        // Nothing is written while there are no players.
        if (SaveData.playerList.Count <= 0) yield break;

        // Saving blocks a second save from starting while one is running.
        if (Saving)
            yield break;
        Saving = true;
        if(BeforeSave != null)
            BeforeSave();
        
        var stopWatch = new System.Diagnostics.Stopwatch();
        stopWatch.Start();

        string json = JsonUtility.ToJson(SaveData);
        string filePath = Path.Combine(SaveFolder, "gamesave.sav");
        var  bytes = System.Text.Encoding.UTF8.GetBytes(json);
        try
        {
            // Compressed so Load's check for "gamesave" in the file name decompresses it again.
            bytes = UnityEngine.UI.Extensions.CLZF2.Compress(bytes);
            File.WriteAllBytes(filePath, bytes);
        }
        catch (Exception e)
        {
            Debug.LogError("Error Saving Game :" + e.Message);
        }
        stopWatch.Stop();
        Debug.Log("Time taken Save Dat: "+ stopWatch.Elapsed);
        Saving = false;
        yield return null;
    }

    public override void LoadPrefabs()
    {
        base.LoadPrefabs();

        Debug.Log("Starting Game Cursor...");
        // The cursor prefab from Resources is parented to the cursor canvas and moved to last
        // sibling, so it draws above the canvas's other children.
        GameCursor = ((GameObject)Instantiate(Resources.Load("Cursor"), CanvasCursor.transform)).GetComponent<GameCursor>();
        GameCursor.transform.position = Vector3.zero;
        SetCustomCursor(main.SaveData.CustomCursor);
        GameCursor.transform.SetAsLastSibling();
    }

    public void MainMenu()
    {
        Dialogs.CloseModal();
        LoadingScreen.LoadLevel("mainmenu");
    }
}
