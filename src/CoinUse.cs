/*
 * Deducts coins from the save at once and shows a floating "-N" label that rises, grows, shrinks
 * to nothing and returns to its pool. Spawn uses the "BoardItems" pool and SpawnAquarium uses
 * "Aquarium". The Aquarium flag decides which pool Some despawns into when the final shrink
 * completes.
 */
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using DG.Tweening;
using PathologicalGames;

public class CoinUse : MonoBehaviour
{
    public TextMeshPro label;
    public float Coins;
    public bool Aquarium;

    public void OnSpawned()
    {
        label.color = new Color(label.color.r, label.color.g, label.color.b, 1);
    }

    public static void Spawn(int _coin, Vector3 _position)
    {
        Transform cometa = PoolManager.Pools["BoardItems"].Spawn("CoinUse", _position, Quaternion.identity);

        CoinUse b = cometa.GetComponent<CoinUse>();
        b.Animate(_coin);
        // The flag is set after Animate, which works because it is read only in Some, when the
        // last tween ends.
        b.Aquarium = false;
    }

    public static void SpawnAquarium(int _coin, Vector3 _position)
    {
        Transform cometa = PoolManager.Pools["Aquarium"].Spawn("CoinUseAquarium", _position, Quaternion.identity);

        CoinUse b = cometa.GetComponent<CoinUse>();
        b.Animate(_coin);
        b.Aquarium = true;
    }

    void Animate(int coins)
    {
        Main.main.Player.SaveData.Coins -= coins;
        // One random factor stretches every timing: with Delay 2 the label rises 120 units over 2
        // seconds, grows over 1 second after 0.2, then shrinks over 0.4 seconds from 2 seconds on.
        float Delay = Random.Range(2f, 2.5f);
        Coins = coins;
        label.text = "-" + coins.ToString();
        transform.DOLocalMoveY(20 + Delay * 50, 1 * Delay).SetRelative();
        transform.DOScale(Vector3.one * 0.75f, 0.5f * Delay).SetEase(Ease.OutBack).SetDelay(0.1f * Delay);
        transform.DOScale(new Vector3(0, 0, 1), 0.2f * Delay).SetEase(Ease.InBack).SetDelay(1 * Delay).OnComplete(Some);
        MasterAudio.PlaySoundAndForget("sfx_use_coin");
    }


    private void Some()
    {
        if (!Aquarium)
        {
            // Completing the coin label's tweens applies only to the board variant.
            LevelUI.instance.labelCoin.transform.DOKill(true);
        }

        if (Aquarium)
        {
            PoolManager.Pools["Aquarium"].Despawn(transform);
            return;
        }

        PoolManager.Pools["BoardItems"].Despawn(transform);
    }
}
