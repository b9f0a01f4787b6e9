using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VelocityCalculator : MonoBehaviour {

    public Vector3 currVel;
    private Vector3 prevPos;

    // Use this for initialization
    void Start () {
        StartCoroutine(CalcVelocity());
    }

    /// <summary>
    /// Samples position at frame start and after rendering, divided by that frame's deltaTime; e.g.
    /// 0.1 units in 0.02 s gives 5 units/s.
    /// </summary>
    IEnumerator CalcVelocity()
    {
        while (Application.isPlaying)
        {
            // Position at frame start
            prevPos = this.transform.position ;
            // Wait till it the end of the frame
            yield return new WaitForEndOfFrame();
            // Calculate velocity: Velocity = DeltaPosition / DeltaTime; a paused frame has none
            currVel = Time.deltaTime > 0f ? (this.transform.position - prevPos) / Time.deltaTime : Vector3.zero;
            Debug.Log(currVel);
        }

    }
}
