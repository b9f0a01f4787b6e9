using UnityEngine;

/// <summary>
/// Holds the left hand's inverse kinematics target: while ikActive, the hand rests on leftHandObj.
/// </summary>
public class IKControl : MonoBehaviour {

	public bool ikActive = false;
	public Transform leftHandObj = null;
}
