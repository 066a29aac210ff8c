using System;

/// <summary>
/// One completed level as stored in the cloud log. Mode and difficulty are kept as their names.
/// </summary>
[Serializable]
public class GameLog
{
    public string GameVersion;
    public int Level;
    public string UserName;
    public string GameMode;
    public string Difficulty;
    public int Time;
    public int TimeLeft;
    public int Movements;
    public int MovementsLeft;
    public int Coins;
    public bool Skipped;

    /// <summary>
    /// The version text as a number for sorting: "1.2.3 Beta" gives 1002003.
    /// </summary>
    public int GameVersionAsNumber
    {
        get
        {
            var parts = (GameVersion ?? "").Split(' ')[0].Split('.');
            int number = 0;
            for (int i = 0; i < 3; i++)
            {
                int.TryParse(i < parts.Length ? parts[i] : "", out int part);
                number = number * 1000 + part;
            }
            return number;
        }
    }
}
