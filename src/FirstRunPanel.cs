/*
 * Stores the entered name and the local-multiplayer flag through Saver.
 */
using UnityEngine;
using UnityEngine.UI;

public class FirstRunPanel : MonoBehaviour {

	public InputField nameInputField;

	public void done() {
		string name = nameInputField.text;
		Saver.saveName(name);
	}

	public void knowsLocalMultiplayer() {
		Saver.setKnowsLocalMultiplayer();
	}

}
