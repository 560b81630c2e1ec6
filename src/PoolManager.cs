/*
 * Keeps pools by string id in one singleton, creating each pool only when its id is unused and
 * logging otherwise. InitializePool uses the given object as the template.
 * InitializePoolFromPrefab first instantiates the prefab and uses that clone instead. The registry
 * is replaced on every level load, so pools have to be created again in each scene.
 */
using UnityEngine;
using System.Collections.Generic;

[Prefab]
public class PoolManager : Singleton<PoolManager>{

    private Dictionary<string, Pool> m_pools = new Dictionary<string, Pool>();

    public Pool GetPool(string poolId)
    {
        if (m_pools.ContainsKey(poolId))
        {
            return m_pools[poolId];
        }
        // Unknown ids give null rather than an exception.
        return null;
    }

    public Pool InitializePool(string poolId, GameObject go, int poolSize)
    {
        return InitializePool(poolId, go, poolSize, true);
    }

    public Pool InitializePool(string poolId, GameObject go, int poolSize, bool initializeAsActive)
    {
        if (!m_pools.ContainsKey(poolId))
        {
            Pool pool = new Pool(poolId, go, poolSize, initializeAsActive);
            // The clones already get initializeAsActive inside Pool; this line brings the template
            // to the same state.
            go.SetActive(initializeAsActive);
            m_pools.Add(poolId, pool);
            return pool;
        }
        Debug.Log("Invalid pool id. Pool id already in use, use another id");
        return null;
    }

    public Pool InitializePoolFromPrefab(string poolId, GameObject prefab, int poolSize, bool initializeAsActive)
    {
        if (!m_pools.ContainsKey(poolId))
        {
            GameObject go = (GameObject)Instantiate(prefab);
            go.SetActive(initializeAsActive);
            Pool pool = new Pool(poolId, go, poolSize, initializeAsActive);
            m_pools.Add(poolId, pool);
            return pool;
        }
        Debug.Log("Invalid pool id. Pool id already in use, use another id");
        return null;
    }

    void OnLevelWasLoaded(int i)
    {
        m_pools = new Dictionary<string, Pool>();
    }
}
