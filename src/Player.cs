using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using UnityStandardAssets.Utility;

/// <summary>
/// The player prefab and every enemy carry this: health, death and respawn, the local player's
/// stick input, melee and throwables. Each one registers with GameManager under "Player " plus its
/// network id.
/// </summary>
[RequireComponent(typeof(GunController))]
public class Player : NetworkBehaviour {

	[SyncVar]
	public string username = "Player";
	public bool isEnemy;
	public bool dead;
	public bool cannotMove;
	public int maxHealth = 100;
	[SyncVar(hook = "UpdateHealthUI")]
	public int currentHealth;
	public float moveSpeed = 4f;
	public float respawnTime = 3f;

	[Header("Melee")]
	public GameObject meleeCollider;
	public float meleeAnimationDuration = 0.6f;

	[Header("Guns")]
	public Gun startingPrimaryGun;
	public Gun startingSecondaryGun;
	public GunController gunController;

	[Header("Throwables")]
	public int maxThrowables = 3;
	public float throwSpeed = 3f;
	private int throwableAmmo;
	private C4Explode placedC4;

	/// <summary>
	/// Colliders that are switched off while dead, so bullets pass through the body.
	/// </summary>
	public Collider[] disableOnDeath;

	void Awake() {
		gunController = GetComponent<GunController>();
		currentHealth = maxHealth;
		throwableAmmo = maxThrowables;
	}

	/// <summary>
	/// A player is spawned once its level is loaded, so it counts as ready from here.
	/// </summary>
	public override void OnStartClient() {
		GameManager.RegisterPlayer(netId.ToString(), this);
		if (!isEnemy) {
			CmdPlayerReady(gameObject.name);
		}
	}

	public override void OnStartLocalPlayer() {
		GameManager.localPlayer = this;
		GameManager.localPlayerName = gameObject.name;
		CmdSetUsername(Saver.getName());
		Camera.main.transform.parent.GetComponent<SmoothFollow>().target = transform;
		StartCoroutine(WaitForEveryoneReady());
	}

	[Command]
	void CmdSetUsername(string name) {
		username = name;
		GameManager.UpdateUsername(netId.ToString(), name);
	}

	/// <summary>
	/// Waits until every player of the match is ready, and starts the game.
	/// </summary>
	IEnumerator WaitForEveryoneReady() {
		while (GameManager.Instance == null || UIManager.Instance == null || GameManager.readyPlayers.Count < NetworkPlayerCounter.numberOfPlayers) {
			yield return null;
		}
		GameManager.everyoneReady = true;
		GameManager.Instance.StartGame(gameObject);
		UIManager.Instance.LevelLoaded();
		UpdateHealthUI(currentHealth);
		UIManager.Instance.setThrowableAmmo(throwableAmmo);
	}

	[Command]
	void CmdPlayerReady(string playerName) {
		if (!GameManager.readyPlayers.Contains(playerName)) {
			GameManager.readyPlayers.Add(playerName);
		}
	}

	void OnDestroy() {
		GameManager.UnRegisterPlayer(gameObject.name);
	}

	/// <summary>
	/// The local player walks with the left stick and fires while the right stick is pushed past the
	/// dead zone that RotateUsingJoystick uses for aiming.
	/// </summary>
	void Update() {
		if (!isLocalPlayer || isEnemy || dead || cannotMove) {
			return;
		}
		Vector3 move = new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical"));
		if (move.sqrMagnitude > 1f) {
			move.Normalize();
		}
		transform.position += move * moveSpeed * Time.deltaTime;

		Vector3 aim = new Vector3(CnControls.CnInputManager.GetAxis("Horizontal2"), 0f, CnControls.CnInputManager.GetAxis("Vertical2"));
		if (aim.sqrMagnitude >= 0.1f && GameManager.started) {
			gunController.shoot();
		}
	}

	/// <summary>
	/// The killer is named by its object name. A kill counts once: damage to the dead is ignored.
	/// </summary>
	public void TakeDamage(int damage, string killerName, GameManager.killType killType) {
		if (dead) {
			return;
		}
		currentHealth -= damage;
		if (isEnemy) {
			GetComponent<Enemy>().GetShot();
		}
		if (currentHealth <= 0) {
			currentHealth = 0;
			Die(killerName, killType);
		}
	}

	void Die(string killerName, GameManager.killType killType) {
		dead = true;
		SetBodyActive(false);
		GetComponent<Animator>().SetBool("Dead", true);

		if (!GameManager.multiplayer) {
			if (isEnemy) {
				GetComponent<Enemy>().DisableSenses();
				// Enemies that kill each other or die by themselves still count toward the win,
				// without XP.
				GameManager.SPPlayerKilledEnemy(killerName == GameManager.localPlayerName ? killType : GameManager.killType.NONE);
			}
			else if (isLocalPlayer) {
				GameManager.SPPlayerDied(killerName);
				UIManager.Instance.showSinglePlayerDeathPanel(false, GameManager.kills, GameManager.xps);
			}
			return;
		}

		GameManager.PlayerKilled(killerName, gameObject.name, killType);
		if (isLocalPlayer) {
			Saver.saveScore("Deaths", Saver.getScore("Deaths") + 1);
			UIManager.Instance.showRespawningPanel(respawnTime, GameManager.goname, GameManager.kills, GameManager.deaths);
		}
		// Nothing is replicated, so each process brings its own player back, and the host the
		// others.
		if (isServer || isLocalPlayer) {
			StartCoroutine(Respawn());
		}
	}

	/// <summary>
	/// After respawnTime the player comes back at a random spawn point with full health and guns.
	/// </summary>
	IEnumerator Respawn() {
		yield return new WaitForSeconds(respawnTime);
		if (!GameManager.everyoneReady) {
			yield break;
		}
		GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("SpawnPoint");
		Transform spawnPoint = spawnPoints[Random.Range(0, spawnPoints.Length)].transform;
		transform.position = spawnPoint.position;
		transform.rotation = spawnPoint.rotation;
		DoPlayerRespawnProcess(false);
		if (isLocalPlayer) {
			UIManager.Instance.hideRespawningPanel();
		}
	}

	/// <summary>
	/// Brings the player back to life with full health and throwables. The local player gets its
	/// guns again (with the shotgun when shotgunAdvantage is set); others refill their ammo.
	/// </summary>
	public void DoPlayerRespawnProcess(bool shotgunAdvantage) {
		dead = false;
		cannotMove = false;
		SetBodyActive(true);
		GetComponent<Animator>().SetBool("Dead", false);
		refillHealth();
		throwableAmmo = maxThrowables;
		placedC4 = null;
		if (isLocalPlayer) {
			gunController.TriggerStart(shotgunAdvantage);
			UIManager.Instance.setThrowableAmmo(throwableAmmo);
		}
		else {
			gunController.refillAmmo();
		}
	}

	public void refillHealth() {
		currentHealth = maxHealth;
		UpdateHealthUI(currentHealth);
	}

	void SetBodyActive(bool active) {
		foreach (Collider bodyCollider in disableOnDeath) {
			bodyCollider.enabled = active;
		}
	}

	void UpdateHealthUI(int health) {
		if (isLocalPlayer && UIManager.Instance != null) {
			UIManager.Instance.setHealth(health, maxHealth);
		}
	}

	/*
	 * HUD buttons
	 */
	public void UserInputMelee() {
		if (dead || meleeCollider.activeSelf) {
			return;
		}
		GetComponent<Animator>().SetTrigger("Melee");
		StartCoroutine(MeleeCoroutine());
	}

	IEnumerator MeleeCoroutine() {
		meleeCollider.SetActive(true);
		yield return new WaitForSeconds(meleeAnimationDuration);
		meleeCollider.SetActive(false);
	}

	public void UserInputSwitchGun() {
		gunController.SwitchGun();
	}

	public void UserInputReload() {
		gunController.Reload();
	}

	/// <summary>
	/// Throws the saved throwable, a grenade or a C4, from the pool. A C4 waits for the blast
	/// button, and only one lies at a time.
	/// </summary>
	public void UserInputGrenade() {
		if (dead || throwableAmmo <= 0 || placedC4 != null) {
			return;
		}
		string throwable = Saver.getThrowableWeapon();
		GameObject thrown = ObjectPool.instance.GetObjectForType(throwable, false);
		thrown.transform.position = transform.position + transform.forward + Vector3.up;
		thrown.transform.rotation = transform.rotation;
		thrown.GetComponent<Rigidbody>().velocity = transform.forward * throwSpeed;
		throwableAmmo--;
		UIManager.Instance.setThrowableAmmo(throwableAmmo);

		C4Explode c4 = thrown.GetComponent<C4Explode>();
		if (c4 != null) {
			c4.localPlayer = this;
			placedC4 = c4;
			UIManager.Instance.ShowBlastButton();
		}
		else {
			thrown.GetComponent<GrenadeExplode>().localPlayer = this;
		}
	}

	public void UserInputExplodeC4() {
		if (placedC4 != null) {
			placedC4.Explode();
			placedC4 = null;
		}
	}

	/// <summary>
	/// An explosion of this player's throwable hit the player or enemy with this object name.
	/// </summary>
	[Command]
	public void CmdGrenadeHitSomePlayer(string playerName, int damage, Vector3 explosionPosition) {
		Player victim;
		if (!GameManager.players.TryGetValue(playerName, out victim)) {
			return;
		}
		// Enemies are not hurt by each other's explosions.
		if (isEnemy && victim.isEnemy) {
			return;
		}
		victim.TakeDamage(damage, gameObject.name, GameManager.killType.EXPLOSIONKILL);
	}
}
