/*
 * Manages a character's two weapon slots, equips one of them, and tracks its ammunition. Enemies
 * pick their guns from the Player component in Start. The local player waits until
 * GameManager.everyoneReady and then picks saved guns, falling back to the Player defaults. An
 * equip goes through a server command and a client RPC, so every client returns the old gun to the
 * ObjectPool and takes the new one from it by name. Ammo and magazine counts are SyncVars whose
 * hooks refresh the owner's HUD, and shoot enforces the fire rate and starts a reload when the
 * magazine is empty.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
[RequireComponent(typeof(Animator))]
public class GunController : NetworkBehaviour {
	/// <summary>
	/// The equipped gun is moved to this transform's position and rotation and becomes its child.
	/// </summary>
	public Transform weaponPosition;
	/// <summary>
	/// Handed to every newly equipped gun through SetRaycaster.
	/// </summary>
	public PerFrameRaycast raycaster;
	public Gun primaryGun;
	public Gun secondaryGun;
	public AudioClip equipSoundEffect;
	public AudioSource audioSource;
	private Animator animator;

	/// <summary>
	/// The gun instance taken from the pool; it stays null until the first equip completes.
	/// </summary>
	public Gun equippedGun;
	public bool isEnemy;
	/// <summary>
	/// When the synced value changes, the hook receives the new value and shows it on the owner's
	/// HUD.
	/// </summary>
	[SyncVar(hook="UpdateAmmoUI")]
	public int remainingAmmo;
	[SyncVar(hook="UpdateMagsUI")]
	public int remainingMags;
	public float equipGunDuration = 1.5f;
	private float nextShotTime;
	/// <summary>
	/// Stored in milliseconds and copied from the gun at each equip; shoot divides it by 1000.
	/// </summary>
	private float msBetweenShots;
	/// <summary>
	/// While true, both shoot and Reload do nothing.
	/// </summary>
	private bool isReloading;
	IKControl ikControl;
	/// <summary>
	/// Selects the slot in use: 0 is primaryGun and 1 is secondaryGun.
	/// </summary>
	public int currentGun = 0;

	/*
	 * external calls
	 */
	public void Reload(){
		if (equippedGun != null && !isReloading) {
			BeginReload ();
		}
	}

	/// <summary>
	/// Works like ModifiedStart, except that a non-enemy always gets GunDatabase's biggestShotgun
	/// as primary and the saved primary is ignored.
	/// </summary>
	private void ModifiedStartWithShotgun(){
		if (gameObject.tag != "Enemy") {
			primaryGun = GunDatabase.instance.biggestShotgun;
			// An empty saved name means no choice was stored, so the Player's starting gun is
			// used.
			if (Saver.getSecondaryWeapon () == string.Empty) {
				this.secondaryGun = GetComponent<Player>().startingSecondaryGun;
			} else {
				this.secondaryGun = GunDatabase.instance.GetGun(Saver.getSecondaryWeapon());
			}
		}else{
			this.primaryGun = GetComponent<Player>().startingPrimaryGun;
			this.secondaryGun = GetComponent<Player> ().startingSecondaryGun;
			isEnemy = true;
		}
		ikControl = GetComponent<IKControl>();
		animator = GetComponent<Animator> ();
		if (primaryGun != null) {
			currentGun = 0;
			print ("Gonna cmdequipgun("+primaryGun.name+")");
			// Goes to the server, which relays it as an RPC so that every client equips the same
			// gun.
			CmdEquipGun (primaryGun.name);
		}
		if (secondaryGun != null) {
			// The HUD's secondary slot shows whichever gun is not in hand.
			UIManager.Instance.setSecondaryGunIcon (secondaryGun.gunIcon);
		}
	}

	private void ModifiedStart(){
		if (gameObject.tag != "Enemy") {
			if (Saver.getPrimaryWeapon () == string.Empty) {			
				this.primaryGun = GetComponent<Player>().startingPrimaryGun;
			} else {
				this.primaryGun = GunDatabase.instance.GetGun (Saver.getPrimaryWeapon ());
			}
			if (Saver.getSecondaryWeapon () == string.Empty) {
				this.secondaryGun = GetComponent<Player>().startingSecondaryGun;
			} else {
				this.secondaryGun = GunDatabase.instance.GetGun(Saver.getSecondaryWeapon());
			}
		}else{
			this.primaryGun = GetComponent<Player>().startingPrimaryGun;
			this.secondaryGun = GetComponent<Player> ().startingSecondaryGun;
			isEnemy = true;
		}
		ikControl = GetComponent<IKControl> ();
		animator = GetComponent<Animator> ();
		if (primaryGun != null) {
			currentGun = 0;
			print ("Gonna cmdequipgun("+primaryGun.name+")");
			CmdEquipGun (primaryGun.name);
		}
		if (secondaryGun != null) {
			UIManager.Instance.setSecondaryGunIcon (secondaryGun.gunIcon);
		}
	}

	/// <summary>
	/// Runs only on the owning client, and enemies are skipped here because Start equips them.
	/// </summary>
	public override void OnStartLocalPlayer(){
		if (gameObject.tag != "Enemy") {
			StartCoroutine (DelayedStartWaitForCharacterGenerated ());
		}
	}

	IEnumerator DelayedStartWaitForCharacterGenerated(){
		print ("GameManager.everyoneReady is " + GameManager.everyoneReady);
		// Polls once per frame until the flag is set.
		while (!GameManager.everyoneReady) {
			print ("GameManager.everyoneReady is " + GameManager.everyoneReady);
			yield return null;
		}
		if (tag != "Enemy") {
			print ("triggered guncontroller.start on player");
		}
		TriggerStart (false);
		yield return null;
	}

	/// <summary>
	/// Components are cached for every character, but only enemies equip here; players are equipped
	/// later through TriggerStart.
	/// </summary>
	void Start () {
		ikControl = GetComponent<IKControl> ();
		animator = GetComponent<Animator> ();
		if (gameObject.tag != "Enemy") {
			return;
		}
		this.primaryGun = GetComponent<Player>().startingPrimaryGun;
		this.secondaryGun = GetComponent<Player> ().startingSecondaryGun;
		isEnemy = true;
		if (primaryGun != null) {
			currentGun = 0;
			CmdEquipGun (primaryGun.name);
		}
		if (secondaryGun != null) {
			UIManager.Instance.setSecondaryGunIcon (secondaryGun.gunIcon);
		}
	}

	/// <summary>
	/// Passing true gives the shotgun loadout, and false gives the normal loadout.
	/// </summary>
	public void TriggerStart(bool shotgunAdvantage){
		if (shotgunAdvantage) {
			ModifiedStartWithShotgun ();
		} else {
			ModifiedStart ();
		}
	}

	/// <summary>
	/// Equips the gun only on this machine, without a network command; on the owner it also stores
	/// the equipped gun in the slot currently in use.
	/// </summary>
	public void pickedUpGun(string gunName){
		equipGun (gunName);
		if(isLocalPlayer){
			if (currentGun == 0) {
				primaryGun = equippedGun;
			} else {
				secondaryGun = equippedGun;
			}
		}
	}

	/// <summary>
	/// Toggles between the slots. It does nothing if the other slot is empty or the Player is dead.
	/// For example, with currentGun 0 and a secondary set, it sets currentGun to 1, equips the
	/// secondary over the network and shows the primary's icon as the secondary.
	/// </summary>
	public void SwitchGun(){
		if (currentGun == 0) {
			if (secondaryGun == null) {
				return;
			} else {
				if (!GetComponent<Player> ().dead) {
					currentGun = 1;
					CmdEquipGun(secondaryGun.name);
					UIManager.Instance.setSecondaryGunIcon (primaryGun.gunIcon);
				}
			}
		} else {
			if (primaryGun == null) {
				return;
			} else {
				if (!GetComponent<Player> ().dead) {
					currentGun = 0;
					CmdEquipGun(primaryGun.name);
					UIManager.Instance.setSecondaryGunIcon (secondaryGun.gunIcon);
				}
			}
		}
	}

	[Command]
	void CmdEquipGun (string gunName){
		RpcEquipGun (gunName);
	}

	[ClientRpc]
	void RpcEquipGun(string gunName){
		print("rpcequipgun for"+gameObject.name+" for gun "+gunName);
		equipGun (gunName);
	}

	IEnumerator SwitchGunCoroutine(){
		if (currentGun == 0) {
			if (secondaryGun == null) {
				yield break;				
			} else {
				animator.SetTrigger ("equip");
				ikControl.ikActive = false;
				equippedGun.ToggleLazer (false, isEnemy);
				isReloading = true;
				yield return new WaitForSeconds (equipGunDuration);
				isReloading = false;
				ikControl.ikActive = true;
				if (!GetComponent<Player> ().dead) {
					currentGun = 1;
					equipGun (secondaryGun);
				}
			}
		} else {
			if (primaryGun == null) {
				yield break;
			} else {
				animator.SetTrigger ("equip");
				ikControl.ikActive = false;
				equippedGun.ToggleLazer (false, isEnemy);
				yield return new WaitForSeconds (equipGunDuration);
				ikControl.ikActive = true;
				if (!GetComponent<Player> ().dead) {
					currentGun = 0;
					equipGun (primaryGun);
				}
			}
		}
		yield return null;
	}
	/// <summary>
	/// The shot timer is reset whenever the cooldown has passed, even if the shot is then blocked
	/// by reloading. An empty magazine starts a reload instead of firing.
	/// </summary>
	public void shoot(){
		if (equippedGun != null){
			if (Time.time > nextShotTime) {
				// For example, with 100 ms between shots and Time.time at 5, the next shot is
				// allowed after 5.1.
				nextShotTime = Time.time + msBetweenShots / 1000f;
				if (!isReloading) {
					if(remainingAmmo>0){					
						remainingAmmo = remainingAmmo - 1;
						equippedGun.plainOldShoot ();					
					}else{
						BeginReload ();						
					}
				}
			}
		}
	}
	/*
	 * Reloading and ammo
	 */
	public void BeginReload(){
		if (remainingMags > 0) {
			remainingMags = remainingMags - 1;
			StartCoroutine (AnimateReload ());		
		} else {
			equippedGun.PlayNoAmmoSound ();
		}
	}
	IEnumerator AnimateReload(){
		isReloading = true;
		animator.SetTrigger ("Reload");
		UpdateUIStartReload ();
		if (audioSource.isPlaying) {
			// Waits for the rest of the clip that is playing (its length minus the play position)
			// so the reload sound does not overlap it.
			yield return new WaitForSeconds (audioSource.clip.length-audioSource.time);
		}
		equippedGun.PlayReloadingSound ();
		yield return new WaitForSeconds (equippedGun.reloadingTime);
		// The magazine is filled completely, and any rounds left in it before the reload are
		// replaced, not added to.
		remainingAmmo = equippedGun.projectilesPerMag;
		UpdateUIFinishReload ();
		isReloading = false;
	}

	[Command]
	void CmdDecreaseAmmo(){
		remainingAmmo = remainingAmmo-1;
	}

	[Command]
	void CmdRefillAmmo(int ammo){
		if (equippedGun == null) {
			return;
		}
		// For example, a request for 50 rounds on a 30-round gun sets 30, and -5 sets 0.
		remainingAmmo = Mathf.Clamp (ammo, 0, equippedGun.projectilesPerMag);
	}

	[Command]
	void CmdRefillMags(int mags){
		if (equippedGun == null) {
			return;
		}
		remainingMags = Mathf.Clamp (mags, 0, equippedGun.maxMags);
	}

	/// <summary>
	/// Runs on every equip, so a newly equipped gun always starts with a full magazine and maxMags.
	/// </summary>
	public void refillAmmo(){
		if (equippedGun != null) {
			remainingAmmo = equippedGun.projectilesPerMag;
			remainingMags = equippedGun.maxMags;
			GameUtils.playSound (equipSoundEffect, audioSource);
		}
	}

	/// <summary>
	/// If the pool refuses the old gun, it is destroyed. When the pool already exists,
	/// StartCoroutine runs WaitForObjectPool up to its first yield at once, so the new gun is in
	/// place before this method returns; otherwise the equip waits for the pool.
	/// </summary>
	public void equipGun(string gunPrefabName){
		if (equippedGun != null) {
			if(!ObjectPool.instance.PoolObject(equippedGun.gameObject)){
				Destroy (equippedGun.gameObject);
			}
		}

		StartCoroutine (WaitForObjectPool (gunPrefabName));
	}

	private IEnumerator WaitForObjectPool(string gunPrefabName){
		while (ObjectPool.instance == null) {
			yield return null;
		}
		GameObject newObject = ObjectPool.instance.GetObjectForType(gunPrefabName,false);
		EquipGunCommon (newObject);
		yield return null;
	}

	public void equipGun(Gun newGun){
		if (equippedGun != null) {
			if(!ObjectPool.instance.PoolObject(equippedGun.gameObject)){
				Destroy (equippedGun.gameObject);
			}
		}
		// The GameObject's name is used as the pool key.
		StartCoroutine (WaitForObjectPool (newGun.gameObject.name));
	}

	/// <summary>
	/// Takes a pooled gun object and places it at weaponPosition, connects its raycaster, IK hand
	/// target and animator, refills the ammo and copies the fire rate. It then sets up ownership
	/// and damage for the owner or for an enemy.
	/// </summary>
	private void EquipGunCommon(GameObject newObject){
		newObject.transform.position = weaponPosition.position;
		newObject.transform.rotation = weaponPosition.rotation;
		equippedGun = newObject.GetComponent<Gun>();
		equippedGun.transform.parent = weaponPosition;
		equippedGun.SetRaycaster (raycaster);
		if (ikControl != null) {
			// The left hand follows the gun's grip point; a gun without a grip point switches IK
			// off.
			if (equippedGun.leftHandPosition != null) {
				ikControl.leftHandObj = equippedGun.leftHandPosition;
				ikControl.ikActive = true;
			} else {
				ikControl.ikActive = false;
			}
		}
		refillAmmo();
		msBetweenShots = equippedGun.msBetweenShots;
		equippedGun.animator = GetComponent<Animator>();
		// Tells the Animator which weapon pose to use.
		GetComponent<Animator> ().SetFloat ("WeaponNumber", GetWeaponNumber(equippedGun.gunType));
		isEnemy = this.tag == "Enemy";
		// Only the owner's copy and enemies get collision checks and a Player reference; copies of
		// another player's gun leave these fields unchanged.
		if (isLocalPlayer || isEnemy) {
			equippedGun.localPlayer = GetComponent<Player> ();
			equippedGun.isEnemy = isEnemy;
			equippedGun.checkCollision = true;
			if (isEnemy) {
				// The gun's own damage is scaled by the global multiplier, rounded, and kept at least
				// 1; e.g. 3 x 0.2 = 0.6 rounds to 1.
				equippedGun.tenMinusDifficulty = 10 - GetComponent<Enemy> ().difficulty;
				equippedGun.perBulletDamage = Mathf.RoundToInt(equippedGun.basePerBulletDamage * GameManager.bulletDamageMultiplier);
				if(equippedGun.perBulletDamage<1)
					equippedGun.perBulletDamage = 1;
				equippedGun.ToggleLazer (false, isEnemy);
				// Both the gun and the controller get 100 magazines.
				equippedGun.remainingMags = 100;
				remainingMags = 100;

				equippedGun.isLocalPlayer = false;
			} else {
				equippedGun.isLocalPlayer = true;
				// A pooled gun that an enemy held comes back with its own damage and aim.
				equippedGun.perBulletDamage = equippedGun.basePerBulletDamage;
				equippedGun.tenMinusDifficulty = 1f;
				StopCoroutine (DelayedSetUI ());
				StartCoroutine (DelayedSetUI ());
			}
		}
	}
	/// <summary>
	/// Waits for the UIManager to exist and then shows the icon, a full magazine and the magazine
	/// count; these match the values refillAmmo has just set.
	/// </summary>
	private IEnumerator DelayedSetUI(){
		while (UIManager.Instance == null) {
			yield return null;
		}
		UIManager.Instance.setGunIcon (equippedGun.gunIcon);
		UIManager.Instance.setAmmo (equippedGun.projectilesPerMag);
		UIManager.Instance.setMags (remainingMags);
		yield return null;
	}

	void UpdateAmmoUI(int Ammo){
		if (isLocalPlayer) {
			UIManager.Instance.setAmmo (Ammo);
		}
	}

	void UpdateMagsUI(int Mags){
		if (isLocalPlayer) {
			UIManager.Instance.setMags (Mags);
		}
	}

	void UpdateUIStartReload(){
		if (isLocalPlayer) {
			UIManager.Instance.startReload ();
		}
	}

	void UpdateUIFinishReload(){
		if (isLocalPlayer) {
			UIManager.Instance.finishReload ();
		}
	}

	/// <summary>
	/// Maps PISTOL to 0, RIFLE to 1 and SHOTGUN to 2, and any other type to the rifle value 1. The
	/// value is a float because the Animator parameter takes one.
	/// </summary>
	private float GetWeaponNumber(GunTypes gunType){
		switch (gunType) {
		case GunTypes.PISTOL:
			return 0;
		case GunTypes.RIFLE:
			return 1;
		case GunTypes.SHOTGUN:
			return 2;
		default:
			return 1;
		}
	}

}
