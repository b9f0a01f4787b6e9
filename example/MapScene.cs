/*
 * Builds one playable yard scene in a fixed order. The object pool is filled first, then come the
 * gun database, game manager, enemy voice lines and camera rig, then walls, tagged points and
 * enemies, and the HUD is built last, with its buttons calling into UIManager. Objects go to the
 * scene root unless a parent is passed. The enemies' range triggers and the cover points sit on
 * the ignore-raycast layer, which the enemies' default sight mask leaves out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using UnityStandardAssets.Utility;

/// <summary>
/// One map layout, built under every map scene name: a walled yard with cover walls, the "sp"
/// spawn point and the multiplayer spawn points, cover and pick-up points, three enemies, and the
/// managers, HUD and camera rig that a match needs.
/// </summary>
public static class MapScene
{
	/// <summary>
	/// Create builds one enemy at each of these three positions, in order, each turned to face -z
	/// toward the spawn side of the yard.
	/// </summary>
	public static readonly Vector3[] EnemyPositions = { new Vector3(-8f, 0f, 8f), new Vector3(8f, 0f, 8f), new Vector3(0f, 0f, 14f) };

	public static void Create()
	{
		// The pool goes first, so that it is filled before any gun is asked of it.
		ObjectPool pool = Build.Add<ObjectPool>("ObjectPool", null);
		pool.objectPrefabs = Prefabs.PoolPrefabs();
		// Buffer counts are chosen by prefab name: 60 for Bullet, 20 for Shell and 4 for any other
		// pooled prefab. amountToBuffer lines up with objectPrefabs by index, so it is sized from
		// that array first.
		pool.amountToBuffer = new int[pool.objectPrefabs.Length];
		for (int i = 0; i < pool.objectPrefabs.Length; i++)
			pool.amountToBuffer[i] = pool.objectPrefabs[i].name == "Bullet" ? 60 : pool.objectPrefabs[i].name == "Shell" ? 20 : 4;

		// Runs after the pool is filled and before Enemy calls Prefabs.Gun for each enemy's rifle.
		Prefabs.GunDatabase();
		GameObject gameManager = Build.Object("GameManager", null, typeof(AudioSource), typeof(GameManager));
		EnemyVoice voice = Build.Add<EnemyVoice>("EnemyVoice", null);
		// Each voice category gets two 1.5 s clips named after it, such as Alerted1 and Alerted2.
		voice.GetAlerted = Clips("Alerted");
		voice.EngageEnemy = Clips("Engage");
		voice.Curses = Clips("Curse");
		voice.RunForCover = Clips("Cover");
		voice.LookingForPlayer = Clips("Looking");
		voice.PlayerDied = Clips("PlayerDied");
		voice.FellowTerroristDied = Clips("FellowDied");
		// Each Avail list is created empty, not left null, with one list per clip category above.
		voice.AvailGetAlerted = new List<AudioClip>();
		voice.AvailEngageEnemy = new List<AudioClip>();
		voice.AvailCurses = new List<AudioClip>();
		voice.AvailRunForCover = new List<AudioClip>();
		voice.AvailLookingForPlayer = new List<AudioClip>();
		voice.AvailPlayerDied = new List<AudioClip>();
		voice.AvailFellowTerroristDied = new List<AudioClip>();

		GameObject rig = Build.Object("CameraRig", null, typeof(SmoothFollow), typeof(ClearSight));
		GameObject camera = Build.Object("MainCamera", rig.transform, typeof(Camera), typeof(ColorCorrectionCurves), typeof(Grayscale));
		camera.tag = "MainCamera";
		// The color correction and grayscale effects exist on the camera from the start but stay
		// switched off.
		camera.GetComponent<ColorCorrectionCurves>().enabled = false;
		camera.GetComponent<Grayscale>().enabled = false;

		// The yard: outer walls, and cover walls that C4 sticks to.
		Wall(new Vector3(0f, 1f, 20f), new Vector3(40f, 2f, 1f));
		// The outer walls stand at ±20 and are 40 units long, so the yard is 40 by 40. Each wall
		// is 2 high and centred at y = 1, so it spans from the ground up to y = 2.
		Wall(new Vector3(0f, 1f, -20f), new Vector3(40f, 2f, 1f));
		Wall(new Vector3(20f, 1f, 0f), new Vector3(1f, 2f, 40f));
		Wall(new Vector3(-20f, 1f, 0f), new Vector3(1f, 2f, 40f));
		// Cover walls are 3 wide and 0.5 thick, at (-10, 4), (10, 4) and (0, 11); Wall gives each
		// the "hide" tag and EnvironmentDamage.
		Wall(new Vector3(-10f, 1f, 4f), new Vector3(3f, 2f, 0.5f));
		Wall(new Vector3(10f, 1f, 4f), new Vector3(3f, 2f, 0.5f));
		Wall(new Vector3(0f, 1f, 11f), new Vector3(3f, 2f, 0.5f));

		// The four corner points at ±15 share the SpawnPoint tag with "sp", but only they get
		// NetworkStartPosition.
		Point("sp", "SpawnPoint", new Vector3(0f, 0f, -4f));
		foreach (Vector3 position in new[] { new Vector3(-15f, 0f, -15f), new Vector3(15f, 0f, -15f), new Vector3(-15f, 0f, 15f), new Vector3(15f, 0f, 15f) })
			Point("SpawnPoint", "SpawnPoint", position).AddComponent<NetworkStartPosition>();
		int number = 0;
		// Names count up from CoverPoint1 to CoverPoint5. The first three points sit one unit on
		// the +z side of a cover wall, away from "sp" (for example, wall at (-10, 4) and point at
		// (-10, 5)). The last two stand in the open.
		foreach (Vector3 position in new[] { new Vector3(-10f, 0f, 5f), new Vector3(10f, 0f, 5f), new Vector3(0f, 0f, 12f), new Vector3(-14f, 0f, 12f), new Vector3(14f, 0f, 12f) })
		{
			SphereCollider cover = Build.Sphere("CoverPoint" + ++number, null, position, 0.3f, true, "EnemyCoverPoint");
			// On the ignore-raycast layer, raycasts that use the default layers, the enemies'
			// sight mask among them, pass through these triggers.
			cover.gameObject.layer = Prefabs.IgnoreRaycastLayer;
		}
		// Reset so the pick-up points are numbered PickupPoint1 to PickupPoint4.
		number = 0;
		foreach (Vector3 position in new[] { new Vector3(-10f, 0f, -5f), new Vector3(10f, 0f, -5f), new Vector3(0f, 0f, -8f), new Vector3(-3f, 0f, -12f) })
			Point("PickupPoint" + ++number, "PickUpSpawnPoint", position);

		foreach (Vector3 position in EnemyPositions)
			Enemy(position);

		Hud();
	}

	static AudioClip[] Clips(string name)
	{
		return new[] { Build.Clip(name + "1", 1.5f), Build.Clip(name + "2", 1.5f) };
	}

	static void Wall(Vector3 position, Vector3 size)
	{
		BoxCollider wall = Build.Box("Wall", null, position, size, "hide");
		wall.gameObject.AddComponent<EnvironmentDamage>();
	}

	static GameObject Point(string name, string tag, Vector3 position)
	{
		GameObject point = Build.Object(name, null);
		point.tag = tag;
		point.transform.position = position;
		return point;
	}

	/// <summary>
	/// An enemy: a Player with a rifle, its navigation agent and its hearing, rampage, chase and
	/// cover ranges, which are triggers that no raycast sees.
	/// </summary>
	static void Enemy(Vector3 position)
	{
		GameObject go = Build.Object("Enemy", null, typeof(Animator), typeof(AudioSource), typeof(IKControl), typeof(NavMeshAgent));
		go.tag = "Enemy";
		go.transform.position = position;
		// Turned 180° about y, so each enemy starts facing -z.
		go.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		// Every enemy carries a gun built from the first name in Prefabs.Rifles.
		Player player = Prefabs.Character(go, Prefabs.Gun(Prefabs.Rifles[0]), null);
		player.isEnemy = true;
		player.maxHealth = 40;
		Enemy enemy = go.AddComponent<Enemy>();
		// Physics.DefaultRaycastLayers leaves out the ignore-raycast layer, so sight checks skip
		// the range triggers and cover points placed there.
		enemy.enemySightLayerMask = Physics.DefaultRaycastLayers;
		enemy.walkSpeed = 2f;
		enemy.runSpeed = 4f;
		enemy.meleeDistanceThreshold = 4f;
		enemy.horizontalParameter = "Horizontal";
		enemy.verticalParameter = "Vertical";
		enemy.headTransform = Build.Object("Head", go.transform).transform;
		// A local offset, so the head point sits 1.7 units above the enemy's origin wherever the
		// enemy stands.
		enemy.headTransform.localPosition = new Vector3(0f, 1.7f, 0f);

		// Radii from smallest to largest are rampage 6, hearing 10, cover 12 and chase 16, all
		// centred one unit above the enemy. Each range script is given its enemy through
		// thisEnemy, and only the cover range is also stored on the enemy.
		HearingRange hearing = Range("HearingRange", go, 10f).AddComponent<HearingRange>();
		hearing.thisEnemy = enemy;
		RampageRange rampage = Range("RampageRange", go, 6f).AddComponent<RampageRange>();
		rampage.thisEnemy = enemy;
		ChaseRange chase = Range("ChaseRange", go, 16f).AddComponent<ChaseRange>();
		chase.thisEnemy = enemy;
		enemy.coverRange = Range("CoverRange", go, 12f).AddComponent<CoverRange>();
		enemy.coverRange.thisEnemy = enemy;
		enemy.componentsToDisableOnDeath = new[] { hearing.gameObject, rampage.gameObject, chase.gameObject, enemy.coverRange.gameObject };

		enemy.speechBubble = Build.Add<SpeechBubble>("SpeechBubble", go.transform);
		enemy.speechBubble.Container = Build.Add<CanvasGroup>("Container", enemy.speechBubble.transform);
		enemy.speechBubble.Alert = Build.Text("Alert", enemy.speechBubble.Container.transform, "!").gameObject;
		enemy.speechBubble.Shoot = Build.Text("Shoot", enemy.speechBubble.Container.transform, "Die!").gameObject;
		enemy.speechBubble.LookingFor = Build.Text("LookingFor", enemy.speechBubble.Container.transform, "?").gameObject;
		// Only the container starts hidden; its three texts "!", "Die!" and "?" stay active inside
		// it.
		enemy.speechBubble.Container.gameObject.SetActive(false);
	}

	static GameObject Range(string name, GameObject enemy, float radius)
	{
		// An untagged sphere trigger at local (0, 1, 0) under the enemy, so it moves with it.
		SphereCollider range = Build.Sphere(name, enemy.transform, new Vector3(0f, 1f, 0f), radius, true);
		range.gameObject.layer = Prefabs.IgnoreRaycastLayer;
		return range.gameObject;
	}

	/// <summary>
	/// The HUD with its buttons, the respawn scoreboard and the single-player end panel.
	/// </summary>
	static void Hud()
	{
		// One object holds the canvas, the UIManager and an AudioSource; every HUD element below
		// is parented to it.
		GameObject hud = Build.Object("HUD", null, typeof(RectTransform), typeof(Canvas), typeof(AudioSource));
		UIManager ui = hud.AddComponent<UIManager>();
		Transform canvas = hud.transform;

		ui.healthBar = Build.Add<UIBarScript>("HealthBar", canvas);
		ui.healthBar.fill = Build.Image("HealthFill", ui.healthBar.transform);
		ui.healthBar.valueText = Build.Text("Health", ui.healthBar.transform);
		ui.numEnemiesText = Build.Text("Enemies", canvas);
		ui.remainingAmmo = Build.Text("Ammo", canvas);
		ui.remainingMags = Build.Text("Mags", canvas);
		ui.throwableAmmo = Build.Text("Throwables", canvas);
		ui.experienceText = Build.Text("XP", canvas);
		ui.gunSprite = Build.Image("GunIcon", canvas);
		ui.secondaryGunSprite = Build.Image("SecondaryGunIcon", canvas);
		ui.reloadRotator = Build.Add<RotateSprite>("Reloading", canvas);
		ui.reloadRotator.enabled = false;

		Build.Button("Reload", canvas, "Reload", ui.UserInputReload);
		Build.Button("Switch", canvas, "Switch", ui.UserInputSwitchWeapon);
		Build.Button("Melee", canvas, "Melee", ui.UserInputMelee);
		Build.Button("Grenade", canvas, "Grenade", ui.UserInputGrenade);
		ui.blastButton = Build.Button("Blast", canvas, "Blast", ui.UserInputBlastButton).gameObject;
		// The Blast and Pick up buttons start hidden, and Host.Click cannot press them while they
		// are, since it looks only at active objects.
		ui.blastButton.SetActive(false);
		Button pickup = Build.Button("Pickup", canvas, "Pick up", ui.UserInputPickupButton);
		ui.pickupButton = pickup.gameObject;
		ui.pickupImage = pickup.GetComponent<Image>();
		ui.pickupButton.SetActive(false);
		Button zoom = Build.Button("Zoom", canvas, "Zoom", ui.UserInputZoom);
		ui.zoomImage = zoom.GetComponent<Image>();
		ui.zoomInSprite = Build.Sprite("ZoomIn");
		ui.zoomOutSprite = Build.Sprite("ZoomOut");
		ui.heights = new[] { 8f, 12f, 16f };
		ui.distances = new[] { 10f, 14f, 18f };
		ui.particleSettingsButtonText = Build.Button("BulletHoles", canvas, "Bullet Holes", ui.ToggleEnvironmentParticles).GetComponentInChildren<Text>();

		ui.pausePanel = Build.Panel("PausePanel", canvas, false).gameObject;
		// Two listeners run in order: the UI manager's pause handler first, then the pause panel
		// is shown. Resume mirrors this by hiding the panel after its handler.
		Build.Button("Pause", canvas, "Pause", ui.UserInputPausButton, () => ui.pausePanel.SetActive(true));
		Build.Button("Resume", ui.pausePanel.transform, "Resume", ui.UserInputResumeButton, () => ui.pausePanel.SetActive(false));
		// ResetTimeScale runs before UserInputBackButton; the same pair backs the end panel's Menu
		// button.
		ui.backButton = Build.Button("Quit", ui.pausePanel.transform, "Quit", ui.ResetTimeScale, ui.UserInputBackButton);

		ui.tutorialScreen = Build.Panel("Tutorial", canvas).gameObject;
		Build.Text("Controls", ui.tutorialScreen.transform, "Left stick moves, right stick aims and fires.");
		Build.Button("GotIt", ui.tutorialScreen.transform, "Got it", () => ui.tutorialScreen.SetActive(false));
		ui.levelLoadingGraphic = Build.Panel("Loading", canvas).gameObject;
		Build.Text("LoadingText", ui.levelLoadingGraphic.transform, "Loading...");

		ui.killTypePanel = Build.Panel("KillTypePanel", canvas, false).gameObject;
		ui.killTypeXP = Build.Text("KillTypeXP", ui.killTypePanel.transform);
		ui.killTypeText = Build.Text("KillType", ui.killTypePanel.transform);

		ui.respawnPanel = Build.Panel("RespawnPanel", canvas, false).gameObject;
		ui.respawnCountdown = Build.Text("RespawnCountdown", ui.respawnPanel.transform);
		// Five scoreboard rows, Row1 to Row5, each with Name, Kills, Deaths and Total texts in
		// that order.
		ui.respawnListItems = new GameObject[5];
		for (int i = 0; i < ui.respawnListItems.Length; i++)
		{
			ui.respawnListItems[i] = Build.Object("Row" + (i + 1), ui.respawnPanel.transform, typeof(RectTransform));
			foreach (string column in new[] { "Name", "Kills", "Deaths", "Total" })
				Build.Text(column, ui.respawnListItems[i].transform);
		}
		ui.RoundEndExitButton = Build.Button("Exit", ui.respawnPanel.transform, "Exit", ui.UserInputBackButton);

		ui.singlePlayerDeathPanel = Build.Panel("SinglePlayerDeathPanel", canvas, false).gameObject;
		Transform ending = ui.singlePlayerDeathPanel.transform;
		ui.winBackground = Build.Image("WinBackground", ending).gameObject;
		ui.loseBackground = Build.Image("LoseBackground", ending).gameObject;
		ui.winloseText = Build.Text("Result", ending);
		ui.killsText = Build.Text("Kills", ending);
		ui.xpsText = Build.Text("XPs", ending);
		// The panel is hidden only after singlePlayerPlayAgain returns.
		Build.Button("PlayAgain", ending, "Play Again", ui.singlePlayerPlayAgain, () => ui.singlePlayerDeathPanel.SetActive(false));
		ui.playAgainWithShotgunButtonGO = Build.Button("PlayAgainWithShotgun", ending, "Play Again With Shotgun (ad)", ui.playAgainWithShotgunButton).gameObject;
		ui.doubleXPButtonGO = Build.Button("DoubleXP", ending, "Double XP (ad)", ui.doubleXPButton).gameObject;
		ui.leaderboardButton = Build.Button("Leaderboard", ending, "Leaderboard", ui.UserInputLeaderboardButton).gameObject;
		Build.Button("Menu", ending, "Menu", ui.ResetTimeScale, ui.UserInputBackButton);
		// Clip lengths are in seconds: 3 for win, lose and death, and 1 for the horn.
		ui.winMusic = Build.Clip("Win", 3f);
		ui.loseMusic = Build.Clip("Lose", 3f);
		ui.airpornMusic = Build.Clip("Airhorn", 1f);
		ui.deathBGM = Build.Clip("Death", 3f);
	}
}
