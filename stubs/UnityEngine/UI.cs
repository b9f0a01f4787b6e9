// Stand-in for the Unity engine's UI (UnityEngine.UI), events (UnityEngine.Events), the drag
// interface (UnityEngine.EventSystems), scene loading (UnityEngine.SceneManagement) and the
// navigation agent (UnityEngine.AI). Nothing is drawn: the host reads texts and presses buttons.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
	}

	/// <summary>
	/// Marks a UI object; its children are the panels.
	/// </summary>
	public class Canvas : Behaviour
	{
	}

	public class CanvasGroup : Component
	{
		public float alphaValue = 1f;
		public bool interactable = true;

		public float alpha { get { return alphaValue; } set { alphaValue = Mathf.Clamp01(value); } }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
	}

	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveAllListeners() { listeners.Clear(); }

		/// <summary>
		/// A listener that throws is logged, and the others still run, as in the engine.
		/// </summary>
		public void Invoke()
		{
			foreach (UnityAction listener in listeners.ToArray())
			{
				try
				{
					listener();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void RemoveAllListeners() { listeners.Clear(); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> listener in listeners.ToArray())
			{
				try
				{
					listener(arg0);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 delta;
	}

	public interface IDragHandler
	{
		void OnDrag(PointerEventData eventData);
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmountValue = 1f;

		public float fillAmount { get { return fillAmountValue; } set { fillAmountValue = Mathf.Clamp01(value); } }
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float>
		{
		}

		public float minValue;
		public float maxValue = 1f;
		float sliderValue;
		public SliderEvent onValueChanged = new SliderEvent();

		/// <summary>
		/// Setting a new value clamps it and tells the listeners, as a drag does.
		/// </summary>
		public float value
		{
			get { return sliderValue; }
			set
			{
				float clamped = Mathf.Clamp(value, minValue, maxValue);
				if (clamped == sliderValue)
					return;
				sliderValue = clamped;
				onValueChanged.Invoke(clamped);
			}
		}
	}

	public class InputField : Selectable
	{
		public string text = string.Empty;
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	/// <summary>
	/// Scenes are builders that the host registers by name. A load happens at the end of the
	/// frame: every object not kept by DontDestroyOnLoad goes, then the builder runs and the new
	/// objects wake.
	/// </summary>
	public static class SceneManager
	{
		static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static List<string> order = new List<string>();
		static string activeScene = string.Empty;
		static string pending;

		public static void Register(string sceneName, Action builder)
		{
			if (!builders.ContainsKey(sceneName))
				order.Add(sceneName);
			builders[sceneName] = builder;
		}

		public static Scene GetActiveScene() { return new Scene { name = activeScene }; }

		public static void LoadScene(string sceneName)
		{
			if (!builders.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			pending = sceneName;
		}

		public static void LoadScene(int sceneBuildIndex) { LoadScene(order[sceneBuildIndex]); }

		internal static void LoadPending()
		{
			if (pending == null)
				return;
			string sceneName = pending;
			pending = null;
			foreach (GameObject go in Engine.sceneObjects.ToArray())
			{
				if (go.transform.parent == null && !go.keptOnLoad)
					Engine.DestroyNow(go);
			}
			activeScene = sceneName;
			Engine.BeginBuild();
			builders[sceneName]();
			Engine.EndBuild();
			if (SceneLoaded != null)
				SceneLoaded(sceneName);
		}

		/// <summary>
		/// Told the name of each scene once its objects are awake.
		/// </summary>
		public static event Action<string> SceneLoaded;
	}
}

namespace UnityEngine.AI
{
	/// <summary>
	/// Walks in a straight line to its destination at its speed; no navigation mesh.
	/// </summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public bool updateRotation = true;
		public Vector3 destination;
		bool hasDestination;
		public Vector3 velocity { get; private set; }
		public float stoppingDistance;

		/// <summary>
		/// A straight path is ready as soon as it is asked for.
		/// </summary>
		public bool pathPending { get { return false; } }

		/// <summary>
		/// The flat distance left to the destination; under 0.01 counts as there.
		/// </summary>
		public float remainingDistance
		{
			get
			{
				Vector3 toTarget = destination - transform.position;
				toTarget.y = 0f;
				return !hasDestination || toTarget.magnitude < 0.01f ? 0f : toTarget.magnitude;
			}
		}

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			hasDestination = true;
			return true;
		}

		void Update()
		{
			velocity = Vector3.zero;
			if (!hasDestination)
				return;
			Vector3 toTarget = destination - transform.position;
			toTarget.y = 0f;
			float step = speed * Time.deltaTime;
			if (toTarget.magnitude < 0.01f || step <= 0f)
				return;
			Vector3 move = toTarget.magnitude <= step ? toTarget : toTarget.normalized * step;
			transform.position += move;
			velocity = move / Time.deltaTime;
			if (updateRotation)
				transform.rotation = Quaternion.LookRotation(toTarget);
		}
	}
}
