/*
 * Casts a ray forward from this transform every frame and caches the hit; GetOneShotInfo casts a
 * new ray when it is called.
 */
using UnityEngine;

public class PerFrameRaycast : MonoBehaviour {
	private RaycastHit hitInfo, oneShotHitInfo;
	private Transform tr;

	void Awake(){
		tr = this.transform;
	}
	void Update () {
		Physics.Raycast (tr.position, tr.forward, out hitInfo);
	}

	public RaycastHit GetHitInfo(){
		return hitInfo;
	}

	public RaycastHit GetOneShotInfo(){
		Physics.Raycast (tr.position, tr.forward, out oneShotHitInfo);
		return oneShotHitInfo;
	}
}
