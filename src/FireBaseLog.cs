using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Posts a GameLog of each completed level to the cloud log that frameLog reads.
/// </summary>
public class FireBaseLog
{
    public const string Url = "https://game-logs.example/Logs.json";

    static FireBaseLog _instance;
    public static FireBaseLog Instance { get { return _instance ?? (_instance = new FireBaseLog()); } }

    public IEnumerator Log(Board board)
    {
        var statistics = board.Statistics;
        var log = new GameLog
        {
            GameVersion = Main.main.Config.GameVersion.GameVersionAsTextWithBetaLabel,
            Level = board.Info.Level,
            UserName = Main.main.Player.Name,
            GameMode = Main.main.Player.SaveData.GameMode.ToString(),
            Difficulty = Main.main.Player.SaveData.Difficulty.ToString(),
            Time = statistics.TimeOnLevelCompleted,
            TimeLeft = statistics.TimeLeftOnLevelCompleted,
            Movements = statistics.MovementsOnLevelCompleted,
            MovementsLeft = statistics.MovementsLeftOnLevelCompleted,
            Coins = statistics.Coins,
            Skipped = statistics.Skipped
        };

        // A POST to the list stores the record under a new key, as the Firebase REST API does.
        using (var request = UnityWebRequest.Post(Url, JsonUtility.ToJson(log), "application/json"))
        {
            yield return request.SendWebRequest();

            if (!string.IsNullOrEmpty(request.error))
            {
                Debug.LogError("Log not sent: " + request.error);
            }
        }
    }
}
