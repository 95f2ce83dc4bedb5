// Stands in for PathologicalGames' PoolManager: PoolManager.Pools (the scene's pools by name) and
// the SpawnPool component, which spawns instances of prefabs and takes them back for reuse.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }

    public class SpawnPool : MonoBehaviour
    {
        /// <summary>The name the pool is registered under; the GameObject's name when empty.</summary>
        public string poolName = "";

        /// <summary>Prefabs spawned so far, by prefab name.</summary>
        public readonly Dictionary<string, GameObject> prefabPools = new Dictionary<string, GameObject>();

        private readonly Dictionary<string, Stack<Transform>> despawned = new Dictionary<string, Stack<Transform>>();
        private readonly Dictionary<Transform, string> spawned = new Dictionary<Transform, string>();

        private void Awake()
        {
            if (string.IsNullOrEmpty(poolName)) poolName = gameObject.name;
            PoolManager.Pools[poolName] = this;
        }

        private void OnDestroy()
        {
            SpawnPool registered;
            if (PoolManager.Pools.TryGetValue(poolName, out registered) && registered == this)
                PoolManager.Pools.Remove(poolName);
        }

        public Transform Spawn(GameObject prefab)
        {
            if (!prefabPools.ContainsKey(prefab.name)) prefabPools[prefab.name] = prefab;
            return Spawn(prefab.name);
        }

        /// <summary>A despawned instance of the prefab is reused when there is one.</summary>
        public Transform Spawn(string prefabName)
        {
            Transform instance = null;
            Stack<Transform> free;
            if (despawned.TryGetValue(prefabName, out free))
                while (free.Count > 0 && instance == null) instance = free.Pop();
            if (instance == null)
            {
                instance = ((GameObject)Instantiate(prefabPools[prefabName])).transform;
                instance.parent = transform;
            }
            spawned[instance] = prefabName;
            instance.gameObject.SetActive(true);
            return instance;
        }

        public void Despawn(Transform instance, Transform parent)
        {
            string prefabName;
            if (!spawned.TryGetValue(instance, out prefabName))
            {
                Debug.LogWarning(name + " has no spawned instance " + instance.name);
                return;
            }
            spawned.Remove(instance);
            instance.gameObject.SetActive(false);
            instance.parent = parent;
            Stack<Transform> free;
            if (!despawned.TryGetValue(prefabName, out free)) despawned[prefabName] = free = new Stack<Transform>();
            free.Push(instance);
        }

        /// <summary>Destroys every instance, spawned or despawned, and forgets the prefabs.</summary>
        public void Clear()
        {
            foreach (var t in spawned.Keys) if (t) Destroy(t.gameObject);
            foreach (var stack in despawned.Values) foreach (var t in stack) if (t) Destroy(t.gameObject);
            spawned.Clear();
            despawned.Clear();
            prefabPools.Clear();
        }
    }
}
