/*
 * Fires a gun's projectiles and plays its effects. The aim point comes from a PerFrameRaycast,
 * which SetRaycaster shares with the laser scope. plainOldShoot jitters that point, spawns a
 * pooled bullet aimed at it, adds four angled bullets for shotguns, and plays the muzzle flash, a
 * randomised sound and shell ejection. Awake records the starting damage so it survives later
 * changes to perBulletDamage.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Gun : MonoBehaviour {
    public string gunName; //Used to play anims
    public bool isLocalPlayer;
    public Transform leftHandPosition;
    public GunTypes gunType;
    public Transform bulletRaycaster; //where we fire the courtesy visual bullet from
    public ParticleSystem[] muzzleFlash;
    public Projectile projectile;
    public Transform shell;
    public Transform shellEjector;
    [Header("Shells")]
    public bool ejectShells = true;

    public Animator animator;
    private AudioSource audioSource;

    public LaserScope laserScopeScript;
    public PerFrameRaycast raycaster;
    public bool isEnemy;

    [Header("UI Options")]
    public Sprite gunIcon;

    public float gunRange = 100f;
    public float msBetweenShots = 100f;
    public float muzzleVelocity = 35f;
    public float aimError = 1f;
    /// <summary>
    /// Multiplies the random per-axis aim offset, so a value of 0 removes the spread entirely.
    /// </summary>
    public float tenMinusDifficulty = 1f;
    public int perBulletDamage = 1;
    /// <summary>
    /// perBulletDamage as the gun was made, before an enemy's multiplier.
    /// </summary>
    public int basePerBulletDamage { get; private set; }

    [Header("Audio Clips")]
    public AudioClip sound;

    public AudioClip reloadingSound;
    public AudioClip noAmmoSound;

    [Header("Ammo Amount")]
    public int projectilesPerMag;

    public int maxMags;
    public int remainingMags;
    private int projectilesRemainingInMag;
    private bool isReloading;
    public Player localPlayer;
    private float nextShotTime;
    public bool checkCollision;
    public bool lazerOn = true;

    public float reloadingTime = 2f;

    private Animation animation;

    void Awake() {
        // Awake runs once per instance, unlike OnEnable, so this value is not overwritten when the
        // gun is re-enabled after perBulletDamage has changed.
        basePerBulletDamage = perBulletDamage;
    }

    void OnEnable() {
        audioSource = GetComponent<AudioSource>();
        animation = GetComponent<Animation>();
        // Sets the laser from lazerOn each time the gun is enabled, always passing isEnemy as
        // false.
        ToggleLazer(lazerOn, false);
    }

    public void ToggleLazer(bool lazerOn, bool isEnemy) {
        if (lazerOn) {
            laserScopeScript.showLazer(isEnemy);
        }
        else {
            laserScopeScript.hideLazer(isEnemy);
        }
    }

    public void plainOldShoot() {
        TriggerShootAnim();

        var bullet = ObjectPool.instance.GetObjectForType("Bullet", false);
        bullet.transform.position = bulletRaycaster.position;

        Vector3 lookAtPos;
        if (isEnemy)
            lookAtPos = raycaster.GetOneShotInfo().point;
        else
            lookAtPos = raycaster.GetHitInfo().point;

        // Each axis gets its own offset of up to aimError times tenMinusDifficulty. With both at
        // 1, a point at (10, 0, 5) can land anywhere from (9, -1, 4) to (11, 1, 6).
        Vector3 errorAdjustedSpawn = new Vector3(lookAtPos.x + Random.Range(-aimError, aimError) * tenMinusDifficulty,
            lookAtPos.y + Random.Range(-aimError, aimError) * tenMinusDifficulty,
            lookAtPos.z + Random.Range(-aimError, aimError) * tenMinusDifficulty);

        //We basically aim just when we fire the bullet
        bullet.transform.LookAt(errorAdjustedSpawn);
        Projectile bulletProperties = bullet.GetComponent<Projectile>();
        bulletProperties.localPlayer = localPlayer;
        bulletProperties.damage = perBulletDamage;
        bulletProperties.isEnemy = isEnemy;
        bulletProperties.checkCollision = checkCollision;
        bulletProperties.setSpeed(muzzleVelocity);
        bulletProperties.range = gunRange;

        // muzzleFlash must hold at least one system, and shotguns also use index 1.
        if (!muzzleFlash[0].isPlaying)
            muzzleFlash[0].Play();

        //Each trigger we cause 5 bullets, 1 from regular gun,
        //4 courtesy visual bullets to make it looks like shotgun fires more than one bullet
        if (gunType == GunTypes.SHOTGUN) {
            muzzleFlash[1].Play(); //shotgun has different particles in muzzle flash
            // The extra bullets share the jittered target and get the same damage and collision
            // settings as the main bullet. They are fanned at 20, 10, -10 and -20 degrees.
            spawnAndFireBullet(errorAdjustedSpawn, 20);
            spawnAndFireBullet(errorAdjustedSpawn, 10);
            spawnAndFireBullet(errorAdjustedSpawn, -10);
            spawnAndFireBullet(errorAdjustedSpawn, -20);
        }

        //Play sound
        audioSource.pitch = Random.Range(.8f, 1.2f);
        audioSource.volume = Random.Range(.8f, 1f);
        GameUtils.playSound(sound, audioSource);

        if (ejectShells) {
            //Eject bullet shell
            var shell = ObjectPool.instance.GetObjectForType("Shell", false);
            shell.transform.position = shellEjector.transform.position;
            shell.transform.rotation = shellEjector.transform.rotation;
        }
    }

    //Spawns a bullet and rotates it by the passed in angle
    private void spawnAndFireBullet(Vector3 target, float angle) {
        var bullet = ObjectPool.instance.GetObjectForType("Bullet", false);
        bullet.transform.position = bulletRaycaster.position;
        bullet.transform.LookAt(target);
        // This rotates about the bullet's own up axis after LookAt, so the angle turns it sideways
        // relative to its aim. A value of 20 degrees swings it to the right of the main shot.
        bullet.transform.Rotate(Vector3.up, angle);
        Projectile bulletProperties = bullet.GetComponent<Projectile>();
        bulletProperties.localPlayer = localPlayer;
        bulletProperties.damage = perBulletDamage;
        bulletProperties.isEnemy = isEnemy;
        bulletProperties.checkCollision = checkCollision;
        bulletProperties.setSpeed(muzzleVelocity);
        bulletProperties.range = gunRange;
    }

    public void PlayNoAmmoSound() {
        GameUtils.playSound(noAmmoSound, audioSource);
    }

    public void PlayReloadingSound() {
        GameUtils.playSound(reloadingSound, audioSource);
    }

    private void TriggerShootAnim() {
        animator.SetTrigger("Shoot");
        // A missing legacy Animation component leaves animation null, and the resulting exception
        // is swallowed. The Animator trigger, which was already set, still fires, and the shot
        // goes on.
        try {
            animation.Play();
        }
        catch (System.Exception) {
            //fail silently
        }
    }

    public void SetRaycaster(PerFrameRaycast raycaster) {
        // The laser scope and the gun use the same raycaster, so the drawn laser and the aim point
        // come from one source.
        laserScopeScript.raycast = raycaster;
        this.raycaster = raycaster;
    }
}
