using UnityEngine;

public class PoolController : MSingleton<PoolController>
{
    /// <summary>
    /// Spawns the prefab at the resource path from the named pool.
    /// </summary>
    public Transform SpawnItem(string path, string poolName)
    {
        return PoolManager.Pools[poolName].Spawn(Resources.Load<Transform>(path));
    }
}
