/*
 * Turns this object every frame to face the point hit by the LaserScope's raycaster, fetching the
 * raycaster again while it is null.
 */
using UnityEngine;

public class KeepWeaponSteady : MonoBehaviour {
	private PerFrameRaycast raycaster;
	void Start () {
		raycaster = GetComponent<LaserScope> ().raycast;
	}
	
	// Update is called once per frame
	void Update () {
		if (raycaster != null) {
			transform.LookAt (raycaster.GetHitInfo ().point);
		} else {
			raycaster = GetComponent<LaserScope> ().raycast;
		}
	}
}
