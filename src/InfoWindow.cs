using UnityEngine;

/// <summary>
/// Has no behaviour; it only marks the window object.
/// </summary>
public class InfoWindow : MonoBehaviour {

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
