/*
 * Holds instances of one GameObject template for reuse. Construction puts the template itself in
 * the list, then clones it until the list holds initialPoolSize items. GetGameObjectFromPool takes
 * from the front of the list and clones the template when the list is empty.
 * ReturnGameObjectToPool deactivates an object and appends it. Objects handed out are removed from
 * the list, so it tracks only idle ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pool {

    private GameObject m_pooledGameObject;
    private List<GameObject> m_pooledObjects = new List<GameObject>();

    public string id { get; set; }
    public GameObject pooledGameObject
    {
        get
        {
            return m_pooledGameObject;
        }
        set
        {
            m_pooledGameObject = value;
        }
    }
    public List<GameObject> pooledObjects
    {
        get
        {
            return m_pooledObjects;
        }
    }

    /// <summary>
    /// Leaves the template null and the list empty until pooledGameObject is set.
    /// </summary>
    public Pool() { }
    public Pool(string id, GameObject poolObject, int initialPoolSize)
    {
        Initialize(id, poolObject, initialPoolSize);
    }
    
    public Pool(string id, GameObject poolObject, int initialPoolSize, bool initializeAsActive)
    {
        Initialize(id, poolObject, initialPoolSize, initializeAsActive);
    }

    private void Initialize(string id, GameObject poolObject, int initialPoolSize)
    {
        Initialize(id, poolObject, initialPoolSize, false);
    }

    private void Initialize(string id, GameObject poolObject, int initialPoolSize, bool initializeAsActive)
    {
        m_pooledGameObject = poolObject;
        m_pooledObjects = new List<GameObject>();
        // The template counts as the first pooled item, so a size of 3 gives the template plus 2
        // clones, and a size of 0 or 1 gives the template only.
        m_pooledObjects.Add(poolObject);
        if (initialPoolSize > 1)
        {
            for (int i = 1; i < initialPoolSize; i++)
            {
                this.AddNewGameObjectToPool(initializeAsActive);  
            }
        }
    }

    private GameObject AddNewGameObjectToPool(bool activeClone)
    {
        if (m_pooledGameObject != null)
        {
            if (m_pooledObjects == null)
            {
                m_pooledObjects = new List<GameObject>();
            }
            GameObject pooledGO = InstantiateNewGameObject(m_pooledGameObject, activeClone);
            m_pooledObjects.Add(pooledGO);
            pooledGO.SetActive(activeClone);
            return pooledGO;
        }
        else
        {
            Debug.LogWarning("Pooled object null. Initialize pool or create a new pool.");
        }
        return null;
    }

    private GameObject InstantiateNewGameObject(GameObject go, bool active)
    {
        GameObject clone = (GameObject)GameObject.Instantiate(go);
        clone.SetActive(active);
        return clone;
    }

    public void ReturnGameObjectToPool(GameObject go)
    {
        // Duplicates are not checked, so returning the same object twice lists it twice.
        go.SetActive(false);
        m_pooledObjects.Add(go);
    }

    public GameObject GetGameObjectFromPool()
    {
        return GetGameObjectFromPool(true);
    }

    public GameObject GetGameObjectFromPool(bool returnAsActive)
    {
        if (m_pooledObjects != null && m_pooledObjects.Count > 0)
        {
            // Taking index 0 shifts the rest forward, so objects come out in the order they were
            // added.
            GameObject go = m_pooledObjects[0];
            m_pooledObjects.RemoveAt(0);
            go.SetActive(returnAsActive);
            return go;
        }
       // A clone made here is not listed; it joins the pool only if it is returned later.
       return InstantiateNewGameObject(m_pooledGameObject, returnAsActive);
    }

    public GameObject[] GetAllGameObjectsFromPool(bool returnAsActive)
    {
        if (m_pooledObjects != null && m_pooledObjects.Count > 0)
        {
            // Empties the pool, handing each object out in the asked state.
            GameObject[] array = m_pooledObjects.ToArray();
            // The pool is empty afterwards, so the next single request makes a fresh clone.
            m_pooledObjects.Clear();
            foreach (GameObject go in array)
            {
                go.SetActive(returnAsActive);
            }
            return array;
        }
        return new GameObject[0];
    }
}
