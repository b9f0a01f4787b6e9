/*
 * Each frame copies the camera's facing and up direction onto this object, falling back to the
 * main camera when none is set.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
	public Camera m_Camera;
	
	void Start()
	{
		if (m_Camera == null)
		{
			m_Camera = Camera.main;
		}
	}

	void Update()
	{
		transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.forward,
		                 m_Camera.transform.rotation * Vector3.up);
    }
}
