/*
 * Shared static helpers: one maps a map and difficulty pair to a leaderboard ID string, the other
 * restarts an AudioSource with a new clip.
 */
using UnityEngine;

public class GameUtils : MonoBehaviour {

	public enum DifficultyType { EASY = 0, MEDIUM = 1, HARD = 2 };
	public enum Map { CARNAGE = 0, THEATER = 1, VILLA = 2}; //do not change this order, it is import!
	/// <summary>
	/// Returns string.Empty for any value outside the declared enum members, such as a Map cast
	/// from 3.
	/// </summary>
	public static string GetLeaderboardName(Map map, DifficultyType difficulty) {
		switch(map) {
			case Map.CARNAGE: 
				switch (difficulty) {
				case DifficultyType.EASY:
					return "LEADERBOARD_ID_CARNAGE_EASY";
				case DifficultyType.MEDIUM:
					return "LEADERBOARD_ID_CARNAGE_MEDIUM";
				case DifficultyType.HARD:
					return "LEADERBOARD_ID_CARNAGE_HARD";
				default:
					break;
				}
				break;
			case Map.THEATER:
				switch (difficulty) {
				case DifficultyType.EASY:
					return "LEADERBOARD_ID_THEATER_EASY";
				case DifficultyType.MEDIUM:
					return "LEADERBOARD_ID_THEATER_MEDIUM";
				case DifficultyType.HARD:
					return "LEADERBOARD_ID_THEATER_HARD";
				default:
					break;
				}
				break;
			case Map.VILLA:
				switch (difficulty) {
				case DifficultyType.EASY:
					return "LEADERBOARD_ID_VILLA_EASY";
					
				case DifficultyType.MEDIUM:
					return "LEADERBOARD_ID_VILLA_MEDIUM";
					
				case DifficultyType.HARD:
					return "LEADERBOARD_ID_VILLA_HARD";
				}
				break;
			default: 
				break;
		}

		return string.Empty;
	}

	/// <summary>
	/// Stopping and rewinding first means a source that is already playing restarts from the start
	/// of the new clip, and loop is cleared so the clip plays once.
	/// </summary>
	public static void playSound(AudioClip clip, AudioSource audioSource) {
		audioSource.Stop();
		audioSource.clip = clip;
		audioSource.time = 0;
		audioSource.loop = false;
		audioSource.Play();
	}
}
