/*
 * Drives a pooled projectile that flies to a board tab, bursts there and can then kill the tab's
 * token. The static Spawn helpers take an instance from the "BoardItems" pool. Play resets that
 * instance, stores the target tab and explosion ID, and starts a 0.25-second eased move after the
 * given delay. When the move completes, Explode spawns the burst effect, marks the particle Dead,
 * waits 0.25 seconds, hits the token and returns the objects to the pool with timed despawns.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class BombParticle : MonoBehaviour
{
    public BoardTab BoardTab;
    public ParticleSystem ParticleSystem;
    /// <summary>
    /// Dead turns true on arrival, and Play clears it again because pooled instances are reused.
    /// </summary>
    public bool Dead;
    public int ExplosionID;

    // Start is called before the first frame update
    void Start()
    {
        ParticleSystem = GetComponent<ParticleSystem>();
    }

    internal void Play(BoardTab _BoardTab, float delay, int explosionID)
    {
        Dead = false;
        this.ExplosionID = explosionID;
        this.BoardTab = _BoardTab;
        transform.DOMove(BoardTab.transform.position, 0.25f).SetEase(Ease.InSine).SetDelay(delay).OnComplete(() => { StartCoroutine(Explode()); });
    }

    IEnumerator Explode()
    {
        Transform explode = PoolManager.Pools["BoardItems"].Spawn("BombParticleExplode", transform.position, Quaternion.identity);
        Dead = true;
        yield return new WaitForSeconds(0.25f);
        // The token is read only after the wait, and the hit is skipped if the tab has no token or
        // PodeSerMorto returns false.
        if (BoardTab.Token && BoardTab.Token.PodeSerMorto())
        {
            BoardTab.Token.MataFromPowerUp(ExplosionID, true);
        }

        // The burst and the particle despawn after 3 seconds, while the extra bubble effect below
        // lasts 5.
        PoolManager.Pools["BoardItems"].Despawn(explode, 3);
        PoolManager.Pools["BoardItems"].Despawn(transform, 3);

        PoolManager.Pools["BoardItems"].Despawn(PoolManager.Pools["BoardItems"].Spawn("WaterBubbleExplode", transform.position, Quaternion.identity), 5);
    }

    public static void Spawn(BoardTab tab, float delay, Vector3 Origem, int explosionID)
    {
        Transform cometa = PoolManager.Pools["BoardItems"].Spawn("BombParticle", Origem, Quaternion.identity);
        BombParticle b = cometa.GetComponent<BombParticle>();
        b.Play(tab, delay, explosionID);
    }

    public static void SpawnWandParticle(BoardTab tab, float delay, Vector3 Origem, int explosionID)
    {
        Transform cometa = PoolManager.Pools["BoardItems"].Spawn("WandParticle", Origem, Quaternion.identity);
        BombParticle b = cometa.GetComponent<BombParticle>();
        b.Play(tab, delay, explosionID);
    }
}
