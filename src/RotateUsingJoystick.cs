/*
 * Turns the character toward the Horizontal2/Vertical2 stick direction at up to 100 degrees per
 * second, moving a pointer to the stick offset.
 */
using UnityEngine;

public class RotateUsingJoystick : MonoBehaviour {

	public Transform rotationPoint;
	public float turnSpeed = 200;
	Animator animator;

	void Start () {
		animator = GetComponent<Animator>();
	}

	float x, z;

	void Update () {
		Vector3 axis = new Vector3(CnControls.CnInputManager.GetAxis("Horizontal2"), 0, CnControls.CnInputManager.GetAxis("Vertical2"));
		// A squared length under 0.1 means a deflection below about 0.32, which is ignored.
		if (axis.sqrMagnitude < 0.1f) return; //dead zone

		//limit the maximum
		if (axis.sqrMagnitude > 1) axis.Normalize();
		print(axis.sqrMagnitude);

		//move the arrow
		rotationPoint.localPosition = axis;

		//Smooth rotate the character around
		rotateSlowly(new Vector3(transform.position.x + axis.x, 0, transform.position.z + axis.z));
	}

	/// <summary>
	/// The target sits at the stick offset from the character in world space, so the angle is
	/// between stick direction and facing.
	/// </summary>
	void rotateSlowly(Vector3 target) {

		float rotationSpeed = 100;

		//transform the position to local space
		Vector3 localTarget = transform.InverseTransformPoint(target);
		
		float angle = Mathf.Atan2(localTarget.x, localTarget.z) * Mathf.Rad2Deg;
		
		float clampedAngle = rotationSpeed * Time.deltaTime ;
		float cappedAngle = Mathf.Clamp(angle, -clampedAngle, clampedAngle);
		transform.Rotate(0, cappedAngle, 0);
		
		animator.SetFloat ("HorAimAngle", angle);
	}
}
