/*
 * Static wrappers around PlayerPrefs that store the player's name, look, weapons, XP, stats and
 * first-time flags under the key constants below. Reads fall back to a default when a key is
 * missing: an empty string, 0, false, or "Grenade" for the throwable weapon. None of these methods
 * calls PlayerPrefs.Save, so writes are kept in memory until Unity writes the preferences, such as
 * on quit.
 */
using UnityEngine;

public class Saver : MonoBehaviour {

	//name of the prefs
	public const string KeyName = "name";
	/// <summary>
	/// Stored values are found only by these exact strings, so changing one leaves data saved under
	/// the old key unread.
	/// </summary>
	public const string KeySkinTone = "skinTone";
	public const string KeyCharacterRecipe = "characterRecipe";
	public const string KeyCharacterCreatorVersion = "charVersion";
	public const string KeyPrimaryWeapon = "primaryWeapon";
	public const string KeySecondaryWeapon = "secondaryWeapon";
	public const string KeyThrowableWeapon = "throwableWeapon";
	public const string KeyXP = "xp";
	public const string KeyAIKilled = "AIsKilled";
	public const string KeyPlayersKilled = "PlayersKilled";
	public const string KeyFriendliesKilled = "FriendliesKilled";
	public const string KeyDeaths = "Deaths";
	public const string KeyKillStreak = "KillStreak";
	public const string KeyDeathStreak = "DeathStreak";
	public const string KeyKillsWithPistol = "KillsPistol";
	public const string KeyKillsWithMelee = "KillsMelee";
	public const string KeyKillsWithShotgun = "KillsShotgun";
	public const string KeyKillsWithGrenade = "KillsFrag";
	public const string KeyCloseKills = "CloseKills";
	public const string KeyFarKills = "FarKills";
	public const string KeySinglePlayerWins = "SinglePlayerWins";
	public const string KeyEasyWins = "EasyWins";
	public const string KeyMediumWins = "MediumWins";
	public const string KeyHardWins = "HardWins";
	public const string KeyKnowsLocalMultiplayer = "klm";
	public const string KeyKnowsBeta = "kkb";
	public const string KeyKnowsControls = "kkc";

    /// <summary>
    /// A name that was never saved reads back as string.Empty, giving false; any non-empty text
    /// gives true.
    /// </summary>
    public static bool isNameSaved()
    {
        if(PlayerPrefs.GetString (KeyName) != string.Empty)
        {
            return true;
        }
        return false;
    }

	/// <summary>
	/// Takes any key, such as KeyDeaths: saveScore(KeyDeaths, 4) then getScore(KeyDeaths) returns
	/// 4, and an unsaved stat reads 0.
	/// </summary>
	public static void saveScore(string key, int score) {
		PlayerPrefs.SetInt(key, score);
	}
	
	public static int getScore(string key) {
		return PlayerPrefs.GetInt(key, 0);
	}

	public static void savePrimaryWeapon(string name) {
		PlayerPrefs.SetString(KeyPrimaryWeapon, name);
	}

	public static void saveSecondaryWeapon(string name) {
		PlayerPrefs.SetString(KeySecondaryWeapon, name);
	}

	public static void saveThrowableWeapon(string name) {
		PlayerPrefs.SetString(KeyThrowableWeapon, name);
	}

	public static void saveName(string name) {
		PlayerPrefs.SetString(KeyName, name);
	}

	/// <summary>
	/// The string is stored exactly as given, with no format check.
	/// </summary>
	public static void saveSkinTone(string hex) {
		PlayerPrefs.SetString(KeySkinTone, hex);
		
	}

	public static string getSkinTone() {
		return PlayerPrefs.GetString(KeySkinTone, string.Empty);
	}

	/// <summary>
	/// The recipe is stored and returned as one string, exactly as passed.
	/// </summary>
	public static void saveCharacterRecipe (string recipe) {
		PlayerPrefs.SetString (KeyCharacterRecipe, recipe);
	}

	public static string getCharacterRecipe() {
		return PlayerPrefs.GetString(KeyCharacterRecipe, string.Empty);
	}

	public static string getName() {
		return PlayerPrefs.GetString(KeyName, string.Empty);
	}

	public static string getPrimaryWeapon() {
		return PlayerPrefs.GetString(KeyPrimaryWeapon, string.Empty);
	}

	public static string getSecondaryWeapon() {
		return PlayerPrefs.GetString(KeySecondaryWeapon, string.Empty);
	}

	/// <summary>
	/// Unlike the other weapon getters, a missing throwable slot reads as "Grenade", not empty.
	/// </summary>
	public static string getThrowableWeapon() {
		return PlayerPrefs.GetString(KeyThrowableWeapon, "Grenade");
	}

	public static void saveCharacterCreatorVersion(int version) {
		PlayerPrefs.SetInt(KeyCharacterCreatorVersion, version);
	}

	/// <summary>
	/// Reads 0 when no version was ever saved.
	/// </summary>
	public static int getCharacterCreatorVersion() {
		return PlayerPrefs.GetInt(KeyCharacterCreatorVersion, 0);
	}

	public static void saveXP(int xp) {
		PlayerPrefs.SetInt(KeyXP, xp);
	}

	public static int getXP() {
		// An XP value that was never saved reads as 0.
		return PlayerPrefs.GetInt(KeyXP, 0);
	}

	//keep track of what's new or changed in the beta so users don't get confused
	public static void setKnowsItsABeta() {
		PlayerPrefs.SetInt(KeyKnowsBeta, 1);
	}

	public static void setKnowsControls() {
		PlayerPrefs.SetInt(KeyKnowsControls, 1);
	}

	/// <summary>
	/// The flags are written as 1 and read back as true only for exactly 1, so a missing key or any
	/// other stored number means false.
	/// </summary>
	public static bool knowsItsABeta() {
		return PlayerPrefs.GetInt(KeyKnowsBeta, 0) == 1;
	}

	public static void setKnowsLocalMultiplayer() {
		PlayerPrefs.SetInt(KeyKnowsLocalMultiplayer, 1);
	}

	public static bool knowsControls() {
		return PlayerPrefs.GetInt(KeyKnowsControls, 0) == 1;
	}

	public static bool knowsLocalMultiplayer() {
		return PlayerPrefs.GetInt(KeyKnowsLocalMultiplayer, 0) == 1;
	}

}
