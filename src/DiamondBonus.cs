/*
 * Credits diamonds and shows a pooled "+N" bonus that bounces in, flies to a destination and
 * despawns. Both spawn helpers call Animate, which adds the diamonds to the save immediately and
 * also adds them to the shared DiamondsAnimating total. That total keeps the Diamond counter from
 * showing them before arrival. AnimateNow waits one second, moves the bonus for one second while
 * it shrinks, then Completed takes the amount back out of the total. Completed then despawns the
 * bonus into the pool that matches DiamondBonusPlace.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using DG.Tweening;
using PathologicalGames;

public enum DiamondBonusPlace
{
    Normal,
    Aquarium
}

public class DiamondBonus : MonoBehaviour
{
    public int DiamondValue;
    public TextMeshPro labelValue;
    public DiamondBonusPlace DiamondBonusPlace = DiamondBonusPlace.Normal;
    /// <summary>
    /// Static total shared by every bonus in flight, so two bonuses of 10 make it 20 and the
    /// counter shows the saved diamonds minus 20.
    /// </summary>
    public static float DiamondsAnimating;

    /// <summary>
    /// A level shows no diamond counter, so the bonus bounces where it is won, adds its diamonds
    /// and goes back to the pool.
    /// </summary>
    public static void SpawnLevel(Vector3 position, int diamondValue = 10)
    {
        Transform cometa = PoolManager.Pools["BoardItems"].Spawn("DiamondBonus", position, Quaternion.identity, Main.main.CanvasFront.transform);
        DiamondBonus b = cometa.GetComponent<DiamondBonus>();
        b.Animate(position, position, diamondValue, DiamondBonusPlace.Normal);
    }

    public static void SpawnAquarium(Vector3 position, Vector3 destino, int diamondValue = 10)
    {
        // In the aquarium the bonus is parented to the aquarium camera's transform instead of the
        // front canvas.
        Transform cometa = PoolManager.Pools["Aquarium"].Spawn("DiamondBonus", position, Quaternion.identity, AquariumUI.instance.CameraAquarium.transform);
        DiamondBonus b = cometa.GetComponent<DiamondBonus>();
        b.Animate(position, destino, diamondValue, DiamondBonusPlace.Aquarium);
    }

    void Animate(Vector3 position, Vector3 destino, int diamondValue, DiamondBonusPlace _DiamondBonusPlace)
    {
        Main.main.Player.SaveData.Diamonds += diamondValue;
        DiamondsAnimating += diamondValue;
        DiamondBonusPlace = _DiamondBonusPlace;
        labelValue.text = "+" + diamondValue;
        this.DiamondValue = diamondValue;
        transform.position = position.ChangeZ(0);
        MasterAudio.PlaySound("sfx_get_diamonds");
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 1).SetEase(Ease.OutBounce);
        // The coroutine runs on Main.main, so it belongs to that object rather than to the pooled
        // bonus.
        Main.main.StartCoroutine(AnimateNow(1f, destino));
    }

    IEnumerator AnimateNow(float Delay, Vector3 destino)
    {
        labelValue.ChangeAlpha(1);
        GetComponent<SpriteRenderer>().color = Color.white;
        yield return new WaitForSeconds(Delay);
        transform.DOMove(destino, 1f).SetEase(Ease.OutSine);
        // The shrink starts halfway through the one-second move and ends with it.
        transform.DOScale(Vector3.one * 0.5f, 0.5f).SetDelay(0.5f).SetEase(Ease.InBack);
        yield return new WaitForSeconds(1);
        Completed();
    }

    void Completed()
    {
        MasterAudio.PlaySound("sfx_add_diamonds");
        DiamondsAnimating -= DiamondValue;
        // Each of the two enum values returns the bonus to the pool it was spawned from.
        switch (DiamondBonusPlace)
        {
            case DiamondBonusPlace.Normal:
                PoolManager.Pools["BoardItems"].Despawn(transform);
                return;
            case DiamondBonusPlace.Aquarium:
                PoolManager.Pools["Aquarium"].Despawn(transform);
                return;
        }
    }
}
