using UnityEngine;

/// <summary>
/// Reports achievements and leaderboard scores to the signed-in game service; nothing is sent while
/// nobody is signed in.
/// </summary>
public class SaverGooglePlay : MonoBehaviour {

	public static void UnlockAchievement(string achievementID) {
		if (!Social.localUser.authenticated) {
			return;
		}
		Social.ReportProgress(achievementID, 100.0, (bool success) => {
			print("achievement " + achievementID + (success ? " unlocked" : " failed"));
		});
	}

	public static void SaveLeaderboardTimeScore(long milliseconds, string leaderboardID) {
		if (!Social.localUser.authenticated) {
			return;
		}
		Social.ReportScore(milliseconds, leaderboardID, (bool success) => {
			print("score " + milliseconds + " for " + leaderboardID + (success ? " saved" : " failed"));
		});
	}
}
