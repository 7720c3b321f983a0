// Stand-in for the PathologicalGames pool library (not its code): a small working pool of prefab instances.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }

    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;
        /// <summary>
        /// The flag is kept but never acted on here: despawned instances are never destroyed. In
        /// the pool library, turning it on culls despawned instances above a set limit.
        /// </summary>
        public bool cullDespawned;
        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }
    }

    // Registers under its GameObject's name less a trailing "Pool" ("InGameEffectPool" -> "InGameEffect").
    public class SpawnPool : MonoBehaviour
    {
        public Dictionary<string, PrefabPool> prefabPools = new Dictionary<string, PrefabPool>();

        void Awake()
        {
            string poolName = name.EndsWith("Pool") ? name.Substring(0, name.Length - 4) : name;
            PoolManager.Pools[poolName] = this;
        }

        public void CreatePrefabPool(PrefabPool pool)
        {
            prefabPools[pool.prefab.name] = pool;
            for (int i = 0; i < pool.preloadAmount; i++)
            {
                pool.despawned.Add(NewInstance(pool));
            }
        }

        Transform NewInstance(PrefabPool pool)
        {
            Transform t = Instantiate(pool.prefab);
            t.gameObject.SetActive(false);
            t.SetParent(transform);
            return t;
        }

        // Reuses a despawned instance or makes one, at the prefab's position and turn, then sends OnSpawned(pool).
        public Transform Spawn(Transform prefab)
        {
            if (!prefabPools.TryGetValue(prefab.name, out PrefabPool pool))
            {
                pool = new PrefabPool(prefab);
                CreatePrefabPool(pool);
            }
            Transform t;
            if (pool.despawned.Count > 0)
            {
                t = pool.despawned[0];
                pool.despawned.RemoveAt(0);
            }
            else
            {
                t = NewInstance(pool);
            }
            pool.spawned.Add(t);
            t.position = prefab.position;
            t.rotation = prefab.rotation;
            t.gameObject.SetActive(true);
            t.SendMessage("OnSpawned", this);
            return t;
        }

        // Sends OnDespawned(pool) and deactivates; an instance that is not spawned is ignored.
        public void Despawn(Transform instance)
        {
            foreach (PrefabPool pool in prefabPools.Values)
            {
                if (pool.spawned.Remove(instance))
                {
                    Engine.Cancel(instance);
                    pool.despawned.Add(instance);
                    instance.SendMessage("OnDespawned", this);
                    instance.gameObject.SetActive(false);
                    return;
                }
            }
        }

        public void Despawn(Transform instance, float seconds)
        {
            Engine.After(seconds, instance, () => Despawn(instance));
        }
    }
}
