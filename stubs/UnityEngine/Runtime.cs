// Stand-in for the Unity engine's runtime services and plain components: Time, Input, Debug,
// Application, PlayerPrefs (kept in a file), audio, animation, rendering values and the camera.
// Nothing is drawn or played: the components keep their values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Simulated time: each frame the host steps adds its real seconds times timeScale.
	/// </summary>
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance(float realSeconds)
		{
			unscaledDeltaTime = realSeconds;
			unscaledTime += realSeconds;
			deltaTime = realSeconds * timeScale;
			time += deltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	/// <summary>
	/// The device's input: the host sets the axes and the mouse.
	/// </summary>
	public static class Input
	{
		static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition;
		public static Vector3 acceleration;

		public static float GetAxis(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		/// <summary>
		/// Holds the axis at this value until it is set again.
		/// </summary>
		public static void SetAxis(string axisName, float value) { axes[axisName] = Mathf.Clamp(value, -1f, 1f); }

		public static void ResetAxes() { axes.Clear(); }
	}

	public static class Debug
	{
		/// <summary>
		/// Where the printed lines go; the host may point it elsewhere.
		/// </summary>
		public static TextWriter output = Console.Out;

		public static void Log(object message) { output.WriteLine(message); }
		public static void LogError(object message) { output.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { output.WriteLine("Exception: " + exception); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Gizmos
	{
		public static void DrawIcon(Vector3 center, string name) { }
	}

	public static class Application
	{
		public static string version = "1.0";
		public static bool isPlaying = true;
	}

	/// <summary>
	/// Keeps the preferences in a text file, one key a line; path is the setting.
	/// </summary>
	public static class PlayerPrefs
	{
		public static string path = "playerprefs.txt";
		static Dictionary<string, string> values;
		static string loadedPath;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedPath != path)
				{
					values = new Dictionary<string, string>();
					loadedPath = path;
					if (File.Exists(path))
					{
						foreach (string line in File.ReadAllLines(path))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0)
								values[line.Substring(0, tab)] = Uri.UnescapeDataString(line.Substring(tab + 1));
						}
					}
				}
				return values;
			}
		}

		static void Write()
		{
			File.WriteAllLines(path, Values.Select(pair => pair.Key + "\t" + Uri.EscapeDataString(pair.Value)));
		}

		public static string GetString(string key) { return GetString(key, string.Empty); }

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
			Write();
		}

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			string value;
			int number;
			return Values.TryGetValue(key, out value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : defaultValue;
		}

		public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	/// <summary>
	/// Plays nothing; a clip counts as playing for its length from Play.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		public float volume = 1f;
		public bool loop;
		bool playing;
		float startTime;

		public float time
		{
			get { return isPlaying ? Time.time - startTime : 0f; }
			set { startTime = Time.time - value; }
		}

		public bool isPlaying { get { return playing && clip != null && (loop || Time.time - startTime < clip.length); } }

		public void Play()
		{
			playing = true;
			startTime = Time.time;
		}

		public void Stop() { playing = false; }
	}

	public class RuntimeAnimatorController : Object
	{
	}

	/// <summary>
	/// Keeps the parameters it is given; no animation runs.
	/// </summary>
	public class Animator : Behaviour
	{
		public bool applyRootMotion;
		public RuntimeAnimatorController runtimeAnimatorController;
		public Dictionary<string, float> floats = new Dictionary<string, float>();
		public List<string> triggers = new List<string>();

		public void SetFloat(string name, float value) { floats[name] = value; }
		public void SetTrigger(string name) { triggers.Add(name); }
		public void SetBool(string name, bool value) { floats[name] = value ? 1f : 0f; }
	}

	public class Animation : Behaviour
	{
		public bool Play() { return true; }
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		/// <summary>
		/// Linear between the keys; no keys give the time itself.
		/// </summary>
		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0)
				return time;
			if (time <= keys[0].time)
				return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				if (time <= keys[i].time)
				{
					float t = (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, t);
				}
			}
			return keys[keys.Length - 1].value;
		}
	}

	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Texture : Object
	{
	}

	public class Sprite : Object
	{
	}

	public class Shader : Object
	{
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = new Vector2(1, 1);
		public int renderQueue = -1;
		public Dictionary<string, object> properties = new Dictionary<string, object> { { "_Color", null } };

		public Material() { }

		/// <summary>
		/// A copy with the source's values.
		/// </summary>
		public Material(Material source)
		{
			color = source.color;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
			renderQueue = source.renderQueue;
			properties = new Dictionary<string, object>(source.properties);
		}

		public bool HasProperty(string name) { return properties.ContainsKey(name); }
		public void SetInt(string name, int value) { properties[name] = value; }
		public void SetTextureOffset(string name, Vector2 value) { properties[name + "_ST_Offset"] = value; }
		public void SetTextureScale(string name, Vector2 value) { properties[name + "_ST_Scale"] = value; }
		public void EnableKeyword(string keyword) { properties[keyword] = true; }
		public void DisableKeyword(string keyword) { properties.Remove(keyword); }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class MeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public float startWidth, endWidth;

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}

		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class Projector : Behaviour
	{
		public Material material = new Material();
	}

	/// <summary>
	/// A camera renders nothing; Camera.main is the first active one tagged MainCamera.
	/// </summary>
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera camera = go.GetComponent<Camera>();
					if (camera != null && camera.enabled)
						return camera;
				}
				return null;
			}
		}

		/// <summary>
		/// Straight along the camera's forward from a point offset by the screen position in units
		/// of one pixel per hundredth of a unit from the screen's centre.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 offset = transform.right * (position.x / 100f) + transform.up * (position.y / 100f);
			return new Ray(transform.position + offset, transform.forward);
		}
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public enum QueryTriggerInteraction
	{
		UseGlobal,
		Ignore,
		Collide
	}
}

namespace UnityEngine.Rendering
{
	public enum BlendMode
	{
		Zero = 0,
		One = 1,
		OneMinusSrcAlpha = 10
	}
}
