/*
 * Shows this object in the Scene view with a gizmo icon named after icon.
 */
using UnityEngine;

public class PickupGizmo : MonoBehaviour {

	public Texture icon;

	public void OnDrawGizmos () {
		Gizmos.DrawIcon (transform.position, icon.name);
	}

}
