/*
 * Turns the local player toward the point where the mouse ray meets the horizontal plane through
 * the origin, at no more than 200 degrees per second, and feeds the aim angle to the animator.
 */
using UnityEngine;
using UnityEngine.Networking;

public class LookAtMousePoint : NetworkBehaviour {

	Animator animator;
	void Start () {
		// Disabling the component stops Update on other players' copies.
		if (!isLocalPlayer) {
			enabled = false;
		}
		animator = GetComponent<Animator>();
	}

	void Update () {
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		Plane playerPlane = new Plane (Vector3.up, Vector3.zero);
		float hitDist = 0.0f;
		if (playerPlane.Raycast (ray, out hitDist)) {
			Vector3 targetPoint = ray.GetPoint(hitDist);
			getAngle(targetPoint);
		}
	}
	
	private void getAngle(Vector3 target) {
		float rotationSpeed = 200f;

		//transform the position to local space
		Vector3 localTarget = transform.InverseTransformPoint(target);
		
		float angle = Mathf.Atan2(localTarget.x, localTarget.z) * Mathf.Rad2Deg;
		
		float clampedAngle = rotationSpeed * Time.deltaTime ;
		float cappedAngle = Mathf.Clamp(angle, -clampedAngle, clampedAngle);
		transform.Rotate(0, cappedAngle, 0);
		
		// The animator gets the angle only while the target is in front, strictly between -90 and
		// 90 degrees.
		if (angle < 90 && angle > -90) animator.SetFloat ("HorAimAngle", angle);
	}
}
