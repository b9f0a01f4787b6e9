/*
 * Each time the object is enabled, schedules its return to ObjectPool after timeInSeconds.
 */
using UnityEngine;

public class PoolObjectAfterTime : MonoBehaviour {

    public float timeInSeconds;

    void OnEnable()
    {
    	Invoke("destroyThisObject", timeInSeconds);
        
    }

    void destroyThisObject()
    {
    	ObjectPool.instance.PoolObject(gameObject);	
    }
}
