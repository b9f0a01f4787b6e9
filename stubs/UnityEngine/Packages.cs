// Stand-ins for outside packages the scripts use: the standard assets' SmoothFollow camera and
// image effects (on/off flags), CnControls' input manager (reads the Input axes), Unity Ads (no ad
// is ever ready unless a test's own call sets it), Unity Analytics (records the events) and the
// Social API (a local sign-in that keeps achievements and scores in memory).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityStandardAssets.Utility
{
	using UnityEngine;

	/// <summary>
	/// Keeps the camera at distance behind and height above its target, looking at it.
	/// </summary>
	public class SmoothFollow : MonoBehaviour
	{
		public Transform target;
		public float distance = 10f;
		public float height = 5f;

		void LateUpdate()
		{
			if (!target)
				return;
			Vector3 behind = Quaternion.Euler(0f, target.eulerAngles.y, 0f) * Vector3.forward * -distance;
			transform.position = target.position + behind + Vector3.up * height;
			transform.LookAt(target);
		}
	}
}

namespace UnityStandardAssets.ImageEffects
{
	using UnityEngine;

	public class ColorCorrectionCurves : MonoBehaviour
	{
	}

	public class Grayscale : MonoBehaviour
	{
	}
}

namespace CnControls
{
	public static class CnInputManager
	{
		public static float GetAxis(string axisName) { return UnityEngine.Input.GetAxis(axisName); }
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	/// <summary>
	/// No ad service: nothing is ready and every show fails, unless a test sets ready and result.
	/// </summary>
	public static class Advertisement
	{
		public static bool ready;
		public static ShowResult result = ShowResult.Failed;

		public static bool IsReady() { return ready; }

		public static void Show(ShowOptions options)
		{
			if (options != null && options.resultCallback != null)
				options.resultCallback(ready ? result : ShowResult.Failed);
		}
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok
	}

	public static class Analytics
	{
		public static List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
			return AnalyticsResult.Ok;
		}
	}
}

namespace UnityEngine
{
	public class LocalUser
	{
		public bool authenticated;
		public string userName = "Local Player";

		/// <summary>
		/// Signs the local user in at once; there is no service to ask.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback(true);
		}
	}

	/// <summary>
	/// The game service: achievements and leaderboards kept in memory for the signed-in user.
	/// </summary>
	public static class Social
	{
		public static LocalUser localUser = new LocalUser();
		public static Dictionary<string, double> achievements = new Dictionary<string, double>();
		public static Dictionary<string, List<long>> leaderboards = new Dictionary<string, List<long>>();

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			achievements[achievementID] = progress;
			callback(localUser.authenticated);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!leaderboards.ContainsKey(board))
				leaderboards[board] = new List<long>();
			leaderboards[board].Add(score);
			callback(localUser.authenticated);
		}

		/// <summary>
		/// Prints the board, lowest score first, as the service's own screen would list it.
		/// </summary>
		public static void ShowLeaderboardUI(string leaderboardID)
		{
			List<long> scores;
			Debug.Log("Leaderboard " + leaderboardID + ":");
			if (leaderboards.TryGetValue(leaderboardID, out scores))
			{
				int rank = 1;
				foreach (long score in scores.OrderBy(s => s))
					Debug.Log("  " + rank++ + ". " + localUser.userName + " " + score);
			}
		}
	}
}
