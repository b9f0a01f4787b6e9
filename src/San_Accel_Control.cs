/*
 * Moves the object across the x/z plane at speed units per second, steered by device tilt or by
 * the input axes.
 */
using UnityEngine;

public class San_Accel_Control : MonoBehaviour {

	public bool useSensor = false;
	public float speed = 10.0f;
	// Update is called once per frame
	void Update () {
		Vector3 dir = Vector3.zero;

		if(useSensor){
			dir.x = Input.acceleration.x;
			dir.z = Input.acceleration.y;
		}
		else
		{
			//for the editor
			dir.x = Input.GetAxis("Horizontal");
			dir.z = Input.GetAxis ("Vertical");
		}
		
		// Only vectors longer than 1 are shortened, so diagonals are no faster and small tilts
		// keep their lower speed.
		if(dir.sqrMagnitude > 1){
			dir.Normalize();
		}
		
		dir *= Time.deltaTime;
		transform.Translate(dir*speed);
	}
}
