/*
 * Exposes sprites and a slider through a static instance set in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelector : MonoBehaviour {

	public Sprite[] pics;
	public static CharacterSelector instance;
	public Slider slider;

	void Start () {
		instance = this;
	}
}
