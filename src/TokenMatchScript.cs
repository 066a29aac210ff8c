/*
 * Spawns a pooled "TokenMatchEffect" particle object at a position and returns it to "BoardItems"
 * once its particle system, children included, is no longer alive.
 */
using UnityEngine;
using PathologicalGames;

public class TokenMatchScript : MonoBehaviour
{
    ParticleSystem particle;

    public void Awake()
    {
        // Cached once in Awake, so pooled reuse keeps the same reference.
        particle = this.gameObject.GetComponent<ParticleSystem>();
    }

    public void Update()
    {
        if (!particle.IsAlive(true))
        {
            particle.Stop(true);
            PoolManager.Pools["BoardItems"].Despawn(this.transform);
        }
    }

    public static void Spawn(Vector3 position)
    {
        PoolManager.Pools["BoardItems"].Spawn("TokenMatchEffect", position, Quaternion.identity);
    }
}
