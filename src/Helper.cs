using UnityEngine;

public class Helper {

	/// <summary>
	/// Searches the whole hierarchy below parent, depth first, for an object with this name.
	/// Returns null when there is none.
	/// </summary>
	public static GameObject FindInChildren(GameObject parent, string name) {
		foreach (Transform child in parent.transform) {
			if (child.name == name) {
				return child.gameObject;
			}
			GameObject found = FindInChildren(child.gameObject, name);
			if (found != null) {
				return found;
			}
		}
		return null;
	}
}
