/*
 * Drives an enemy through a state machine. Update acts on the current state each frame,
 * OnStateChange runs entry actions and swaps coroutines, and trigger helpers for hearing, chase,
 * rampage and cover call in through the public event methods. Sight is a raycast from the head,
 * and each successful check stamps lastSightTime, which the timeouts in RAMPAGE and the cover
 * states compare against. A random factor, refreshed on a repeating invoke, gates shooting against
 * difficulty, selects RAMPAGE sub-actions and allows melee. Setup in Start runs only once player
 * is assigned, and InitializeEnemy assigns it and calls Start again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(Player))]
[RequireComponent(typeof(NavMeshAgent))]
public class Enemy : MonoBehaviour
{
    public SpeechBubble speechBubble;
    /// <summary>
    /// Seconds since the last successful sight check after which RAMPAGE gives up and chases. The
    /// cover states allow 8 more seconds.
    /// </summary>
    public float runIfOutOfSightFor = 5f;
    public LayerMask enemySightLayerMask;
    public EnemyVoice enemyVoice;
    [Range(1.0f, 10.0f)]
    public int difficulty = 5;
    public Transform player;
    public Transform target;
    public Transform headTransform;
    public CoverRange coverRange;

    public enum EnemyStates
    {
        UNAWARE, CHASEPLAYER, RAMPAGE, LOOKFORPLAYER, RUNTOCOVER, STRAFETOCOVER, RUNUNTILINSIGHT
    }
    public EnemyStates currentState;
    public float walkSpeed;
    public float runSpeed;
    /// <summary>
    /// Compared with the squared distance to the player, so a 2-unit reach needs a value of 4.
    /// </summary>
    public float meleeDistanceThreshold;
    public Vector3 playerLastKnownPosition;
    public NavMeshAgent pathfinder;
    Animator animator;
    AudioSource audioSource;
    GunController gunController;
    Player thisPlayer;
    float initialSpeed;
    int baseMeleeDamage;
    public Vector3 initialPosition;
    public Quaternion initialRotation;
    /// <summary>
    /// Compared with a squared distance, so 3 means a radius of about 1.73 units.
    /// </summary>
    float initialPositionDistanceThreshold = 3f;
    /// <summary>
    /// Runs from 0 to 9 and is refreshed by setRandomFactor. RunTowardsPlayerUntilInSight forces it
    /// to 0 until the next refresh.
    /// </summary>
    int randomInt;
    bool randomIsNew;
    /// <summary>
    /// Yaw of the camera rig captured in Start, used to express agent velocity relative to the
    /// screen for the animator.
    /// </summary>
    Quaternion screenMovementSpace;
    Vector3 screenMovementForward;
    Vector3 screenMovementRight;


    [Header("Components To Disable On Death")]
    public GameObject[] componentsToDisableOnDeath;

    [Header("Animator Parameters")]
    public string horizontalParameter;
    public string verticalParameter;
    /// <summary>
    /// Holds the time of the last cached sight refresh and is also reset on entering RAMPAGE, so
    /// rampageInSight is recomputed at most once per 0.5 s.
    /// </summary>
    float rampageStartTime, rampageSightCheckingInterval = 0.5f;
    bool rampageInSight = true;
    float sqrDstToPlayer;
    float lastMeleeTime;
    float lastSightTime;
    float minIntervalBetweenMelees = 3f;
    /// <summary>
    /// False while strafing, so RunToCover keeps the enemy facing the player instead of its path.
    /// </summary>
    bool updateRotation = true;
    Vector3 PrevPosition;
    Vector3 currentPathfinderVelocity;
    Vector3 appropriateCoverPoint;
    Vector3 FrameVelocity;
    Vector3 currFrameVelocity;
    float velocityMagnitude;
    Vector3 prevPos;
    Vector3 currVel;
    float positionChangeMagnitude;


    /// <summary>
    /// Replaces any running coroutine with a sight poll that chases once the player is seen. The
    /// state is left unchanged until then.
    /// </summary>
    public void heardPlayer()
    {
        StopAllCoroutines();
        StartCoroutine(LookForPlayerInSight());
    }
    /// <summary>
    /// An unaware enemy ignores the player leaving the hearing trigger. Any other state restarts
    /// the chase.
    /// </summary>
    public void playerRunningAway()
    {
        if (currentState == EnemyStates.UNAWARE)
        {
            return;
        }
        else
        {
            ChasePlayer();
        }
    }
    /// <summary>
    /// Coroutines are stopped even when the enemy then returns early. When aware, it switches to
    /// LOOKFORPLAYER and walks to the player's current spot, and Update then watches for arrival or
    /// sight.
    /// </summary>
    public void playerRanAway()
    {
        StopAllCoroutines();
        if (currentState == EnemyStates.UNAWARE || currentState == EnemyStates.LOOKFORPLAYER)
        {
            return;
        }
        else
        {
            OnStateChange(EnemyStates.LOOKFORPLAYER);
            // Must be set before the walk starts, because WalkToPlayerLastPosition reads it.
            playerLastKnownPosition = player.position;
            WalkToPlayerLastPosition();
        }
    }
    /// <summary>
    /// Stores the unscaled melee damage once, so repeated InitializeEnemy calls scale from the
    /// original value instead of compounding.
    /// </summary>
    void Awake()
    {
        baseMeleeDamage = GetComponent<Player>().meleeCollider.GetComponent<MeleeHandler>().damage;
    }
    /// <summary>
    /// Scales the enemy's own melee damage by the global multiplier and clamps it to at least 1.
    /// For example, 10 * 0.05 = 0.5 rounds to 0 and becomes 1.
    /// </summary>
    public void InitializeEnemy(Transform player, int difficulty)
    {

        this.player = player;
        this.difficulty = difficulty;
        thisPlayer = GetComponent<Player>();
        thisPlayer.meleeCollider.GetComponent<MeleeHandler>().damage = Mathf.RoundToInt(baseMeleeDamage * GameManager.bulletDamageMultiplier);
        if (thisPlayer.meleeCollider.GetComponent<MeleeHandler>().damage < 1)
            thisPlayer.meleeCollider.GetComponent<MeleeHandler>().damage = 1;
        // Reruns setup now that player is set, because Start skips everything while player is
        // null.
        Start();

    }
    void Start()
    {
        if (player != null)
        {
            animator = GetComponent<Animator>();
            gunController = GetComponent<GunController>();
            thisPlayer = GetComponent<Player>();
            pathfinder = GetComponent<NavMeshAgent>();
            audioSource = GetComponent<AudioSource>();
            thisPlayer.isEnemy = true;
            gunController.isEnemy = true;
            initialSpeed = pathfinder.speed;
            initialPosition = transform.position;
            initialRotation = transform.rotation;
            playerLastKnownPosition = player.position;
            target = player;
            // Uses the yaw of the main camera's parent, so that camera needs a parent. Pitch and
            // roll are dropped.
            screenMovementSpace = Quaternion.Euler(0f, Camera.main.transform.parent.eulerAngles.y, 0f);
            screenMovementForward = screenMovementSpace * Vector3.forward;
            screenMovementRight = screenMovementSpace * Vector3.right;
            // Cancels an earlier repetition, so a second Start call does not run two timers.
            if (IsInvoking("setRandomFactor"))
            {
                CancelInvoke("setRandomFactor");
            }
            // The repeat interval is drawn once, between 0.8 and 2 s, so each enemy reshuffles at
            // its own steady rate.
            InvokeRepeating("setRandomFactor", 0f, UnityEngine.Random.Range(0.8f, 2f));
        }

    }

    void Update()
    {
        // While the game has not started, or this character is dead or unable to move, the agent
        // is pinned to its own position and the animator is zeroed.
        if (!GameManager.started || thisPlayer.dead || thisPlayer.cannotMove)
        {
            if (pathfinder != null && pathfinder.enabled)
            {
                pathfinder.SetDestination(transform.position);
            }
            if (animator != null)
            {
                animator.SetFloat(horizontalParameter, 0f);
                animator.SetFloat(verticalParameter, 0f);
            }
            return;
        }
        switch (currentState)
        {
            case EnemyStates.UNAWARE:

                break;
            case EnemyStates.CHASEPLAYER:
                // This state only checks for melee here. Movement comes from the
                // RunToPlayerAndShoot coroutine.
                DoMeleeIfNear(EnemyStates.RAMPAGE);
                break;
            case EnemyStates.LOOKFORPLAYER:
                // Sight is refreshed at most every 0.5 s, and between checks the cached result
                // decides.
                if (Time.time > rampageStartTime + rampageSightCheckingInterval)
                {
                    rampageStartTime = Time.time;
                    rampageInSight = IsPlayerInSight();
                }
                if (rampageInSight)
                {
                    OnStateChange(EnemyStates.RAMPAGE);
                }
                // A path that is computed and walked to its end is taken as having arrived at the
                // last known position.
                else if (!pathfinder.pathPending && pathfinder.remainingDistance <= pathfinder.stoppingDistance) //If we've arrived at our last known position but didn't see the player
                {
                    OnStateChange(EnemyStates.UNAWARE);
                }
                break;
            case EnemyStates.RAMPAGE://In rampage
                // Falls back to a chase when the player has gone unseen too long. With the player
                // last seen at 10 s and a limit of 5 s, this fires just after 15 s.
                if (Time.time > lastSightTime + runIfOutOfSightFor)
                {
                    StopEverythingAndGoToPlayerAndShoot();
                    return;
                }
                transform.LookAt(player);
                DoMeleeIfNear(EnemyStates.RAMPAGE);
                if (Time.time > rampageStartTime + rampageSightCheckingInterval) //refresh rampageInSight
                {
                    rampageStartTime = Time.time;
                    rampageInSight = IsPlayerInSight();
                }
                // Curses are attempted only after a shot, and the bubble appears only if
                // EnemyVoice actually played a line.
                if (rampageInSight && difficulty > randomInt)
                {
                    gunController.shoot();
                    if (EnemyVoice.instance.PlayVoice(audioSource, EnemyVoice.DialogueType.Curses, gameObject.name))
                    {
                        speechBubble.ShowSpeechBubble(SpeechBubble.SpeechBubbleMode.SHOOT);
                    }
                }
                // The factor picks a sub-action every frame. Values 0 and 6 walk, 1 and 7 stand
                // still, 2 and 8 strafe to cover, 3 and 9 run to cover, and 4 and 5 set target to
                // a random cover point. Only the cover choices leave RAMPAGE.
                switch (randomInt % 6)
                {
                    case 0:
                        pathfinder.speed = walkSpeed;
                        break;
                    case 1:
                        pathfinder.speed = 0f;
                        break;
                    case 2:
                        // Cover is chosen only if an immediate, uncached raycast sees the player.
                        // Otherwise the enemy closes in until it does.
                        if (!IsPlayerInSight())
                        {
                            OnStateChange(EnemyStates.RUNUNTILINSIGHT);
                        }
                        else
                            OnStateChange(EnemyStates.STRAFETOCOVER);
                        break;
                    case 3:
                        if (!IsPlayerInSight())
                        {
                            OnStateChange(EnemyStates.RUNUNTILINSIGHT);
                        }
                        else
                            OnStateChange(EnemyStates.RUNTOCOVER);
                        break;
                    case 4:
                        target = coverRange.RandomCoverPoint();
                        break;
                    case 5:
                        target = coverRange.RandomCoverPoint();
                        break;
                    default:
                        break;
                }
                break;

            case EnemyStates.RUNTOCOVER:
                // Cover states tolerate 8 s more out of sight than RAMPAGE before switching to a
                // chase.
                if (Time.time > lastSightTime + runIfOutOfSightFor + 8f)
                {
                    StopEverythingAndGoToPlayerAndShoot();
                    return;
                }
                break;
            case EnemyStates.STRAFETOCOVER:
                if (EnemyVoice.instance.PlayVoice(audioSource, EnemyVoice.DialogueType.Curses, gameObject.name))
                {
                    speechBubble.ShowSpeechBubble(SpeechBubble.SpeechBubbleMode.ALERT);
                }
                if (Time.time > lastSightTime + runIfOutOfSightFor + 8f)
                {
                    StopEverythingAndGoToPlayerAndShoot();
                    return;
                }
                DoMeleeIfNear(EnemyStates.STRAFETOCOVER);
                // Shooting while strafing uses the same difficulty gate and cached sight check as
                // RAMPAGE.
                if (difficulty > randomInt)
                {
                    if (Time.time > rampageStartTime + rampageSightCheckingInterval) //refresh rampageInSight
                    {
                        rampageStartTime = Time.time;
                        rampageInSight = IsPlayerInSight();
                    }
                    if (rampageInSight)
                    {
                        gunController.shoot();
                    }
                }
                break;
            case EnemyStates.RUNUNTILINSIGHT:

                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Feeds screen-relative agent velocity to the animator. The animator is null until Start has
    /// run with a player.
    /// </summary>
    public void FixedUpdate()
    {
        if (animator == null)
        {
            return;
        }

        Vector3 velocity = GetScreenSpaceVelocity();
        animator.SetFloat(horizontalParameter, velocity.x);
        animator.SetFloat(verticalParameter, velocity.z);
    }
    /// <summary>
    /// Replaces all coroutines with UpdatePath, which re-aims the agent at target every 0.5 s until
    /// target is null.
    /// </summary>
    public void StartConstantPathfinding()
    {
        StopAllCoroutines();
        StartCoroutine(UpdatePath());
    }
    /// <summary>
    /// Enters CHASEPLAYER and replaces all coroutines with RunToPlayerAndShoot at run speed. That
    /// coroutine moves to RAMPAGE once the player is seen.
    /// </summary>
    public void StopEverythingAndGoToPlayerAndShoot()
    {
        print("Stop everything and run to player and shoot");
        OnStateChange(EnemyStates.CHASEPLAYER);
        StopAllCoroutines();
        target = player;
        pathfinder.speed = runSpeed;
        StartCoroutine(RunToPlayerAndShoot());
    }
    public void StopConstantPathfinding()
    {
        StopAllCoroutines();
    }
    /// <summary>
    /// Turns the agent and every object in componentsToDisableOnDeath back on. DisableSenses
    /// mirrors it.
    /// </summary>
    public void EnableSenses()
    {
        pathfinder.enabled = true;
        foreach (GameObject componentToDisableOnDeath in componentsToDisableOnDeath)
        {
            componentToDisableOnDeath.SetActive(true);
        }
    }
    public void DisableSenses()
    {
        pathfinder.enabled = false;
        foreach (GameObject componentToDisableOnDeath in componentsToDisableOnDeath)
        {
            componentToDisableOnDeath.SetActive(false);
        }
    }
    /// <summary>
    /// Raycasts from the head toward the player, up to 2000 units, against enemySightLayerMask and
    /// ignoring triggers. Sight counts only if the first hit has the Player tag. A hit also stamps
    /// lastSightTime and notifies GameManager, so every call feeds the out-of-sight timeouts.
    /// </summary>
    public bool IsPlayerInSight()
    {
        if (player == null)
        {
            return false;
        }
        RaycastHit hit;
        bool isPlayerInSight = false;
        if (Physics.Raycast(new Ray(headTransform.position, player.position - headTransform.position), out hit, 2000.0f, enemySightLayerMask, QueryTriggerInteraction.Ignore))
        {
            if (hit.collider.tag == "Player")
            {
                GameManager.Instance.EnemyShocked();
                isPlayerInSight = true;
                lastSightTime = Time.time;
            }
        }
        return isPlayerInSight;
    }
    /// <summary>
    /// Melees when within squared reach, at least 3 s after the last melee, and while the factor is
    /// below 6, which covers six of its ten values. The agent is halted for the animation. The
    /// state is set directly, bypassing OnStateChange, so no entry actions run.
    /// </summary>
    void DoMeleeIfNear(EnemyStates stateAfterMelee)
    {
        sqrDstToPlayer = (player.position - transform.position).sqrMagnitude;
        if (sqrDstToPlayer < meleeDistanceThreshold && Time.time > lastMeleeTime + minIntervalBetweenMelees && randomInt < 6) //melee
        {
            lastMeleeTime = Time.time;
            thisPlayer.UserInputMelee();
            transform.LookAt(player);
            float oldSpeed = pathfinder.speed;
            pathfinder.speed = 0f;
            StartCoroutine(WaitForMeleeToFinish(oldSpeed));
            currentState = stateAfterMelee;
        }
    }
    /// <summary>
    /// Restores the speed captured before the melee, overwriting any speed set in between.
    /// </summary>
    IEnumerator WaitForMeleeToFinish(float oldSpeed)
    {
        yield return new WaitForSeconds(thisPlayer.meleeAnimationDuration);
        pathfinder.speed = oldSpeed;
        yield return null;
    }
    /// <summary>
    /// Runs entry actions for newState and records it last, so currentState still holds the old
    /// state while they run. Rotation is re-enabled first, and only STRAFETOCOVER turns it off
    /// again. Every state except RUNTOCOVER and STRAFETOCOVER releases any claimed cover point.
    /// </summary>
    void OnStateChange(EnemyStates newState)
    {
        pathfinder.updateRotation = true;
        updateRotation = true;
        switch (newState)
        {
            case EnemyStates.UNAWARE:
                coverRange.NotUsingCover();
                float sqrDstToInitial = (initialPosition - transform.position).sqrMagnitude;
                if (sqrDstToInitial > initialPositionDistanceThreshold)
                {
                    pathfinder.speed = walkSpeed;
                    pathfinder.SetDestination(initialPosition);
                }
                break;
            case EnemyStates.CHASEPLAYER:
                coverRange.NotUsingCover();
                if (EnemyVoice.instance.PlayVoice(audioSource, EnemyVoice.DialogueType.EngageEnemy, gameObject.name))
                {
                    speechBubble.ShowSpeechBubble(SpeechBubble.SpeechBubbleMode.ALERT);
                }
                break;
            case EnemyStates.RAMPAGE:
                coverRange.NotUsingCover();
                speechBubble.ShowSpeechBubble(SpeechBubble.SpeechBubbleMode.SHOOT);
                // Resets the sight timer, so the first cached refresh in RAMPAGE comes 0.5 s later
                // and the existing rampageInSight decides until then.
                rampageStartTime = Time.time;
                break;
            case EnemyStates.LOOKFORPLAYER:
                coverRange.NotUsingCover();
                // The search looks again rather than trusting the last sight of the rampage.
                rampageInSight = false;
                if (EnemyVoice.instance.PlayVoice(audioSource, EnemyVoice.DialogueType.LookingForPlayer, gameObject.name))
                {
                    speechBubble.ShowSpeechBubble(SpeechBubble.SpeechBubbleMode.LOOKINGFOR);
                }
                break;
            case EnemyStates.RUNTOCOVER:
                if (EnemyVoice.instance.PlayVoice(audioSource, EnemyVoice.DialogueType.RunForCover, gameObject.name))
                {
                    speechBubble.ShowSpeechBubble(SpeechBubble.SpeechBubbleMode.ALERT);
                }
                StopAllCoroutines();
                StartCoroutine(RunToCover());
                break;
            case EnemyStates.STRAFETOCOVER:
                pathfinder.updateRotation = false;
                updateRotation = false;
                StopAllCoroutines();
                StartCoroutine(RunToCover());
                break;
            case EnemyStates.RUNUNTILINSIGHT:
                coverRange.NotUsingCover();
                StopAllCoroutines();
                StartCoroutine(RunTowardsPlayerUntilInSight());
                break;
            default:
                break;
        }

        currentState = newState;
    }
    /// <summary>
    /// Expresses agent velocity in the camera's yaw frame, scales it by 1/(runSpeed+1), then
    /// converts it to this object's local axes. With runSpeed 5, a world z speed of 3 becomes 0.5
    /// before the local conversion.
    /// </summary>
    private Vector3 GetScreenSpaceVelocity()
    {
        Vector3 screenSpaceVelocity = screenMovementForward * pathfinder.velocity.z * (1f / (runSpeed + 1f)) + screenMovementRight * pathfinder.velocity.x * (1f / (runSpeed + 1f));
        return transform.InverseTransformDirection(screenSpaceVelocity);
    }

    void setRandomFactor()
    {
        randomInt = UnityEngine.Random.Range(0, 10);
    }
    /// <summary>
    /// Polls sight every 0.5 s with no time limit and calls ChasePlayer on the first success.
    /// </summary>
    IEnumerator LookForPlayerInSight() //EnemyState.UNAWARE
    {
        float refreshRate = 0.5f;
        while (!IsPlayerInSight())
        {
            yield return new WaitForSeconds(refreshRate);
        }
        print("NowLooking: PLAYER IN SIGHT!");
        ChasePlayer();
        yield return null;
    }
    public void HearGrenade()
    {
        if (EnemyVoice.instance.PlayVoice(audioSource, EnemyVoice.DialogueType.GetAlerted, gameObject.name))
        {
            speechBubble.ShowSpeechBubble(SpeechBubble.SpeechBubbleMode.ALERT);
        }
        StopEverythingAndGoToPlayerAndShoot();
    }
    public void GetShot()
    {
        if (currentState == EnemyStates.UNAWARE || currentState == EnemyStates.LOOKFORPLAYER) //If we couldn't see the player, we do now we get shot
        {
            OnStateChange(EnemyStates.RAMPAGE);
        }
    }
    /// <summary>
    /// A visible player triggers RAMPAGE. Otherwise the enemy runs toward the player until seen.
    /// </summary>
    public void HearGunshot()
    {
        print("Heard Gunshot");
        if (IsPlayerInSight())
        {
            OnStateChange(EnemyStates.RAMPAGE);
        }
        else
        {
            if (EnemyVoice.instance.PlayVoice(audioSource, EnemyVoice.DialogueType.GetAlerted, gameObject.name))
            {
                speechBubble.ShowSpeechBubble(SpeechBubble.SpeechBubbleMode.ALERT);
            }
            OnStateChange(EnemyStates.RUNUNTILINSIGHT);
        }
    }
    /// <summary>
    /// If the player is not visible and the enemy is already chasing, it swaps to a coroutine that
    /// forces the factor to 0 on sight. Other states are left alone.
    /// </summary>
    public void EnteredRampageCollider() //EnemyState.CHASEPLAYER, 
    {
        if (IsPlayerInSight())
        {
            OnStateChange(EnemyStates.RAMPAGE);
        }
        else if (currentState == EnemyStates.CHASEPLAYER)
        {
            StopAllCoroutines();
            StartCoroutine(RunTowardsPlayerUntilInSight());
        }
    }
    public void WalkToPlayerLastPosition()
    {
        pathfinder.speed = walkSpeed;
        pathfinder.SetDestination(playerLastKnownPosition);
    }
    public void Rampage()
    {
        OnStateChange(EnemyStates.RAMPAGE);
    }
    /// <summary>
    /// Ends in StopEverythingAndGoToPlayerAndShoot whether or not the player is seen, and that call
    /// enters CHASEPLAYER and sets speed and target itself.
    /// </summary>
    public void ChasePlayer()
    {
        if (IsPlayerInSight())
        {
            OnStateChange(EnemyStates.CHASEPLAYER);
        }
        pathfinder.speed = runSpeed;
        target = player;
        StopEverythingAndGoToPlayerAndShoot();
    }
    /// <summary>
    /// Re-aims at the player every 0.5 s until seen. It then zeroes the factor, so until the next
    /// refresh RAMPAGE walks, may melee, and shoots whenever difficulty is above 0 and sight is
    /// cached.
    /// </summary>
    IEnumerator RunTowardsPlayerUntilInSight()
    {
        pathfinder.speed = runSpeed;
        float refreshRate = 0.5f;
        while (player != null && !IsPlayerInSight())
        {
            if (!thisPlayer.dead)
            {
                pathfinder.SetDestination(player.position);
            }
            yield return new WaitForSeconds(refreshRate);
        }
        randomInt = 0; //Forcefully rampage
        OnStateChange(EnemyStates.RAMPAGE);
        yield return null;
    }
    /// <summary>
    /// Waits a frame, then claims cover. When none is free, signalled by Vector3.zero, the enemy
    /// rampages at once. Otherwise it moves there, facing the player while strafing, releases the
    /// point, starts a sight poll and returns to RAMPAGE after 2 to 4 s.
    /// </summary>
    IEnumerator RunToCover()
    {
        yield return null;
        pathfinder.speed = runSpeed;
        appropriateCoverPoint = coverRange.FindMostAppropriateCover();

        if (appropriateCoverPoint == Vector3.zero)
        {
            OnStateChange(EnemyStates.RAMPAGE);
        }
        else
        {
            print(gameObject.name + " found cover point " + appropriateCoverPoint + " and moving to it");

            pathfinder.SetDestination(appropriateCoverPoint);
            pathfinder.updateRotation = updateRotation;
            // Waits until the path is computed and walked to its end, treated as arrival at the
            // cover point.
            while (pathfinder.pathPending || pathfinder.remainingDistance > pathfinder.stoppingDistance)
            {
                if (!updateRotation)
                {//strafing away, always look at player
                    transform.LookAt(player);
                }
                yield return null;
            }
            pathfinder.updateRotation = true;
            updateRotation = true;

            float randomTime = UnityEngine.Random.Range(2f, 4f); //Stay here and look for player for this long
            // The point is released on arrival, so another enemy may claim it while this one still
            // stands on it.
            coverRange.NotUsingCover();
            // The poll runs alongside this coroutine. If it sees the player first, it calls
            // ChasePlayer, whose StopAllCoroutines also ends this wait.
            StartCoroutine(LookForPlayerInSight());
            yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 4f));
            OnStateChange(EnemyStates.RAMPAGE);
        }
    }
    /// <summary>
    /// Same 0.5 s re-aim loop as RunTowardsPlayerUntilInSight, but it leaves the random factor
    /// alone when entering RAMPAGE.
    /// </summary>
    IEnumerator RunToPlayerAndShoot()
    {
        float refreshRate = 0.5f;
        while (player != null && !IsPlayerInSight())
        {
            if (!thisPlayer.dead)
            {
                pathfinder.SetDestination(player.position);
            }
            yield return new WaitForSeconds(refreshRate);
        }
        OnStateChange(EnemyStates.RAMPAGE);
        print("Stopping runtoplayerandshoot");
        StopCoroutine(RunToPlayerAndShoot());
        yield return null;
    }
    /// <summary>
    /// Follows target, which RAMPAGE may swap to a random cover point, and ends once target is
    /// null. Path updates are skipped while dead.
    /// </summary>
    IEnumerator UpdatePath()
    {
        float refreshRate = 0.5f;
        while (target != null)
        {
            if (!thisPlayer.dead)
            {
                pathfinder.SetDestination(target.position);
            }
            yield return new WaitForSeconds(refreshRate);
        }
        yield return null;
    }
}
