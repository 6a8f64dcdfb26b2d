// Stand-in for Ez.Pooly (pooling), a small working replacement: Spawn by prefab or by item name
// reuses a despawned (inactive) clone or instantiates one; Despawn deactivates and keeps it.
// Items are known by name from the prefabs the host registered (as Resources are) and from the
// PoolyExtension components of loaded scenes. Clones destroyed with their scene are forgotten.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Ez.Pooly
{
    public static class Pooly
    {
        [Serializable]
        public class Item
        {
            public Transform prefab;
        }

        class Pool
        {
            public string name;
            public Transform prefab;
            public PoolyExtension extension;
            public readonly List<Transform> clones = new List<Transform>();

            public IEnumerable<Transform> Live()
            {
                clones.RemoveAll(c => c == null);
                return clones.ToList();
            }
        }

        static readonly List<Pool> pools = new List<Pool>();
        static readonly List<PoolyExtension> extensions = new List<PoolyExtension>();

        /// <summary>Raised after every spawn with the clone and its item name.</summary>
        public static Action<Transform, string> OnPoolySpawned;

        static Pooly()
        {
            Host.OnReset += () =>
            {
                pools.Clear();
                extensions.Clear();
                OnPoolySpawned = null;
            };
        }

        public static Transform Spawn(string itemName, Vector3 position, Quaternion rotation)
        {
            var pool = PoolNamed(itemName);
            if (pool == null)
            {
                Debug.LogWarning("[Pooly] No item named '" + itemName + "' in the pool: nothing spawned");
                return null;
            }
            return Spawn(pool, position, rotation);
        }

        public static Transform Spawn(string itemName, Vector3 position, Vector3 rotation)
        {
            return Spawn(itemName, position, Quaternion.Euler(rotation));
        }

        public static Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
        {
            if (prefab == null) return null;
            var pool = pools.FirstOrDefault(p => p.prefab == prefab);
            if (pool == null) pools.Add(pool = new Pool { name = prefab.name, prefab = prefab });
            return Spawn(pool, position, rotation);
        }

        /// <summary>Deactivates a pooled clone to be spawned again; anything not from the pool is destroyed.</summary>
        public static void Despawn(Transform clone)
        {
            if (clone == null) return;
            if (pools.Any(p => p.clones.Contains(clone))) clone.gameObject.SetActive(false);
            else Object.Destroy(clone.gameObject);
        }

        public static void DespawnAllClones()
        {
            foreach (var pool in pools.ToList()) DespawnAll(pool);
        }

        public static void DespawnAllClonesOfPrefab(string itemName)
        {
            foreach (var pool in pools.Where(p => p.name == itemName).ToList()) DespawnAll(pool);
        }

        public static void DespawnAllClonesFromPoolExtension(PoolyExtension poolExtension)
        {
            if (poolExtension == null) return;
            var prefabs = poolExtension.items.Select(i => i.prefab).ToList();
            foreach (var pool in pools.Where(p => prefabs.Contains(p.prefab)).ToList()) DespawnAll(pool);
        }

        static void DespawnAll(Pool pool)
        {
            foreach (var clone in pool.Live()) clone.gameObject.SetActive(false);
        }

        static Transform Spawn(Pool pool, Vector3 position, Quaternion rotation)
        {
            var clone = pool.Live().FirstOrDefault(c => !c.gameObject.activeSelf);
            if (clone != null)
            {
                clone.position = position;
                clone.rotation = rotation;
                clone.gameObject.SetActive(true);
            }
            else
            {
                clone = Object.Instantiate(pool.prefab, position, rotation);
                pool.clones.Add(clone);
            }
            OnPoolySpawned?.Invoke(clone, pool.name);
            return clone;
        }

        /// <summary>The pool of an item name: known already, listed by a loaded PoolyExtension, or a registered prefab.</summary>
        static Pool PoolNamed(string itemName)
        {
            var pool = pools.FirstOrDefault(p => p.name == itemName && p.prefab != null);
            if (pool != null) return pool;
            foreach (var extension in extensions)
            {
                var item = extension.items.FirstOrDefault(i => i.prefab != null && i.prefab.name == itemName);
                if (item == null) continue;
                pool = pools.FirstOrDefault(p => p.prefab == item.prefab);
                if (pool == null) pools.Add(pool = new Pool { name = itemName, prefab = item.prefab, extension = extension });
                return pool;
            }
            if (itemName != null && Host.Assets.TryGetValue(itemName, out var make) && make() is GameObject registered)
            {
                pools.Add(pool = new Pool { name = itemName, prefab = registered.transform });
                return pool;
            }
            return null;
        }

        internal static void AddExtension(PoolyExtension extension)
        {
            if (!extensions.Contains(extension)) extensions.Add(extension);
        }

        /// <summary>An extension leaving (its scene unloads) takes its items and their clones with it.</summary>
        internal static void RemoveExtension(PoolyExtension extension)
        {
            extensions.Remove(extension);
            foreach (var pool in pools.Where(p => p.extension == extension).ToList())
            {
                foreach (var clone in pool.Live()) Object.Destroy(clone.gameObject);
                pools.Remove(pool);
            }
        }
    }

    /// <summary>A scene's list of pool items, known to Pooly while the scene is loaded.</summary>
    public class PoolyExtension : MonoBehaviour
    {
        public List<Pooly.Item> items = new List<Pooly.Item>();

        void Awake() { Pooly.AddExtension(this); }

        void OnDestroy() { Pooly.RemoveExtension(this); }
    }

    /// <summary>Spawns spawnCount items, picked at random from its item names, at random intervals once started.</summary>
    public class PoolySpawner : MonoBehaviour
    {
        /// <summary>Names of the pool items it spawns.</summary>
        public List<string> items = new List<string>();
        /// <summary>Where it spawns, one picked at random; none: at the spawner.</summary>
        public Transform[] spawnPoints = new Transform[0];
        public int spawnCount = 1;
        public float spawnAtRandomIntervalMinimum = 1;
        public float spawnAtRandomIntervalMaximum = 1;

        Coroutine spawning;

        public void StartSpawn()
        {
            if (spawning != null) StopCoroutine(spawning);
            spawning = StartCoroutine(Spawning());
        }

        IEnumerator Spawning()
        {
            for (int i = 0; i < spawnCount; i++)
            {
                if (i > 0)
                    yield return new WaitForSeconds(UnityEngine.Random.Range(spawnAtRandomIntervalMinimum, Mathf.Max(spawnAtRandomIntervalMinimum, spawnAtRandomIntervalMaximum)));
                if (items.Count == 0) continue;
                var point = spawnPoints.Length > 0 ? spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)] : transform;
                Pooly.Spawn(items[UnityEngine.Random.Range(0, items.Count)], point.position, point.rotation);
            }
            spawning = null;
        }
    }
}
