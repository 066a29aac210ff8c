/*
 * Per-player save data: PlayerSaveData holds progress counters, option flags, level position and
 * lists of level and power-up records. Player adds a name and camera state and has lookups that
 * create any missing record and add it to the lists that are saved.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerSaveData
{
    public Difficulty Difficulty;

    public bool Ending;

    [Header("Progress")]

    public int Coins;

    public int Diamonds;

    public float Score;

    [Header("Config")]
    public GameMode GameMode = GameMode.gmChallenge;

    public bool NeedShowIntro = true;
    public bool NeedShowEnd = true;
    public bool ShowHelp = true;
    public bool MatchHint = true;

    public List<PowerUpSave> PowerUp = new List<PowerUpSave>();
    public List<LevelInfo> LevelsInfo = new List<LevelInfo>();

    public List<string> AquariumDialogs = new List<string>();

    public int CurrentLevel = 1;
    public int UnlockedLevel = 1;

    [Header("Store Item")]
    public List<string> BoughtAquariumItems = new List<string>();

    [Header("Help")]
    public List<string> Help = new List<string>();

    /// <summary>
    /// Moves forward one level and raises UnlockedLevel to match but never lowers it: current 3 and
    /// unlocked 5 gives 4 and 5, current 5 and unlocked 5 gives 6 and 6.
    /// </summary>
    internal void NextLevel()
    {
        CurrentLevel++;
        if (UnlockedLevel < CurrentLevel)
        {
            UnlockedLevel = CurrentLevel;
        }
    }
}

[System.Serializable]
public class Player
{
    public string Name;

    public PlayerSaveData SaveData = new PlayerSaveData();

    internal float CameraZoom = 650.0f;
    public Vector3 CameraPosition = new Vector3(8308, 0, 6854);

    public Player()
    {
    }

    public Player(string _name)
    {
        Name = _name;
    }

    public LevelInfo CurrentLevelInfo()
    {
        return LevelInfo(SaveData.CurrentLevel);
    }

    public LevelInfo LevelInfo(int _level)
    {
        // Linear search that returns the first record for the level; a missing level gets a new
        // record added, so later calls return that same object and a lookup alone makes the saved
        // list grow.
        foreach (LevelInfo _info in SaveData.LevelsInfo)
        {
            if (_info.Level == _level)
            {
                return _info;
            }
        }

        var newInfo = new LevelInfo { Level = _level };
        SaveData.LevelsInfo.Add(newInfo);
        return newInfo;
    }

    public PowerUpSave GetPowerUpSave(LevelPowerUps powerUp)
    {
        foreach (PowerUpSave _powerUpsSave in SaveData.PowerUp)
        {
            if (_powerUpsSave.PowerUp == powerUp)
            {
                return _powerUpsSave;
            }
        }

        // A new power-up record starts locked with Qtde 0 and is added to the saved list.
        var newInfo = new PowerUpSave { PowerUp = powerUp };
        SaveData.PowerUp.Add(newInfo);
        return newInfo;
    }
}
