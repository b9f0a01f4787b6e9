/*
 * Each frame turns the object to face the world point target.
 */
using UnityEngine;

public class LookAt : MonoBehaviour {

	public Vector3 target;

	void Start () {
		
	}
	
	void Update () {
		this.transform.LookAt(target ,Vector3.up);
	}
}
