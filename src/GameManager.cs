/*
 * Holds match state in static fields that other scripts read. This covers registered players keyed
 * by "Player " plus a network id, per-player kill, death and XP counts, difficulty settings and a
 * stopwatch for single-player level time. StartGame reads mode, map and difficulty from the lobby
 * singleton when it exists. In multiplayer it then destroys the scene's enemies; in single player
 * it places the local player at the "sp" spawn point and initializes every enemy. Kills and deaths
 * go through SPPlayerKilledEnemy and SPPlayerDied in single player and through PlayerKilled in
 * multiplayer, which update the dictionaries, Saver scores and achievements. SPPlayAgain resets
 * the round, and a shared list records which cover points enemies have claimed.
 */
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Collections;
using Prototype.NetworkLobby;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityStandardAssets.ImageEffects;

[RequireComponent(typeof(AudioSource))]
public class GameManager : MonoBehaviour
{
	/// <summary>
	/// StartGame fills this with every object tagged "Enemy". In multiplayer each of them is
	/// destroyed right after.
	/// </summary>
	public GameObject[] enemies;
	public static GameManager Instance;

	public enum killType
	{
		NONE,
		NORMALKILL,
		CLOSEKILL,
		FARKILL,
		MELEEKILL,
		EXPLOSIONKILL
	};

	/// <summary>
	/// This is a list, not a set, and UsingACoverPoint adds without checking. A point claimed twice
	/// stays in use until NotUsingCoverPoint has been called twice, since Remove deletes one
	/// occurrence.
	/// </summary>
	private List<Transform> coversInUse = new List<Transform>();
	public bool IsCoverPointUnused(Transform coverpoint)
	{
		return !coversInUse.Contains (coverpoint);
	}

	public void UsingACoverPoint(Transform coverpoint)
	{
		coversInUse.Add (coverpoint);
	}

	public void NotUsingCoverPoint(Transform coverpoint)
	{
		coversInUse.Remove (coverpoint);
	}

	/// <summary>
	/// Player ids are this prefix plus the network id, so net id "3" becomes "Player 3". The same
	/// string is used as the GameObject name and as the key in every dictionary below.
	/// </summary>
	private const string PLAYER_ID_PREFIX = "Player ";
	public static Player localPlayer;

	//false if singlePlayerMode is true
	public static bool multiplayer = false;

	//player stuff
	public static int singlePlayerEnemies = 0;
    public static int enemiesLeft = 0;
	public Transform singlePlayerStartingPoint;
	/// <summary>
	/// These are the XP awards per kill type, returned by getXPByKillType.
	/// </summary>
	public static int XPNormalKill = 20;
	public static int XPCloseKill = 30;
	public static int XPFarKill = 30;
	public static int XPMeleeKill = 40;
	public static int XPExplosionKill = 10;
    public static float DistanceCloseKill = 2.4f;
    public static float DistanceFarKill = 12.8f;
    public static bool started = false;
	public static bool everyoneReady = false;
	public static string localPlayerName = string.Empty;
	/// <summary>
	/// Enemies are added only to players. Non-enemy players also get zeroed entries in kills,
	/// deaths, xps and goname.
	/// </summary>
	public static Dictionary<string, Player> players = new Dictionary<string, Player>();
	public static Dictionary<string, int> kills = new Dictionary<string, int>();
	public static Dictionary<string, int> deaths = new Dictionary<string, int>();
	public static Dictionary<string, int> xps = new Dictionary<string, int>();
	/// <summary>
	/// Maps a player id to its display name. It starts as the id itself, and UpdateUsername
	/// replaces it.
	/// </summary>
	public static Dictionary<string, string> goname = new Dictionary<string, string>();

	public static GameUtils.DifficultyType difficulty = GameUtils.DifficultyType.MEDIUM;
	public static GameUtils.Map maptype = GameUtils.Map.CARNAGE;
	/// <summary>
	/// StartGame resets this to 5, which stays in effect when there is no lobby. Otherwise
	/// GetDifficultyFactor gives 3, 6 or 10.
	/// </summary>
	public static int difficultyFactor = 5;
	//the actual damage based on the damagetypefactor for the enemy bullet, determined by the difficulty
	public static float bulletDamageMultiplier = 1.0f;
	public static string leaderboardName = string.Empty;

	//audio
	public static AudioSource audioSource;

	public static bool firstShockDone = false;

	public static int localPlayerKillStreak = 0;
	public static int localPlayerDeathStreak = 0;

	/// <summary>
	/// Created only in StartGame. SPPlayerKilledEnemy and SPPlayAgain use it, so StartGame has to
	/// run before them.
	/// </summary>
	private static Stopwatch timer;

	public static bool environmentImpactParticles = false;

	public static List<string> readyPlayers = new List<string>();

	/// <summary>
	/// Scales enemy bullet damage by difficulty. Any value other than EASY or HARD gets the MEDIUM
	/// 0.7.
	/// </summary>
	private float GetBulletDamageFactor(GameUtils.DifficultyType difficultyType)
	{
		switch (difficultyType)
		{
			case GameUtils.DifficultyType.EASY:
				return 0.4f;
			case GameUtils.DifficultyType.MEDIUM:
				return 0.7f;
			case GameUtils.DifficultyType.HARD:
				return 0.9f;
			default:
				return 0.7f;
				
		}
	}

	/// <summary>
	/// Any difficulty outside the three listed cases falls back to the MEDIUM value 6.
	/// </summary>
	private int GetDifficultyFactor(GameUtils.DifficultyType difficultyType)
	{
		switch (difficultyType)
		{
			case GameUtils.DifficultyType.EASY:
				return 3;
			case GameUtils.DifficultyType.MEDIUM:
				return 6;
			case GameUtils.DifficultyType.HARD:
				return 10;
			default:
				return 6;
		}
	}

    /// <summary>
    /// The static fields survive scene loads, so each new GameManager clears them here. Anything
    /// registered before this Awake runs is wiped.
    /// </summary>
    void Awake()
    {
        started = false;
        everyoneReady = false;
		readyPlayers.Clear();
        players.Clear();
        kills.Clear();
        deaths.Clear();
        xps.Clear();
        goname.Clear();
    }

    /// <summary>
    /// Called once per enemy killed in single player. It moves the streak, the remaining-enemy
    /// counter, the kill and XP tallies and the persistent stats, and ends the level when enough
    /// kills are reached.
    /// </summary>
    public static void SPPlayerKilledEnemy(killType killType)
	{
		print("GameManager: player Killed an enemy");
		localPlayerKillStreak++;
        enemiesLeft--;

        UIManager.Instance.SetNumberOfEnemies(enemiesLeft);

        Saver.saveScore("AIsKilled", Saver.getScore("AIsKilled") + 1);
		SaverGooglePlay.UnlockAchievement("YOUR_AI_SLAYER_ACHIEVEMENT_ID");

        int thiskills;
        // The first kill creates the entry, and later kills add to it.
        if (kills.TryGetValue(localPlayerName, out thiskills))
            kills[localPlayerName] = thiskills + 1;
        else
            kills[localPlayerName] = 1;

        // A NONE kill still counts toward the total and the win check. It adds no XP and no
        // per-type stats.
        if (killType != killType.NONE)
        {
            SaveKillTypeSpecialization(killType);
			print(killType.ToString());
            int xps2;
            if (xps.TryGetValue(localPlayerName, out xps2))
                xps[localPlayerName] = xps2 + getXPByKillType(killType);
            else
                xps[localPlayerName] = getXPByKillType(killType);
            // The UI gets both the new total and this kill's gain.
            UIManager.Instance.setXP(xps[localPlayerName], getXPByKillType(killType), killType);

			Saver.saveScore("xp", Saver.getScore("xp") + getXPByKillType(killType));
        }
        
        // The round is won when the local kill count reaches the enemy count taken at StartGame.
        // With 8 enemies, the 8th kill triggers it, and SPPlayAgain sets kills back to 0 for the
        // next round.
        if (kills[localPlayerName] >= singlePlayerEnemies)
        {
			//we survived :/
			timer.Stop();
			print(maptype.ToString() + " Level time : " + timer.Elapsed + " in " + difficulty.ToString());
			Saver.saveScore("SinglePlayerWins", Saver.getScore("SinglePlayerWins") + 1);
			switch (difficulty)
			{
				case GameUtils.DifficultyType.EASY:
					Saver.saveScore("EasyWins", Saver.getScore("EasyWins") + 1);
					break;
				case GameUtils.DifficultyType.MEDIUM:
					Saver.saveScore("MediumWins", Saver.getScore("MediumWins") + 1);
					break;
				case GameUtils.DifficultyType.HARD:
					Saver.saveScore("HardWins", Saver.getScore("HardWins") + 1);
					break;
				default:
					break;
			}

			SaverGooglePlay.UnlockAchievement("YOUR_FRAG_SLAYER_ACHIEVEMENT_ID");
			// The elapsed milliseconds go to the leaderboard named for the current map and
			// difficulty.
			SaverGooglePlay.SaveLeaderboardTimeScore(timer.ElapsedMilliseconds, GameUtils.GetLeaderboardName(maptype,difficulty));
			SaveKillStreakSinglePlayer (localPlayerKillStreak);

			// This chooses the time format. 1:05:30 shows "You Won in 1 Hs 5 Ms 30 sec", while 4
			// minutes 7 seconds shows "You Won in 4 : 7" with the seconds not padded.
			if (timer.Elapsed.Hours> 0)
			{
				UIManager.Instance.showSinglePlayerDeathPanel(true, kills, xps, "You Won in " + timer.Elapsed.Hours + " Hs " + timer.Elapsed.Minutes + " Ms " + timer.Elapsed.Seconds + " sec");
			}
			else
			{
				UIManager.Instance.showSinglePlayerDeathPanel(true, kills, xps, "You Won in "+ timer.Elapsed.Minutes + " : " + timer.Elapsed.Seconds);
			}
			  

			Analytics.CustomEvent("wonSinglePlayer", new Dictionary<string, object>
			{
				{"playerName", GetUsername (localPlayerName) },
				{"sceneName", SceneManager.GetActiveScene().name},
				{"difficulty",difficulty.ToString() }
			});
		}
	}


    public void ShowLeaderboardOfCurrentMap()
    {
        LobbyManager.s_Singleton.ShowLeaderboards(GameUtils.GetLeaderboardName(maptype, difficulty));
    }
    
    /// <summary>
    /// Records persistent per-kill-type counts. Normal, close and far kills also record a per-gun
    /// count, but only while a gun is equipped.
    /// </summary>
    public static void SaveKillTypeSpecialization(killType killType)
    {
		switch (killType)
		{
			case killType.NONE:
				break;
			case killType.NORMALKILL:
				if(localPlayer.gunController.equippedGun != null)
					SaveKillGunTypeSpecialization(localPlayer.gunController.equippedGun.gunType);
				break;
			case killType.CLOSEKILL:
				Saver.saveScore("CloseKills", Saver.getScore("CloseKills") + 1);
				if(localPlayer.gunController.equippedGun != null)
					SaveKillGunTypeSpecialization(localPlayer.gunController.equippedGun.gunType);
				break;
			case killType.FARKILL:
				Saver.saveScore("FarKills", Saver.getScore("FarKills") + 1);
				if(localPlayer.gunController.equippedGun != null)
					SaveKillGunTypeSpecialization(localPlayer.gunController.equippedGun.gunType);
				break;
			case killType.MELEEKILL:
				Saver.saveScore("KillsMelee",Saver.getScore("KillsMelee") + 1);
				// The achievement unlocks at the 20th melee kill, and the unlock call repeats on
				// every melee kill after that.
				if( Saver.getScore("KillsMelee") > 19)
				{
					SaverGooglePlay.UnlockAchievement("YOUR_MELEE_GOD_ACHIEVEMENT_ID");
				}
				break;
			case killType.EXPLOSIONKILL:
				Saver.saveScore("KillsFrag",Saver.getScore("KillsFrag") + 1);
				break;
			default:
				break;
		}
    }

	/// <summary>
	/// Records per-gun kill counts; RIFLE kills change nothing.
	/// </summary>
	public static void SaveKillGunTypeSpecialization(GunTypes gunType)
	{
		switch (gunType)
		{
			case GunTypes.PISTOL:
				Saver.saveScore("KillsPistol", Saver.getScore("KillsPistol") + 1);
			
				if(Saver.getScore("KillsPistol") > 19)
				{
					SaverGooglePlay.UnlockAchievement("YOUR_PISTOL_GOD_ACHIEVEMENT_ID");
				}

				break;
			case GunTypes.RIFLE:

				break;
			case GunTypes.SHOTGUN:
				Saver.saveScore("KillsShotgun", Saver.getScore("KillsShotgun") + 1);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Only a streak longer than the stored best is saved.
	/// </summary>
	public static void SaveKillStreakSinglePlayer(int killStreak)
	{
		if (Saver.getScore("KillStreak") < killStreak)
			Saver.saveScore("KillStreak", killStreak);
	}
    
    /// <summary>
    /// Uses GetPlayer, so an unregistered id throws KeyNotFoundException from the dictionary
    /// indexer.
    /// </summary>
    public static string GetUsername(string goname)
    {
            return GetPlayer(goname).username;
    }

	/// <summary>
	/// Plays the shock effect only once until firstShockDone is cleared again, which StartGame and
	/// SPPlayAgain do.
	/// </summary>
	public void EnemyShocked()
	{
		if (firstShockDone)
			return;

		firstShockDone = true;
		StartCoroutine(FirstShockEffect());
	}

	/// <summary>
	/// While time runs at 0.3x, the WaitForSeconds wait uses scaled time. The 1 s of slow motion
	/// therefore lasts about 3.3 real seconds before normal speed and the camera filter are
	/// restored.
	/// </summary>
	IEnumerator FirstShockEffect()
	{
		audioSource.Play();
		Camera.main.GetComponent<ColorCorrectionCurves>().enabled = true;
		Time.timeScale = 0.3f;

		yield return new WaitForSeconds(1f);

		Time.timeScale = 1.0f;
		Camera.main.GetComponent<ColorCorrectionCurves>().enabled = false;

		yield return null;
	}

    /// <summary>
    /// Restarts a single-player round in place without reloading the scene. Deaths are not reset,
    /// so they keep adding up across rounds.
    /// </summary>
    public void SPPlayAgain(bool shotgunAdvantage)
    {
		Analytics.CustomEvent("singlePlayerPlayedAgain", new Dictionary<string, object>
		{
			{"playerName", GetUsername (localPlayerName) },
			{"sceneName", SceneManager.GetActiveScene().name},
			{"difficulty",difficulty.ToString() }
		});

		timer.Reset();
		timer.Start();

        enemiesLeft = singlePlayerEnemies;

		UIManager.Instance.SetNumberOfEnemies(enemiesLeft);

        firstShockDone = false;

		// Kills and XP are overwritten with 0 directly, so these entries must already exist from
		// RegisterPlayer.
		kills[localPlayerName] = 0;
		localPlayerKillStreak = 0;
		localPlayerDeathStreak = 0;
		xps[localPlayerName] = 0;

        //put the players upright
        GameObject[] enemiess = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject enemy in enemiess)
        {
			enemy.GetComponent<Player>().DoPlayerRespawnProcess(false); //RESPAWNING ENEMIES AS WELL

            Enemy enemyComponent = enemy.GetComponent<Enemy>();
            enemyComponent.EnableSenses();

            // Each enemy's position and rotation are written while its Enemy script and pathfinder
            // are disabled. Both are re-enabled before InitializeEnemy runs with the current
            // difficulty factor.
            enemyComponent.StopAllCoroutines();
            enemyComponent.currentState = Enemy.EnemyStates.UNAWARE;
            enemyComponent.enabled = false;
            enemyComponent.pathfinder.enabled = false;
            print(enemyComponent.gameObject.name + "'s current position: " + enemy.transform.position + " initial position : " + enemyComponent.initialPosition);
            enemy.transform.position = enemyComponent.initialPosition;
            enemy.transform.rotation = enemyComponent.initialRotation;
            print("now enemy position: " + enemy.transform.position);
            enemyComponent.pathfinder.enabled = true;
            enemyComponent.enabled = true;

            print("enabled enemyscript now enemy position: " + enemy.transform.position);
            enemyComponent.InitializeEnemy(localPlayer.transform, difficultyFactor);
            print("enemy.start() called, now enemy position: " + enemy.transform.position);
        }

		// The player returns to the spawn point that StartGame chose.
		localPlayer.transform.position = singlePlayerStartingPoint.position;
		localPlayer.transform.rotation = singlePlayerStartingPoint.rotation;
		localPlayer.DoPlayerRespawnProcess(shotgunAdvantage);

		// These flags are set back on here, while SPPlayerDied turns both off.
		started = true;
		everyoneReady = true;

    }

    /// <summary>
    /// Called when an enemy kills the local player in single player. It ends play, saves the kill
    /// streak before zeroing it, triggers the enemy voice line and adds a death.
    /// </summary>
    public static void SPPlayerDied(string killerName)
	{
		print("GameManager: player died from an enemy");
		started = false;
		everyoneReady = false;

		SaveKillStreakSinglePlayer (localPlayerKillStreak);
		localPlayerKillStreak = 0;

		EnemyVoice.instance.SpeakForPlayerDeath(killerName);

        int thisdeaths;
        if (deaths.TryGetValue(localPlayerName, out thisdeaths))
            deaths[localPlayerName] = thisdeaths + 1;
        else
            deaths[localPlayerName] = 1;
	}

	/// <summary>
	/// A null victim records no death. A null killer, or a killer equal to the victim, records no
	/// kill and no XP, so a self-kill only counts as a death.
	/// </summary>
	public static void PlayerKilled(string killerName,string victimName, killType killType) //used only by multiplayer
    {
        if (victimName != null)
        {
            //deaths
            int thisdeaths;
            if (deaths.TryGetValue(victimName, out thisdeaths))
                deaths[victimName] = thisdeaths + 1;
            else
                deaths[victimName] = 1;
        }

        if (killerName != null && killerName != victimName) //when the killer killed himself we don't want to add one KILL for him too
        {
            int thiskills;
            if (kills.TryGetValue(killerName, out thiskills))
                kills[killerName] = thiskills + 1;
            else
                kills[killerName] = 1;
        
            if (killType != killType.NONE)
            {
                print(killType.ToString());
                int xps2;
                if (xps.TryGetValue(killerName, out xps2))
                    xps[killerName] = xps2 + getXPByKillType(killType);
                else
                    xps[killerName] = getXPByKillType(killType);
                print("killer: " + killerName + " localplayer: " + localPlayerName);
                if(killerName == localPlayerName)
                {
                    // Only the local killer's UI, scores and achievement are updated. The victim's
                    // display name comes from its registered Player.
                    UIManager.Instance.setXP(xps[killerName], getXPByKillType(killType), victimName != null ? GetUsername(victimName) : null);

                    Saver.saveScore("PlayersKilled", Saver.getScore("PlayersKilled") + 1);
                    SaverGooglePlay.UnlockAchievement("YOUR_AI_SLAYER_ACHIEVEMENT_ID");
                }
            }
        }
    }
    /// <summary>
    /// Only ids already registered are renamed; unknown ids are ignored.
    /// </summary>
    public static void UpdateUsername(string _netID, string username)
    {
        string _playerID = PLAYER_ID_PREFIX + _netID;
        if (goname.ContainsKey(_playerID))
        {
            goname[_playerID] = username;
        }

    }


    /// <summary>
    /// Dictionary.Add throws ArgumentException if the id is already registered. Enemies go into
    /// players only and return before any stat entries are made.
    /// </summary>
    public static void RegisterPlayer(string _netID, Player _player)
	{
		string _playerID = PLAYER_ID_PREFIX + _netID;

		_player.transform.name = _playerID;

		players.Add (_playerID, _player);

		if(_player.isEnemy)
			return;

		kills.Add (_playerID, 0);
		deaths.Add (_playerID, 0);
		xps.Add (_playerID, 0);
		goname.Add (_playerID, _playerID);
    }

	/// <summary>
	/// Sets up a match. It resets streaks, creates the stopwatch, applies lobby settings, then
	/// branches on multiplayer before marking the game started.
	/// </summary>
	public void StartGame(GameObject localPlayer)
	{
		timer = Stopwatch.StartNew();

		localPlayerKillStreak = 0;
		localPlayerDeathStreak = 0;
		firstShockDone = false;

		audioSource = GetComponent<AudioSource> ();

		enemies = GameObject.FindGameObjectsWithTag ("Enemy");

        difficultyFactor = 5;

		// Without a lobby, the previous static difficulty, map and multiplayer values stay, and
		// difficultyFactor stays 5.
		if (LobbyManager.s_Singleton != null)
		{
            difficulty = LobbyManager.s_Singleton.difficulty;
			maptype = LobbyManager.s_Singleton.maptype;
			multiplayer = !LobbyManager.s_Singleton.singlePlayer;
			difficultyFactor = GetDifficultyFactor(difficulty);
			bulletDamageMultiplier = GetBulletDamageFactor(difficulty);

		}

		
		//Teleport character to starting point
		if (multiplayer)
		{
			// The round countdown length comes from the lobby singleton.
			localPlayer.GetComponent<MultiplayerTimer>().StartCountdown(LobbyManager.s_Singleton.roundTimeInSeconds);

			foreach (GameObject enemy in enemies)
				DestroyImmediate(enemy);
		} 
		else
		{
			print("sending analytics event for starting single player game.");
			Analytics.CustomEvent("startedSinglePlayerMatch", new Dictionary<string, object>
			{
				{"playerName", GetUsername (localPlayerName) },
				{"sceneName", SceneManager.GetActiveScene().name},
				{"difficulty",difficulty.ToString() }
			});

		
			// The first SpawnPoint-tagged object named "sp" wins. If none exists, the inspector
			// value of singlePlayerStartingPoint is used.
			foreach(GameObject goo in GameObject.FindGameObjectsWithTag("SpawnPoint"))
			{
				if (goo.name == "sp")
				{
					singlePlayerStartingPoint = goo.transform;
					break;
				}
			}

			localPlayer.transform.position = singlePlayerStartingPoint.position;
			localPlayer.transform.rotation = singlePlayerStartingPoint.rotation;

			// The win target is the number of Enemy-tagged objects found at start.
			singlePlayerEnemies = 0;
			foreach (GameObject enemy in enemies)
			{
				enemy.GetComponent<Enemy>().InitializeEnemy(localPlayer.transform, difficultyFactor);
				singlePlayerEnemies++;
			}

            enemiesLeft = singlePlayerEnemies;

			UIManager.Instance.SetNumberOfEnemies(enemiesLeft);
		}

		if(EnemyVoice.instance != null)
			EnemyVoice.instance.player = localPlayer.transform;

		started = true;
	}

    /// <summary>
    /// Keys that are not present are ignored by Remove.
    /// </summary>
    public static void UnRegisterPlayer(string _playerID)
	{
		players.Remove(_playerID);
		kills.Remove(_playerID);
		deaths.Remove(_playerID);
		xps.Remove(_playerID);
		goname.Remove(_playerID);
	}

	/// <summary>
	/// The dictionary indexer throws KeyNotFoundException for an unknown id.
	/// </summary>
	public static Player GetPlayer(string _playerID)
	{
		return players[_playerID];
	}

	public static Player[] GetAllPlayers()
	{
		return players.Values.ToArray<Player>();
	}

    /// <summary>
    /// Instance is set in Start, so code running in other objects' Awake sees the previous value.
    /// </summary>
    private void Start()
    {
		Instance = this;
    }

	/// <summary>
	/// Returns the XP for a kill type, and 0 for NONE or any unlisted value.
	/// </summary>
	private static int getXPByKillType(killType killType)
	{
		switch (killType)
		{
			case killType.NONE:
				return 0;
			case killType.NORMALKILL:
				return XPNormalKill;
			case killType.CLOSEKILL:
				return XPCloseKill;
			case killType.FARKILL:
				return XPFarKill;
			case killType.MELEEKILL:
				return XPMeleeKill;
			case killType.EXPLOSIONKILL:

				return XPExplosionKill;
			default:
				return 0;
		}
	}
}
