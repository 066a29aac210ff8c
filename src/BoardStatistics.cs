/*
 * Tracks one attempt's counters, timings and purchases, and turns a summary into one
 * comma-separated row. It is a plain serializable class, so its Update runs only when some caller
 * invokes it. That call advances a private tick and, with cheats on, lets the Z and X keys turn
 * the board's focused token into a power-up spawn. LevelUI builds a fresh instance in each
 * StartLevel, so counters never carry over between attempts.
 */
using UnityEngine;

[System.Serializable]
public class BoardStatistics
{
    public int Box;
    public int Grass;
    public int Ice;
    public int Matchs;
    public int Tokens;
    public int Movements;
    public int Score;
    public int Coins;
    public int Shuffle;
    public int Bomb;
    public float TimePlayingAfterFirstMove;
    public float TimePlaying;
    public bool Skipped;

    [Header("Level Completed")]
    public int MovementsLeftOnLevelCompleted;
    public int MovementsOnLevelCompleted;
    public int TimeLeftOnLevelCompleted;
    public int TimeOnLevelCompleted;

    [Header("Runtime")]
    public bool BoughtExtraMoves;
    public bool BoughtExtraTime;
    public bool QuebrouBigRock;

    public float BonusMultiplier = 1;


    float LastBonusPowerUpTickCount;

    /// <summary>
    /// Static, so it is shared by every instance and keeps its value when LevelUI replaces
    /// Statistics.
    /// </summary>
    public static float CoinsAnimating;

    public void Update()
    {
        LastBonusPowerUpTickCount += Time.deltaTime;

        if (Main.main.isCheatEnabled)
        {
            if (Board.board.TokenEmFoco)
            {

                if (Input.GetKeyDown(KeyCode.Z))
                {
                    // The spawn type is set before Mata so it is already in place when the focused
                    // token is killed.
                    Board.board.TokenEmFoco.SpawnAoMorrer = TipoToken.BoardPowerUp_Dynamite;
                    Board.board.TokenEmFoco.Mata(1, true);
                }

                if (Input.GetKeyDown(KeyCode.X))
                {
                    Board.board.TokenEmFoco.SpawnAoMorrer = TipoToken.BoardPowerUp_TNTBarrel;
                    Board.board.TokenEmFoco.Mata(1, true);
                }

            }
        }
    }

    /// <summary>
    /// Each call raises the multiplier by one (1, then 2, then 3) and zeroes the board's multiplier
    /// tick count.
    /// </summary>
    public void AddBonusMultiplier()
    {
        BonusMultiplier++;
        Board.board.BonusMultiplierTickCount = 0;
    }

    /// <summary>
    /// Builds nine fields with no header or quoting: level, whole seconds since the first move (the
    /// int cast truncates, so 12.9 gives 12), moves used, moves left, score, coins, game mode name,
    /// whether difficulty is Casual, and time left.
    /// </summary>
    public string ToExcel()
    {
        string str = "";

        str += $"{Board.board.Info.Level},{(int)TimePlayingAfterFirstMove},{MovementsOnLevelCompleted},";
        str += $"{MovementsLeftOnLevelCompleted},{Score},{Coins},{Main.main.Player.SaveData.GameMode.ToString()},";
        str += $"{Main.main.Player.SaveData.Difficulty == Difficulty.Casual},{Board.board.Statistics.TimeLeftOnLevelCompleted}";

        return str;
    }
}
