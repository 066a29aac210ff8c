/*
 * Shows a floating "-N" gem-cost label, deducts those gems from the player's saved diamonds, plays
 * a sound, and animates the label before returning it to a pool. Spawn takes it from the
 * "BoardItems" pool and SpawnFarm from the "Farm" pool with a tilted rotation. Each then calls
 * Animate and sets Farm, which Some reads when the last tween ends to despawn into the matching
 * pool. OnSpawned restores full label alpha when a pooled instance is reused.
 */
using TMPro;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using PathologicalGames;

public class DiamondUse : MonoBehaviour
{
    public TextMeshPro label;
    public float Gems;
    public bool Farm;

    public void OnSpawned()
    {
        label.color = new Color(label.color.r, label.color.g, label.color.b, 1);
    }

    public static void Spawn(int _diamond, Vector3 _position)
    {
        DiamondUse DiamondUse = PoolManager.Pools["BoardItems"].Spawn("DiamondUse", _position, Quaternion.identity).GetComponent<DiamondUse>();
        DiamondUse.Animate(_diamond);
        // Setting Farm after Animate still works, because Some reads it only after delayed tweens
        // complete, at least a second later.
        DiamondUse.Farm = false;
    }

    public static void SpawnFarm(int _diamond, Vector3 _position)
    {
        DiamondUse DiamondUseFarm = PoolManager.Pools["Farm"].Spawn("DiamondUseFarm", _position, Quaternion.Euler(new Vector3(30, 45, 0))).GetComponent<DiamondUse>();
        DiamondUseFarm.Animate(_diamond);
        DiamondUseFarm.Farm = true;
    }

    void Animate(int gems)
    {
        // The deduction happens here, so every spawn also spends the diamonds.
        Main.main.Player.SaveData.Diamonds -= gems;

        // rnd, from 1 to 1.5, stretches the whole timeline. With rnd 1.2 the label rises 80 units
        // over 1.2 s and starts shrinking to zero after 1.2 s.
        float rnd = Random.Range(1f, 1.5f);

        Gems = gems;
        label.text = "-" + gems.ToString();
        this.transform.DOLocalMoveY(20 + rnd * 50, 1f * rnd, false).SetRelative();
        this.transform.DOScale(Vector3.one * 0.75f, 0.5f * rnd).SetEase(Ease.OutBack).SetDelay(0.1f * rnd);
        this.transform.DOScale(new Vector3(0, 0, 1), 0.2f * rnd).SetEase(Ease.InBack).SetDelay(1f * rnd).OnComplete(Some);
        MasterAudio.PlaySoundAndForget("sfx_use_gem");
    }

    void Some()
    {
        if (!Farm) LevelUI.instance.labelCoin.transform.DOKill(true);

        if (Farm) PoolManager.Pools["Farm"].Despawn(this.transform);
        else PoolManager.Pools["BoardItems"].Despawn(this.transform);

    }
}
