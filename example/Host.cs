/*
 * Drives the scene by hand. Frame advances the engine one fixed 1/30 s step and then calls
 * afterFrame, and Wait repeats Frame. Execute turns a typed line into a command that presses a
 * button, fills an input field, moves a slider, sets an input axis, waits or prints the active UI.
 * Each lookup scans Engine.Objects for objects active in the hierarchy and takes the first match,
 * so of two active controls with the same name the earlier one wins.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: steps frames and turns typed commands into the user's input, as the engine
/// and the device would.
/// </summary>
public static class Host
{
	public const float FrameTime = 1f / 30f;

	/// <summary>
	/// Called after each frame, so the program can pace frames in real time.
	/// </summary>
	public static Action afterFrame;

	public static void Frame()
	{
		Engine.Step(FrameTime);
		if (afterFrame != null)
			afterFrame();
	}

	public static void Wait(float seconds)
	{
		// Steps until the accumulated time reaches seconds, so Wait(0.1f) runs about three frames,
		// and zero or negative seconds run none.
		for (float passed = 0f; passed < seconds; passed += FrameTime)
			Frame();
	}

	static T FindActive<T>(Func<T, bool> matches) where T : Component
	{
		// Returns null when nothing matches; each caller prints a message and returns false.
		return Engine.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<T>()).FirstOrDefault(matches);
	}

	static string Label(Button button)
	{
		Text text = button.GetComponentInChildren<Text>();
		return text != null ? text.text : string.Empty;
	}

	/// <summary>
	/// Presses the active, interactable button whose object name or label is name.
	/// </summary>
	public static bool Click(string name)
	{
		// Either name works, so "click Pickup" and "click Pick up" reach the same button. Disabled
		// or non-interactable buttons, which Show lists as locked, are never pressed.
		Button button = FindActive<Button>(b => b.enabled && b.interactable && (b.name == name || Label(b) == name));
		if (button == null)
		{
			Console.WriteLine("no active button " + name);
			return false;
		}
		button.onClick.Invoke();
		return true;
	}

	public static bool Type(string name, string text)
	{
		InputField field = FindActive<InputField>(f => f.name == name);
		if (field == null)
		{
			Console.WriteLine("no active input field " + name);
			return false;
		}
		field.text = text;
		return true;
	}

	public static bool Slide(string name, float value)
	{
		Slider slider = FindActive<Slider>(s => s.name == name);
		if (slider == null)
		{
			Console.WriteLine("no active slider " + name);
			return false;
		}
		slider.value = value;
		return true;
	}

	public static void Show(TextWriter output)
	{
		foreach (GameObject go in Engine.Objects.Where(go => go.activeInHierarchy))
		{
			Button button = go.GetComponent<Button>();
			if (button != null && button.enabled)
				output.WriteLine("[" + (button.interactable ? "" : "locked ") + "button " + go.name + ": " + Label(button) + "]");
			InputField field = go.GetComponent<InputField>();
			if (field != null)
				output.WriteLine("[input " + go.name + ": " + field.text + "]");
			Slider slider = go.GetComponent<Slider>();
			if (slider != null)
				output.WriteLine("[slider " + go.name + ": " + slider.value.ToString("0.##", CultureInfo.InvariantCulture) + "]");
			Image image = go.GetComponent<Image>();
			// Images and texts whose parent is a button are skipped, because the button's own line
			// already carries its label.
			if (image != null && image.enabled && image.sprite != null && go.transform.parent.GetComponent<Button>() == null)
				output.WriteLine("[image " + go.name + ": " + image.sprite.name + "]");
			Text text = go.GetComponent<Text>();
			if (text != null && text.enabled && text.text != string.Empty && go.transform.parent.GetComponent<Button>() == null)
				output.WriteLine(go.name + ": " + text.text);
		}
	}

	/// <summary>
	/// Carries out one typed line; returns false for quit.
	/// </summary>
	public static bool Execute(string line, TextWriter output)
	{
		// The line splits into at most three parts, so the third keeps its spaces: "type Name
		// hello world" gives Name and "hello world".
		string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		float number;
		switch (words[0])
		{
			case "click":
				if (words.Length > 1)
				{
					// Takes the rest of the line after "click " instead of words[1], so a label
					// with spaces such as "Pick up" still matches.
					Click(line.Trim().Substring(6).Trim());
					return true;
				}
				break;
			case "type":
				if (words.Length > 1)
				{
					Type(words[1], words.Length > 2 ? words[2] : string.Empty);
					return true;
				}
				break;
			case "slide":
				if (words.Length > 2 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				{
					Slide(words[1], number);
					return true;
				}
				break;
			case "stick":
				if (words.Length > 2 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				{
					Input.SetAxis(words[1], number);
					return true;
				}
				break;
			case "wait":
				if (words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				{
					Wait(number);
					return true;
				}
				break;
			case "show":
				Show(output);
				return true;
			case "quit":
				return false;
		}
		// Reached for unknown commands and for known ones with missing or unparsable arguments;
		// the loop keeps going, since only quit returns false.
		output.WriteLine("commands: click NAME, type NAME TEXT, slide NAME VALUE, stick AXIS VALUE, wait SECONDS, show, quit");
		return true;
	}
}
