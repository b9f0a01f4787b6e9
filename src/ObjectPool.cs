/*
 * Keeps reusable inactive copies of each prefab, one list per prefab index. Start pre-creates
 * copies named exactly like their prefab, because both lookup methods match objects to prefabs by
 * name. GetObjectForType hands out and activates a stored copy. PoolObject deactivates a copy and
 * stores it under a container object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour {


    public static ObjectPool instance;

    public GameObject[] objectPrefabs;
    public List<GameObject>[] pooledObjects;

    public int[] amountToBuffer;
    public int defaultBufferAmount = 3;

    protected GameObject containerObject;

    void Awake()
    {
        // Set in Awake so other scripts can reach the pool early, but pooledObjects exists only
        // after Start has run.
        instance = this;
    }

    void Start ()
    {
        containerObject = new GameObject("ObjectPool");

        pooledObjects = new List<GameObject>[objectPrefabs.Length];

        int i = 0;
        foreach (GameObject objectPrefab in objectPrefabs)
        {
            pooledObjects[i] = new List<GameObject>();

            int bufferAmount;

            // Example: three prefabs with amountToBuffer {5} buffer 5, 3 and 3 copies.
            if (i < amountToBuffer.Length)
            {
                bufferAmount = amountToBuffer[i];
            }
            else
            {
                bufferAmount = defaultBufferAmount;
            }

            for (int j = 0; j < bufferAmount; j++)
            {
                GameObject newObj = Instantiate(objectPrefab);
                // Instantiate adds a clone suffix to the name; restoring the prefab name lets
                // PoolObject find the right list.
                newObj.name = objectPrefab.name;
                
                PoolObject(newObj);
            }

            i++;
        }
	}

    public GameObject GetObjectForType(string objectType, bool onlyPooled)
    {
        for (int i = 0; i < objectPrefabs.Length; i++)
        {
            GameObject prefab = objectPrefabs[i];

            if (prefab.name == objectType)
            {
                // With onlyPooled set, an empty list yields null instead of a new instance; an
                // unknown name also yields null.
                if (pooledObjects[i].Count > 0)
                {
                    GameObject pooledObject = pooledObjects[i][0];
                    pooledObjects[i].RemoveAt(0);
                    pooledObject.transform.parent = null;
                    pooledObject.SetActive(true);

                    return pooledObject;
                }
                else if (!onlyPooled)
                {
                    GameObject newObj = Instantiate(objectPrefabs[i]);
                    // Named as the prefab, so that PoolObject takes it back.
                    newObj.name = prefab.name;
                    return newObj;
                }

                break;
            }
        }

        return null;
    }

    public bool PoolObject(GameObject obj)
    {
        for (int i = 0; i < objectPrefabs.Length; i++)
        {
            if (objectPrefabs[i].name == obj.name)
            {
                obj.SetActive(false);
                obj.transform.parent = containerObject.transform;

                if (obj.GetComponent<Rigidbody>() != null)
                {
                    obj.GetComponent<Rigidbody>().velocity = Vector3.zero;
                }

                pooledObjects[i].Add(obj);

                return true;
            }
        }

        return false;
    }
}
