/*
 * Serializable data records for save state: power-up unlock flags and counts, product quantities
 * keyed by a sprite ID string, goal flags per tag, lists of dialog strings, and per-level results
 * with played and completed flags, move count, time and difficulty.
 */
using System;

[Serializable]
public class PowerUpSave
{
    public LevelPowerUps PowerUp;
    public bool Unlocked;
    public int Qtde;
}

[Serializable]
public class FarmProductSave
{
    public string ProductSpriteID;
    public int Qtde;
}

[Serializable]
public class GoalSave
{
    public string Tag;
    public bool Unlocked;
    public bool Completed;
    public bool NeedUnlockNow;
}

[Serializable]
public class PlayerDialog
{
    public System.Collections.Generic.List<string> Dialogs = new System.Collections.Generic.List<string>();
}

/// <summary>
/// One level's record in the player's save.
/// </summary>
[Serializable]
public class LevelInfo
{
    public int Level;
    public bool Played;
    public bool Completed;
    public int Movements;
    public int Time;
    public Difficulty Difficulty;
}
