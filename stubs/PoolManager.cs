// Small working replacement for the pool plug-in (PoolManager): pools made on first use by name that
// reuse despawned copies of a prefab before they instantiate new ones.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class PoolManager
{
    public static readonly SpawnPools Pools = new SpawnPools();
}

public class SpawnPools
{
    private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

    public SpawnPool this[string poolName]
    {
        get
        {
            if (!pools.TryGetValue(poolName, out SpawnPool pool))
            {
                pool = pools[poolName] = new SpawnPool();
            }
            return pool;
        }
    }
}

public class SpawnPool
{
    private readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
    private readonly List<Transform> despawned = new List<Transform>();

    /// <summary>
    /// The oldest despawned copy of the prefab, else a new one; active either way.
    /// </summary>
    public Transform Spawn(Transform prefab)
    {
        despawned.RemoveAll(t => t == null);
        Transform item = despawned.FirstOrDefault(t => prefabOf[t] == prefab);
        if (item == null)
        {
            item = Object.Instantiate(prefab);
            prefabOf[item] = prefab;
        }
        despawned.Remove(item);
        item.gameObject.SetActive(true);
        Debug.Log("pool: " + item.name + " spawned");
        return item;
    }

    public void Despawn(Transform instance)
    {
        instance.gameObject.SetActive(false);
        if (!despawned.Contains(instance))
        {
            despawned.Add(instance);
        }
    }

    public void Despawn(Transform instance, bool clearParent)
    {
        Despawn(instance);
    }
}
