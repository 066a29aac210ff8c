/*
 * Spawns a pooled coin label that follows a Bezier curve to the level's coin counter. Spawn adds
 * the amount to BoardStatistics.CoinsAnimating at once and runs Animate as a coroutine on
 * Main.main. Animate hides the coin for the delay, then resets the label, sprite and curve walker
 * and picks a random travel time. Update keeps the curve's end pinned to the counter every frame.
 * Some credits the coins to the save and board statistics, then after 0.4 seconds plays a sound,
 * removes the amount from CoinsAnimating, shakes the gold label and despawns the coin.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using DG.Tweening;
using PathologicalGames;
using UnityEngine.UI;

public class CoinBonus : MonoBehaviour
{
    public BezierSolution.BezierWalkerWithTime BezierWalkerWithTime;
    public BezierSolution.BezierPoint Origem;
    public BezierSolution.BezierPoint Destiny;
    public SpriteRenderer SpriteRenderer;
    public TextMeshPro label;

    public float Coins;

    public void OnSpawned()
    {
        label.color = new Color(label.color.r, label.color.g, label.color.b, 1);
    }

    public static void Spawn(float _coin, Vector3 _position, float Delay = 0, GameObject getPositionFrom = null)
    {
        Transform cometa = PoolManager.Pools["BoardItems"].Spawn("prefab_coinbonus", _position, Quaternion.identity);

        CoinBonus b = cometa.GetComponent<CoinBonus>();
        // The coroutine belongs to Main.main, so it stops with that object rather than with the
        // spawned coin.
        Main.main.StartCoroutine(b.Animate(_coin, Delay, getPositionFrom));
        BoardStatistics.CoinsAnimating += (int)_coin;
    }

    IEnumerator Animate(float coins, float Delay = 0, GameObject getPositionFrom = null)
    {
        Coins = coins;
        transform.localScale = Vector3.one;

        if (getPositionFrom != null)
        {
            transform.position = getPositionFrom.transform.position;
        }

        // A zero scale hides the coin during the delay, and the position is read again afterward
        // because the source object may have moved.
        transform.localScale = Vector3.zero;
        yield return new WaitForSeconds(Delay);
        if (getPositionFrom != null)
        {
            transform.position = getPositionFrom.transform.position;
        }

        transform.localScale = Vector3.one;
        label.color = new Color(label.color.r, label.color.g, label.color.b, 1);
        SpriteRenderer.color = Color.white;
        label.text = string.Format("{0}", coins);
        BezierWalkerWithTime.transform.localScale = Vector3.one;
        BezierWalkerWithTime.transform.position = transform.position;
        BezierWalkerWithTime.NormalizedT = 0;
        BezierWalkerWithTime.travelTime = Random.Range(1f, 1.5f);
        Origem.position = transform.position;
        Destiny.position = LevelUI.instance.labelCoin.transform.position;
        // The shrink to half size starts 0.1 seconds before the trip ends, so a 1.2-second trip
        // starts it at 1.1 seconds and it lasts 0.5.
        BezierWalkerWithTime.transform.DOScale(Vector3.one * 0.5f, 0.5f).SetDelay(BezierWalkerWithTime.travelTime - 0.1f);
    }

    private void Update()
    {
        Destiny.position = LevelUI.instance.labelCoin.transform.position;
    }

    public void Some()
    {
        // The saved coins rise here, but CoinsAnimating drops only 0.4 seconds later, so the Gold
        // counter reaches the full total at that point.
        Main.main.Player.SaveData.Coins += (int)Coins;
        Board.board.Statistics.Coins += (int)Coins;
        DOVirtual.DelayedCall(0.4f, () =>
        {
            MasterAudio.PlaySound("sfx_coins");
            BoardStatistics.CoinsAnimating -= Coins;
            LevelUI.instance.ShakeLabelGold();
            PoolManager.Pools["BoardItems"].Despawn(transform);
        });
    }
}
