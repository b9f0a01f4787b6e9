using UnityEngine;

public class San_Movement : MonoBehaviour {

	public bool onPC;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
