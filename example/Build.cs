/*
 * Builds the scenes' objects in code. Every helper goes through Object, which names the new
 * object, adds any component types given at creation and parents it, and then the helper adds its
 * one component and sets only the values passed in. UI helpers ask for a RectTransform at creation
 * so their component lands on a rect object. Box and Sphere add tagged colliders. Sprites and
 * clips carry only a name (and a length), and the sprite's name is what Host.Show prints.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Makes the plain objects that the scenes are built of: UI elements with blank art, and world
/// objects with colliders. What the inspector would set is set by the callers.
/// </summary>
public static class Build
{
	public static GameObject Object(string name, Transform parent, params System.Type[] components)
	{
		GameObject go = new GameObject(name, components);
		if (parent != null)
			go.transform.SetParent(parent, false);
		return go;
	}

	public static T Add<T>(string name, Transform parent) where T : Component
	{
		return Object(name, parent).AddComponent<T>();
	}

	public static RectTransform Panel(string name, Transform parent, bool active = true)
	{
		GameObject go = Object(name, parent);
		// Unlike the other UI helpers, this one adds the RectTransform after creation, followed by
		// a CanvasGroup. When active is false the object is deactivated last, so the panel starts
		// hidden.
		RectTransform rect = go.AddComponent<RectTransform>();
		go.AddComponent<CanvasGroup>();
		go.SetActive(active);
		return rect;
	}

	public static Text Text(string name, Transform parent, string text = "")
	{
		Text label = Object(name, parent, typeof(RectTransform)).AddComponent<Text>();
		label.text = text;
		return label;
	}

	public static Image Image(string name, Transform parent)
	{
		return Object(name, parent, typeof(RectTransform)).AddComponent<Image>();
	}

	/// <summary>
	/// A button with a Text child named "Text" as its label; each action is one of its persistent
	/// calls.
	/// </summary>
	public static Button Button(string name, Transform parent, string label, params UnityAction[] actions)
	{
		GameObject go = Object(name, parent, typeof(RectTransform));
		go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		Text("Text", go.transform, label);
		// Listeners run in the order given, so in the HUD's Pause button the UI manager's handler
		// fires before the pause panel is shown.
		foreach (UnityAction action in actions)
			button.onClick.AddListener(action);
		return button;
	}

	public static Slider Slider(string name, Transform parent, float min, float max)
	{
		Slider slider = Object(name, parent, typeof(RectTransform)).AddComponent<Slider>();
		slider.minValue = min;
		slider.maxValue = max;
		return slider;
	}

	public static InputField InputField(string name, Transform parent)
	{
		return Object(name, parent, typeof(RectTransform)).AddComponent<InputField>();
	}

	public static Sprite Sprite(string name)
	{
		return new Sprite { name = name };
	}

	public static AudioClip Clip(string name, float length = 1f)
	{
		return new AudioClip { name = name, length = length };
	}

	public static BoxCollider Box(string name, Transform parent, Vector3 position, Vector3 size, string tag = "Untagged")
	{
		GameObject go = Object(name, parent);
		go.tag = tag;
		go.transform.position = position;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		return box;
	}

	public static SphereCollider Sphere(string name, Transform parent, Vector3 position, float radius, bool isTrigger, string tag = "Untagged")
	{
		GameObject go = Object(name, parent);
		go.tag = tag;
		// This is local rather than world, unlike Box: MapScene.Range passes (0, 1, 0) to put a
		// trigger one unit above its enemy.
		go.transform.localPosition = position;
		SphereCollider sphere = go.AddComponent<SphereCollider>();
		sphere.radius = radius;
		sphere.isTrigger = isTrigger;
		return sphere;
	}
}
