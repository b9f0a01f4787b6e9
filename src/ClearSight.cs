/*
 * Makes scenery between the camera and the player see-through. Each frame a ray is cast forward
 * from the camera, and any Hidable it hits fades. SetCameraZoom moves the camera through
 * SmoothFollow, then later shortens the ray so it stops before the target.
 */
using UnityEngine;
using UnityStandardAssets.Utility;

public class ClearSight : MonoBehaviour {
	public Shader transparentDiffuseShader;
	private SmoothFollow smoothFollow;
	public static ClearSight instance;
	public float DistanceToPlayer = 5.0f;
	public float recalculateDistanceIn = 2f;


	void Start () {
	smoothFollow = GetComponent<SmoothFollow>();
	instance = this;
	}
	
	public void SetCameraZoom(float height, float distance){
		smoothFollow.height = height;
		smoothFollow.distance = distance;
		// The distance is measured after a delay of recalculateDistanceIn seconds, not right away,
		// so that SmoothFollow has time to move the camera to the new height and distance.
		Invoke("findDistanceToPlayer",recalculateDistanceIn);
	}

	void findDistanceToPlayer(){
		print("successfully set distance in ClearSight script");
		// The ray ends 2 units short of the target. For example, a camera 12 units away gives a
		// ray of 10.
		DistanceToPlayer=Vector3.Distance(smoothFollow.target.transform.position, transform.position)-2f;
	}

	// Update is called once per frame
	void Update () {
		RaycastHit[] hits = Physics.RaycastAll(transform.position, transform.forward, DistanceToPlayer);

		foreach(RaycastHit hit in hits){
			// Hidables on the hit collider's children are also made transparent. Enabling each one
			// lets its Update run, and that Update fades it back once the ray stops refreshing it.
			Hidable[] hs= hit.collider.GetComponentsInChildren<Hidable>();
			foreach(Hidable h in hs){
				h.enabled=true;
				h.BeTransparent();
			}		
		}
	}
}
