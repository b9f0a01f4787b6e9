/*
 * Draws an animated laser with a LineRenderer from this object to the point hit by the
 * PerFrameRaycast, with scrolling textures and a pulsing width, and places a pointer at the hit
 * point. hideLazer and showLazer switch the beam and pointer, and for enemies the raycast as well,
 * off and on. A coroutine slowly and randomly varies the scroll speed factor and the minimum
 * width.
 */
using UnityEngine;
using System.Collections;

public class LaserScope : MonoBehaviour {
	public GameObject pointer;
	public PerFrameRaycast raycast;

	public float scrollSpeed = 0.5f;
	public float pulseSpeed = 1.5f;
	public float noiseSize = 1;
	public float maxWidth = 0.5f;
	public float minWidth = 0.2f;

	private LineRenderer lRenderer;
	private float aniTime;
	private Renderer r;
	private float aniDir = 1;
	private bool calculate = true;
		
	public void hideLazer(bool isEnemy){
		this.gameObject.GetComponent<LineRenderer> ().enabled = false;
		pointer.SetActive (false);
		if (isEnemy) {
			raycast.enabled = false;
		}
		// The coroutine is stopped by name, which works because it was started by name.
		StopCoroutine ("ChooseNewAnimationTargetCoroutine");
		this.enabled = false;
	}

	public void showLazer(bool isEnemy){
		this.enabled = true;
		this.gameObject.GetComponent<LineRenderer> ().enabled = true;
		pointer.SetActive (true);
		if (isEnemy) {
			raycast.enabled = true;
		}
		StopCoroutine ("ChooseNewAnimationTargetCoroutine");
		StartCoroutine ("ChooseNewAnimationTargetCoroutine");
	}

	void Start(){
		lRenderer = this.gameObject.GetComponent<LineRenderer> ();
		aniTime = 0f;
		r = this.GetComponent<Renderer> ();

		StartCoroutine ("ChooseNewAnimationTargetCoroutine");	
	}

	private IEnumerator ChooseNewAnimationTargetCoroutine(){
		while (true) {
			// Keeps 90% of the old value and mixes in 10% of a random value in [0.5, 1.5], so
			// starting from 1 the value drifts but stays in that range.
			aniDir = aniDir * 0.9f + Random.Range(0.5f,1.5f)*0.1f;
			yield return null;
			// In the same way, the default of 0.2 drifts within [0.1, 1.0].
			minWidth = minWidth * 0.8f + Random.Range(0.1f,1.0f)*0.2f;
			// This works out to Random.value * 2, so the wait is between 0 and 2 seconds.
			yield return new WaitForSeconds (1f+Random.value*2f-1f);
		}

	}

	void Update(){
		if (!calculate)
			return;
		r.material.mainTextureOffset = new Vector2 (r.material.mainTextureOffset.x + Time.deltaTime * aniDir *scrollSpeed, r.material.mainTextureOffset.y);
		r.material.SetTextureOffset ("_NoiseTex", (new Vector2 (-Time.time*aniDir * scrollSpeed, 0)));
		float pulse = Mathf.PingPong (Time.time * pulseSpeed, 1);
		// For example, a ping-pong value of 0.1 with minWidth 0.2 and maxWidth 0.5 gives a width
		// of 0.1.
		pulse = Mathf.Max (minWidth, pulse) * maxWidth;
		lRenderer.SetWidth (pulse, pulse);

		lRenderer.SetPosition (0, transform.position);

		RaycastHit hitInfo = raycast.GetHitInfo ();

		Debug.DrawLine (transform.position, hitInfo.point, Color.cyan);
		// When the ray hits nothing, the end point and the pointer keep their last positions.
		if (hitInfo.transform) {
			lRenderer.SetPosition (1, hitInfo.point);
			// The texture tiling grows with the distance, at 0.1 per unit; for example, 20 units
			// gives 2.
			r.material.mainTextureScale = new Vector2 (0.1f * hitInfo.distance, r.material.mainTextureScale.y);
			r.material.SetTextureScale ("_NoiseTex", (new Vector2 (0.1f*hitInfo.distance * noiseSize, noiseSize)));
			if (pointer) {
				pointer.GetComponent<Renderer> ().enabled = true;
				// Moves the pointer 1% of the way back toward the emitter so that it sits just in
				// front of the surface.
				pointer.transform.position = hitInfo.point + (transform.position - hitInfo.point) * 0.01f;
				pointer.transform.rotation = Quaternion.LookRotation (hitInfo.normal, transform.up);
				Vector3 tempAngle = pointer.transform.eulerAngles;
				// Sets the pitch to 90 and keeps the yaw and roll.
				tempAngle.Set (90, pointer.transform.eulerAngles.y, pointer.transform.eulerAngles.z);
				pointer.transform.eulerAngles = tempAngle;
			}
		}

	}


}
