/*
 * Flies a gold nugget from a board tab along a curved path to the coin label, then credits coins.
 * Spawn takes it from "BoardItems" at the tab's position. Animate stores the value and starts the
 * shrink and path tweens. When the path completes, the coins are added to saved data and to level
 * statistics, and the nugget is despawned.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;
using DarkTonic.MasterAudio;

public class GoldNuggetFound : MonoBehaviour {

    public int GoldValue;

    public static void Spawn(BoardTab Origem, int goldValue = 50, float Delay = 0f)
    {
        GoldNuggetFound GoldNugget = PoolManager.Pools["BoardItems"].Spawn("GoldNuggetFound", Origem.transform.position, Quaternion.identity).GetComponent<GoldNuggetFound>();
        GoldNugget.Animate(Origem, goldValue, Delay);
    }

    void Animate(BoardTab origem, int goldValue = 50, float Delay = 0f)
    {
        GoldValue = goldValue;
        MasterAudio.PlaySound("sfx_gold");
        this.transform.localScale = Vector3.one;
        // The path runs from 0.5 s + Delay for 2 s, and shrinking starts at 2 s + Delay, so the
        // nugget shrinks during the last half second of flight.
        this.transform.DOScale(Vector3.zero, 0.5f).SetDelay(2f + Delay).SetEase(Ease.InBack);
        this.transform.DOPath(new Vector3[] {
            this.transform.position,
            new Vector3(Random.Range(-300, 200), Random.Range(-150, 150), 0),
            GameUtils.Translate(LevelUI.instance.labelCoin.transform.position, Random.Range(0, 250), Random.Range(-250, -100), 0),
            GameUtils.Translate(LevelUI.instance.labelCoin.transform.position, 0, 0, 0),
        }, 2f, PathType.CatmullRom, PathMode.Full3D, 10, null).SetEase(Ease.InOutSine).SetDelay(0.5f + Delay).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            // On a replayed level the value is integer-divided by 10. The default 50 gives 5
            // coins, and any value below 10 gives 0.
            Main.main.Player.SaveData.Coins += GoldValue / (Board.board.IsReplayingLevel() ? 10 : 1);

            Board.board.Statistics.Coins += GoldValue / (Board.board.IsReplayingLevel() ? 10 : 1);
            Completed();

            MasterAudio.PlaySound("sfx_coins");
        });
    }

    void Completed()
    {
        PoolManager.Pools["BoardItems"].Despawn(this.transform);
    }

}
