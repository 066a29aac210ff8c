// Stand-in for Pool Manager (PathologicalGames): pools of prefab instances that are reused
// instead of destroyed; the player creates the pools with PoolManager.Create.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        /// <summary>Throws KeyNotFoundException for a pool that was never created.</summary>
        public SpawnPool this[string key] => pools[key];


        internal void Add(SpawnPool pool) => pools[pool.poolName] = pool;

        internal void Remove(SpawnPool pool)
        {
            if (pools.TryGetValue(pool.poolName, out var p) && p == pool)
                pools.Remove(pool.poolName);
        }

        internal void Clear() => pools.Clear();
    }

    public static class PoolManager
    {
        public static SpawnPoolsDict Pools { get; } = new SpawnPoolsDict();

        /// <summary>
        /// Player hook: a live object named poolName with a SpawnPool that spawns the given prefab
        /// assets (Engine.Asset objects) by their names. Replaces a pool of the same name.
        /// </summary>
        public static SpawnPool Create(string poolName, params GameObject[] prefabs)
        {
            var pool = new GameObject(poolName).AddComponent<SpawnPool>();
            pool.poolName = poolName;
            foreach (var prefab in prefabs)
                pool.prefabs[prefab.name] = prefab;
            Pools.Add(pool);
            return pool;
        }

        internal static void Clear() => Pools.Clear();
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName;
        internal readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        readonly List<Transform> spawned = new List<Transform>();
        readonly List<Transform> despawned = new List<Transform>();
        readonly Dictionary<Transform, string> prefabOf = new Dictionary<Transform, string>();

        public Transform Spawn(string prefabName) => Spawn(prefabName, (Transform)null);

        public Transform Spawn(string prefabName, Transform parent)
        {
            var prefab = Prefab(prefabName);
            return prefab == null ? null : Spawn(prefabName, prefab.transform.position, prefab.transform.rotation, parent);
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot) => Spawn(prefabName, pos, rot, null);

        /// <summary>
        /// Reuses a despawned instance or instantiates the prefab (named like it), puts it under
        /// parent (or the pool), places and activates it, then broadcasts OnSpawned.
        /// </summary>
        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent)
        {
            var prefab = Prefab(prefabName);
            if (prefab == null)
                return null;
            despawned.RemoveAll(t => t == null);
            var inst = despawned.Find(t => prefabOf[t] == prefabName);
            if (inst != null)
            {
                despawned.Remove(inst);
                inst.SetParent(parent != null ? parent : transform);
            }
            else
            {
                inst = Instantiate(prefab, parent != null ? parent : transform).transform;
                inst.gameObject.name = prefabName;
                prefabOf[inst] = prefabName;
            }
            inst.position = pos;
            inst.rotation = rot;
            spawned.Add(inst);
            inst.gameObject.SetActive(true);
            inst.gameObject.BroadcastMessage("OnSpawned");
            return inst;
        }

        /// <summary>Broadcasts OnDespawned, then deactivates the instance and moves it under the pool.</summary>
        public void Despawn(Transform instance)
        {
            if (!spawned.Remove(instance))
            {
                Debug.LogWarning("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " is not spawned by this pool");
                return;
            }
            if (instance == null)
                return;
            instance.gameObject.BroadcastMessage("OnDespawned");
            instance.gameObject.SetActive(false);
            instance.SetParent(transform);
            despawned.Add(instance);
        }

        /// <summary>Despawns after the given seconds of scaled time, if it is still spawned then.</summary>
        public void Despawn(Transform instance, float seconds)
        {
            StartCoroutine(DespawnLater(instance, seconds));
        }

        IEnumerator DespawnLater(Transform instance, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            if (IsSpawned(instance))
                Despawn(instance);
        }

        public bool IsSpawned(Transform instance) => spawned.Contains(instance);

        public void DespawnAll()
        {
            foreach (var inst in spawned.ToArray())
                Despawn(inst);
        }

        GameObject Prefab(string prefabName)
        {
            if (prefabs.TryGetValue(prefabName, out var prefab))
                return prefab;
            Debug.LogError("SpawnPool " + poolName + ": no prefab named " + prefabName);
            return null;
        }

        void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }
    }
}
