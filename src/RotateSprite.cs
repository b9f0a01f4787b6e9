using UnityEngine;

/// <summary>
/// Turns the object around its Z axis at speed degrees per second, independent of frame rate.
/// </summary>
public class RotateSprite : MonoBehaviour {

	public float speed = 1000;

	// Update is called once per frame
	void Update () {
		transform.Rotate(new Vector3(0, 0, 1), speed * Time.deltaTime);
	}
}
