/*
 * Builds and caches the game's prefabs in code: guns, pick-ups, the lobby row, the two player
 * characters and the object pool's contents. Every getter goes through Make, which builds a prefab
 * on the first request for a name and returns the cached one afterwards. Nested requests, such as
 * a player asking for its guns, therefore share one prefab per name. GunDatabase and PoolPrefabs
 * are not cached themselves but assemble cached prefabs, and GunDatabase adds a new object to the
 * current scene on each call.
 */
using System.Collections.Generic;
using Prototype.NetworkLobby;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// The prefabs of the build, made once and kept out of every scene: guns, pick-ups, the player
/// characters, the lobby player row, and what the object pool hands out. Art is blank.
/// </summary>
public static class Prefabs
{
	/// <summary>
	/// Layer given to the root object of each player character.
	/// </summary>
	public const int PlayerLayer = 10;
	/// <summary>
	/// Unity's built-in Ignore Raycast layer, used here for pick-up triggers, bullets and the melee
	/// collider.
	/// </summary>
	public const int IgnoreRaycastLayer = 2;

	/// <summary>
	/// One cache for every kind of prefab, keyed by name alone: a request under a name already in
	/// use gets the earlier prefab back, whatever its build function would make.
	/// </summary>
	static Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();

	/// <summary>
	/// Ends the build only if none was running before, so a nested call (Player building "Soldier"
	/// asks Gun for "AK47") leaves the outer build open until the outer Make finishes. The name is
	/// recorded only after build returns, so an exception leaves nothing cached.
	/// </summary>
	static GameObject Make(string name, System.Func<GameObject> build)
	{
		GameObject prefab;
		if (!made.TryGetValue(name, out prefab))
		{
			bool building = Engine.Building;
			Engine.BeginBuild();
			prefab = build();
			prefab.name = name;
			Engine.MakePrefab(prefab);
			if (!building)
				Engine.EndBuild();
			made[name] = prefab;
		}
		return prefab;
	}

	public static readonly string[] Rifles = { "AK47", "M4" };
	public static readonly string[] Handguns = { "Pistol", "Revolver" };
	public static readonly string[] Shotguns = { "Shotgun" };

	public static Gun Gun(string name)
	{
		return Make(name, () =>
		{
			// Shotguns are checked before Handguns, and any name in neither list, an unknown one
			// included, becomes a rifle.
			GunTypes type = System.Array.IndexOf(Shotguns, name) >= 0 ? GunTypes.SHOTGUN : System.Array.IndexOf(Handguns, name) >= 0 ? GunTypes.PISTOL : GunTypes.RIFLE;
			GameObject go = Build.Object(name, null, typeof(AudioSource));
			Gun gun = go.AddComponent<Gun>();
			gun.gunName = name;
			gun.gunType = type;
			gun.gunIcon = Build.Sprite(name + " Icon");
			// Traced: "Revolver" is a PISTOL, so 12 rounds a magazine, 400 ms between shots and 15
			// damage a bullet; "M4" is a RIFLE with 30 rounds, 100 ms and 10 damage.
			gun.projectilesPerMag = type == GunTypes.PISTOL ? 12 : type == GunTypes.SHOTGUN ? 6 : 30;
			gun.maxMags = 3;
			gun.remainingMags = 3;
			gun.msBetweenShots = type == GunTypes.RIFLE ? 100f : 400f;
			gun.perBulletDamage = type == GunTypes.SHOTGUN ? 25 : type == GunTypes.PISTOL ? 15 : 10;
			gun.reloadingTime = 1.5f;
			gun.sound = Build.Clip("Shot", 0.2f);
			gun.reloadingSound = Build.Clip("Reload", 0.5f);
			gun.noAmmoSound = Build.Clip("NoAmmo", 0.2f);
			gun.bulletRaycaster = Build.Object("BulletRaycaster", go.transform).transform;
			// 0.8 units ahead along the gun's local forward axis.
			gun.bulletRaycaster.localPosition = new Vector3(0f, 0f, 0.8f);
			gun.shellEjector = Build.Object("ShellEjector", go.transform).transform;
			gun.leftHandPosition = Build.Object("LeftHand", go.transform).transform;
			gun.muzzleFlash = new[] { Build.Add<ParticleSystem>("MuzzleFlash", go.transform), Build.Add<ParticleSystem>("MuzzleSmoke", go.transform) };
			GameObject laser = Build.Object("Laser", go.transform, typeof(LineRenderer));
			gun.laserScopeScript = laser.AddComponent<LaserScope>();
			gun.laserScopeScript.pointer = Build.Object("Pointer", laser.transform, typeof(MeshRenderer));
			return go;
		}).GetComponent<Gun>();
	}

	public static Gun[] Guns(string[] names)
	{
		// Keeps the order of names; each one goes through the cache, so repeated calls return the
		// same Gun objects.
		return System.Array.ConvertAll(names, Gun);
	}

	/// <summary>
	/// A pick-up: a trigger that a player walks into. A weapon pick-up holds its gun's prefab.
	/// </summary>
	public static PickUp PickUp(string name, PickupManager.pickupType type, GameObject gunPrefab)
	{
		// Cached by name, so type and gunPrefab from the first call for a name stay in force for
		// later calls.
		return Make(name, () =>
		{
			BoxCollider trigger = Build.Box(name, null, Vector3.zero, new Vector3(1f, 1f, 1f));
			trigger.isTrigger = true;
			trigger.gameObject.layer = IgnoreRaycastLayer;
			trigger.gameObject.AddComponent<MeshRenderer>();
			PickUp pickUp = trigger.gameObject.AddComponent<PickUp>();
			pickUp.type = type;
			pickUp.prefab = gunPrefab;
			return trigger.gameObject;
		}).GetComponent<PickUp>();
	}

	public static GunDatabase GunDatabase()
	{
		GunDatabase database = Build.Add<GunDatabase>("GunDatabase", null);
		// allGuns ends up as AK47, M4, Pistol, Revolver, Shotgun.
		List<Gun> all = new List<Gun>(Guns(Rifles));
		all.AddRange(Guns(Handguns));
		all.AddRange(Guns(Shotguns));
		database.allGuns = all.ToArray();
		// Lines up by index with allGuns: AK47 0, M4 2, Pistol 0, Revolver 1, Shotgun 3.
		database.levelRequired = new[] { 0, 2, 0, 1, 3 };
		// The same cached Shotgun prefab that allGuns holds last.
		database.biggestShotgun = Gun(Shotguns[0]);
		database.grenadeIcon = Build.Sprite("Grenade Icon");
		database.c4Icon = Build.Sprite("C4 Icon");
		return database;
	}

	/// <summary>
	/// The lobby's row for one player: its name and its Ready button.
	/// </summary>
	public static LobbyPlayer LobbyPlayer()
	{
		return Make("LobbyPlayer", () =>
		{
			GameObject go = Build.Object("LobbyPlayer", null, typeof(RectTransform));
			LobbyPlayer row = go.AddComponent<LobbyPlayer>();
			row.nameText = Build.Text("PlayerName", go.transform);
			row.readyButton = Build.Button("Ready", go.transform, "Ready");
			return go;
		}).GetComponent<LobbyPlayer>();
	}

	/// <summary>
	/// The index passed to Player chooses from here; anything outside 0 and 1 throws
	/// IndexOutOfRangeException before Make runs.
	/// </summary>
	static readonly string[] characters = { "Soldier", "Commando" };

	/// <summary>
	/// A player character: body collider on the player layer, guns, melee collider, aiming and
	/// pick-ups. The two characters differ in speed only.
	/// </summary>
	public static GameObject Player(int character)
	{
		return Make(characters[character], () =>
		{
			GameObject go = Build.Object(characters[character], null, typeof(Animator), typeof(AudioSource), typeof(IKControl));
			go.tag = "Player";
			go.layer = PlayerLayer;
			// Both characters start with the AK47 and the Pistol.
			Player player = Character(go, Gun(Rifles[0]), Gun(Handguns[0]));
			player.moveSpeed = character == 0 ? 4f : 5f;
			RotateUsingJoystick aiming = go.AddComponent<RotateUsingJoystick>();
			aiming.rotationPoint = Build.Object("AimArrow", go.transform).transform;
			go.AddComponent<MultiplayerTimer>();
			PickupManager pickups = go.AddComponent<PickupManager>();
			// Health, ammo, weapon, in that order; these are the same cached pick-ups that
			// PoolPrefabs adds.
			pickups.pickupPrefabs = new[] { HealthPickUp().gameObject, AmmoPickUp().gameObject, WeaponPickUp().gameObject };
			// A straight line from (0,0) to (1,1).
			pickups.probabilityCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
			pickups.maxPickupsInLevel = 3;
			return go;
		});
	}

	public static PickUp HealthPickUp() { return PickUp("HealthPickUp", PickupManager.pickupType.HEALTH, null); }
	public static PickUp AmmoPickUp() { return PickUp("AmmoPickUp", PickupManager.pickupType.AMMO, null); }
	public static PickUp WeaponPickUp() { return PickUp("ShotgunPickUp", PickupManager.pickupType.WEAPON, Gun(Shotguns[0]).gameObject); }

	/// <summary>
	/// What players and enemies share: the body, Player and GunController, the gun's mount and
	/// aim ray, and the melee collider.
	/// </summary>
	public static Player Character(GameObject go, Gun primary, Gun secondary)
	{
		BoxCollider body = go.AddComponent<BoxCollider>();
		body.center = new Vector3(0f, 1f, 0f);
		body.size = new Vector3(0.8f, 2f, 0.8f);
		// GunController goes on before Player, whose RequireComponent would otherwise add one
		// itself, so the component configured below is the one Player's Awake finds.
		GunController gunController = go.AddComponent<GunController>();
		Player player = go.AddComponent<Player>();
		player.startingPrimaryGun = primary;
		player.startingSecondaryGun = secondary;
		// Only the body collider; the melee collider is governed by its own active state instead.
		player.disableOnDeath = new Collider[] { body };
		gunController.audioSource = go.GetComponent<AudioSource>();
		gunController.equipSoundEffect = Build.Clip("Equip", 0.3f);
		gunController.weaponPosition = Build.Object("WeaponPosition", go.transform).transform;
		gunController.weaponPosition.localPosition = new Vector3(0.3f, 1.2f, 0.5f);
		gunController.raycaster = Build.Add<PerFrameRaycast>("Raycaster", go.transform);
		gunController.raycaster.transform.localPosition = new Vector3(0f, 1.2f, 0.5f);
		// Sits 0.8 ahead of the body at chest height. Damage 40 replaces MeleeHandler's default of
		// 10, and the object starts inactive until Player's melee coroutine turns it on for
		// meleeAnimationDuration.
		SphereCollider melee = Build.Sphere("Melee", go.transform, new Vector3(0f, 1f, 0.8f), 0.8f, true);
		melee.gameObject.layer = IgnoreRaycastLayer;
		melee.gameObject.AddComponent<MeleeHandler>().damage = 40;
		melee.gameObject.SetActive(false);
		player.meleeCollider = melee.gameObject;
		return player;
	}

	/// <summary>
	/// The object pool's prefabs: every gun, bullets, shells, throwables, effects and pick-ups.
	/// </summary>
	public static GameObject[] PoolPrefabs()
	{
		// Fourteen entries in this order: five guns, Bullet, Shell, Explosion, PlasterImpact,
		// Grenade, C4 and the three pick-ups. The list is new on each call, but every entry is a
		// cached prefab.
		List<GameObject> prefabs = new List<GameObject>();
		foreach (Gun gun in Guns(Rifles))
			prefabs.Add(gun.gameObject);
		foreach (Gun gun in Guns(Handguns))
			prefabs.Add(gun.gameObject);
		foreach (Gun gun in Guns(Shotguns))
			prefabs.Add(gun.gameObject);
		prefabs.Add(Make("Bullet", () =>
		{
			SphereCollider bullet = Build.Sphere("Bullet", null, Vector3.zero, 0.1f, true, "Bullet");
			bullet.gameObject.layer = IgnoreRaycastLayer;
			bullet.gameObject.AddComponent<Projectile>();
			return bullet.gameObject;
		}));
		prefabs.Add(Make("Shell", () =>
		{
			GameObject shell = Build.Object("Shell", null);
			// Shells, explosions and impacts each carry a PoolObjectAfterTime of two seconds.
			shell.AddComponent<PoolObjectAfterTime>().timeInSeconds = 2f;
			return shell;
		}));
		prefabs.Add(Make("Explosion", () =>
		{
			GameObject explosion = Build.Object("Explosion", null, typeof(ParticleSystem), typeof(AudioSource));
			explosion.AddComponent<PoolObjectAfterTime>().timeInSeconds = 2f;
			return explosion;
		}));
		prefabs.Add(Make("PlasterImpact", () =>
		{
			GameObject impact = Build.Object("PlasterImpact", null);
			impact.AddComponent<PoolObjectAfterTime>().timeInSeconds = 2f;
			return impact;
		}));
		prefabs.Add(Make("Grenade", () =>
		{
			SphereCollider grenade = Build.Sphere("Grenade", null, Vector3.zero, 0.15f, false);
			grenade.gameObject.AddComponent<Rigidbody>();
			GrenadeExplode explode = grenade.gameObject.AddComponent<GrenadeExplode>();
			// A grenade deals 120 and a C4 150. Their "Explosion" clip comes from Build.Clip,
			// which does not touch the cache that holds the "Explosion" prefab.
			explode.grenadeDamage = 120;
			explode.explosionSound = Build.Clip("Explosion", 1f);
			return grenade.gameObject;
		}));
		prefabs.Add(Make("C4", () =>
		{
			BoxCollider c4 = Build.Box("C4", null, Vector3.zero, new Vector3(0.3f, 0.1f, 0.2f));
			c4.gameObject.AddComponent<Rigidbody>();
			C4Explode explode = c4.gameObject.AddComponent<C4Explode>();
			explode.grenadeDamage = 150;
			explode.explosionSound = Build.Clip("Explosion", 1f);
			return c4.gameObject;
		}));
		// The same objects as the player's pickupPrefabs, since both come from the cache.
		prefabs.Add(HealthPickUp().gameObject);
		prefabs.Add(AmmoPickUp().gameObject);
		prefabs.Add(WeaponPickUp().gameObject);
		return prefabs.ToArray();
	}
}
