using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public class EnemyController : MonoBehaviour
{
    [Header("Distance Settings")]
    public float attackCD = 1f; // Cooldown before making another attack
    public float attackRange = 1f;
    public float aggroRange = 6f;
    public float moveSpeed = 2f;

    [Header("Stage Settings")]
    public EnemyStage currentStage; // Enemy stage, 1 = normal, 2 = fast, 3 = damage immunity

    // Original aggro to reset player out of aggro range
    private float originalAggroRange;

    [Header("Audio Settings")]
    public AudioSource vocalAudioSource;
    public AudioSource movementAudioSource;
    public float idleAudioInterval = 5f;

    [Space(3)]
    public AudioClip idleLoop;

    private float idleAudioTimer = 0f;

    [Header("Footstep Settings")]
    public float footstepInterval = 0.6f; // walking interval
    private float footstepTimer = 0f;

    // Stage-Specific Sounds
    [Header("Stage Audio Settings")]
    public EnemyAudioSet stage1Audio;
    public EnemyAudioSet stage2Audio;
    public EnemyAudioSet stage3Audio;

    private EnemyAudioSet currentAudioSet; // "Active" sounds based on the selected stage

    [Header("Target References")]
    public Transform startPoint;
    private GameObject player;
    private NavMeshAgent agent;
    private bool useNavMesh;
    private float attackTimer = 0f;

    [Header("Attack Animation Variants")]
    [SerializeField]
    private float animationVariant = 1f;

    [SerializeField]
    private float maxAttackVariants = 5f;

    [Header("Attack Settings")]
    [HideInInspector]
    public bool isAttacking = false; // In animation currently or not
    public float attackAnimationDuration = 2.67f; // Current length of attack animation
    private float attackAnimationTimer = 0f;

    [Header("Enemy Staggered Settings")]
    [HideInInspector]
    public bool isStunned = false;
    private float stunTimer = 0f;
    private float stunDuration = 0f;
    private EnemyState currentState;

    [Header("Stage 2 Special Behavior")]
    private bool isStage2Waiting = false;
    private bool hasScreamed = false;
    private Coroutine stage2BufferCoroutine;

    [Header("Script References")]
    public Animator enemyAnimator;
    public EnemyVitals vitals;

    void Start()
    {
        // Refer to the player
        player = GameObject.FindWithTag("Player");
        // For NavMesh to distinguish between idle and pursuit

        agent = GetComponent<NavMeshAgent>();

        // Refer to vitals
        vitals = GetComponent<EnemyVitals>();

        if (startPoint == null)
        {
            startPoint = new GameObject($"{name} Start Point").transform;
            startPoint.position = transform.position; // set startpoint position at the NPC
        }

        // Changes sounds for each stage accordingly
        switch (currentStage)
        {
            case EnemyStage.Stage1:
                currentAudioSet = stage1Audio;
                break;
            case EnemyStage.Stage2:
                currentAudioSet = stage2Audio;
                break;
            case EnemyStage.Stage3:
                currentAudioSet = stage3Audio;
                break;
        }

        // If there's an agent or if the agent is currently on, then useNavMesh is set as true
        if (agent != null && agent.isActiveAndEnabled && agent.isOnNavMesh)
        {
            useNavMesh = true;
        }
        else
        {
            useNavMesh = false;
        }

        attackTimer = 0f;
        originalAggroRange = aggroRange; // for aggro reset

        // If last level, all enemies have 10x aggro range
        if (SceneManager.GetActiveScene().name == "Level_End") { aggroRange = originalAggroRange * 10; originalAggroRange = aggroRange; }
    }

    void Update()
    {
        // Runs before the null checks, so vitals and enemyAnimator must be assigned or this throws
        // every frame.
        Kill();

        // After death nothing else runs here; EnemyDeathController disables this component once
        // the ragdoll starts.
        if (player == null || vitals == null || vitals.isDead) return;
        // Handle from stun
        if (isStunned)
        {
            HandleStun();
            return;
        }

        float distance = Vector3.Distance(transform.position, player.transform.position);

        // Check states based on distance
        switch (currentState)
        {
            case EnemyState.Idle:
                HandleIdle(distance);
                break;
            case EnemyState.Pursuit:
                HandlePursuit(distance);
                break;
            case EnemyState.Attack:
                HandleAttack(distance);
                break;
        }

        // Grows every frame even while idle; it is set, not compared, in the shown code.
        attackTimer += Time.deltaTime;
    }

    void HandleIdle(float distance)
    {
        // Set animation back to idle

        SetAnimatorBools(idle: true);

        // Go back to home position, except while a stage 2 enemy stares at the player
        if (!isStage2Waiting) MoveTo(startPoint.position);

        // Initiate pursuit state based on distance
        if (distance <= aggroRange)
        {
            // Stage 2 never switches to Pursuit here. The stare coroutine does that, and returning
            // also skips idle audio while it stares.
            if (currentStage == EnemyStage.Stage2)
            {
                // hasScreamed stays true until the player leaves aggro range or ResetAggro runs,
                // so a second approach in the same chase won't stare again.
                if (!hasScreamed && !isStage2Waiting)
                {
                    if (stage2BufferCoroutine != null) StopCoroutine(stage2BufferCoroutine);
                    stage2BufferCoroutine = StartCoroutine(Stage2StareBeforeScream());
                }
                return;
            }
            else
            {
                currentState = EnemyState.Pursuit;
                IncreaseAggroRange();
            }
        }

        idleAudioTimer += Time.deltaTime;

        // Play sound if the interval is exceeded and not vocalizing
        if (idleAudioTimer >= idleAudioInterval)
        {
            idleAudioTimer = 0f;

            if (idleLoop != null && vocalAudioSource != null && !vocalAudioSource.isPlaying)
            {
                vocalAudioSource.PlayOneShot(idleLoop);
            }
        }
    }

    void HandlePursuit(float distance)
    {
        // Buffer from stage 2 staring
        if (currentStage == EnemyStage.Stage2 && isStage2Waiting)
        {
            // Holds still while the stare coroutine owns the agent; without this the walk
            // animation would play over the stare.
            SetAnimatorBools(idle: true);
            return;
        }

        // Set animation to pursuit mode
        SetAnimatorBools(walking: true);

        // Play Footstep
        if (movementAudioSource != null && currentAudioSet.footstep != null)
        {
            footstepTimer -= Time.deltaTime;
            if (footstepTimer <= 0f)
            {
                movementAudioSource.PlayOneShot(currentAudioSet.footstep);
                footstepTimer = footstepInterval;
            }
        }

        // Footstep progresses faster and cumbersome
        if (currentStage == EnemyStage.Stage2) footstepInterval = 0.4f;
        else if (currentStage == EnemyStage.Stage3) footstepInterval = 0.7f;
        else footstepInterval = 1.0f;

        // Stage-based speed modifier
        float speed = moveSpeed;
        // With moveSpeed 2, stage 2 moves at 4 and stage 3 at 1.6.
        if (currentStage == EnemyStage.Stage2)
            speed *= 2f; // add velocity
        else if (currentStage == EnemyStage.Stage3)
            speed *= 0.8f; // Slower but tanky

        MoveTo(player.transform.position, speed);

        // If player gets out of aggro range
        if (distance > aggroRange)
        {
            currentState = EnemyState.Idle;
            hasScreamed = false; // Reset screams

            // Aggro goes back to normal
            aggroRange = originalAggroRange;
        }
        else if (distance <= attackRange)
        {
            currentState = EnemyState.Attack;
            // Preloads the timer so nothing treats the first attack as on cooldown.
            attackTimer = attackCD;
        }
    }

    void HandleAttack(float distance)
    {
        FaceTarget(player.transform.position);

        if (!isAttacking)
        {
            // Start attack
            isAttacking = true;
            // The attack lasts a fixed time, not the clip length; attackAnimationDuration must
            // match the clip or the state ends early or late.
            attackAnimationTimer = attackAnimationDuration;

            // Cycle Animations: 1 → 2 → 3 → ... → MaxAttackVariants → 1
            animationVariant++;
            // Starts at 1 and increments first, so the first attack uses variant 2; with max 5 the
            // order is 2,3,4,5,1,2...
            if (animationVariant > maxAttackVariants) { animationVariant = 1; }

            // Set animation variables
            enemyAnimator.SetFloat("AnimVariant", animationVariant);
            enemyAnimator.SetBool("isAttacking", isAttacking);

            Debug.Log($"{gameObject.name} performing attack variant #{animationVariant}");

            // Freeze movement during attack
            if (useNavMesh && agent != null) { agent.isStopped = true; }

            // Play attack SFX
            PlayAttackSound();

            // Start damage coroutine
            StartCoroutine(DealDamageMidway());

            // Reset attackTimer for buffer enemy idling
            attackTimer = 0f;
        }

        // Matches enemy animation states together with it's attack times
        if (attackAnimationTimer > 0)
        {
            attackAnimationTimer -= Time.deltaTime;
        }
        else
        {
            isAttacking = false;
            enemyAnimator.SetFloat("AnimVariant", animationVariant);
            enemyAnimator.SetBool("isAttacking", isAttacking);

            // Resume movement
            if (distance <= attackRange) // buffer between attacks
            {
                attackTimer = attackCD;
            }
            else if (distance <= aggroRange)
            {
                currentState = EnemyState.Pursuit;
                if (agent != null) agent.isStopped = false;
            }
            else
            {
                currentState = EnemyState.Idle;
                if (agent != null) agent.isStopped = false;
                // As in HandlePursuit, losing the player resets the scream and the raised aggro.
                hasScreamed = false;
                aggroRange = originalAggroRange;
            }
        }
    }

    // Stun countdown
    void HandleStun()
    {
        stunTimer -= Time.deltaTime;
        enemyAnimator.SetBool("isStaggered", true);

        // Stun ends in Pursuit, not Idle, even if the player walked away; HandlePursuit then drops
        // to Idle if out of range.
        if (stunTimer <= 0)
        {
            isStunned = false;
            if (agent != null)
                agent.isStopped = false;

            currentState = EnemyState.Pursuit;
            enemyAnimator.SetBool("isStaggered", false);
        }
    }

    private IEnumerator Stage2StareBeforeScream()
    {
        // Guard against a second start while one stare is running.
        if (isStage2Waiting) yield break;

        isStage2Waiting = true;
        // Random.Range with floats includes both ends, so the stare lasts 2 to 6 seconds.
        float delay = Random.Range(2f, 6f);

        // Stop NavMesh movement during stare
        if (useNavMesh && agent != null) agent.isStopped = true;

        // Turn on staring animation
        SetAnimatorBools(idle: true);
        Debug.Log($"{gameObject.name} (Stage 2) stares at player for {delay:F1} seconds");

        float timer = 0f;
        while (timer < delay)
        {
            if (player == null)
                break;

            // If the player leaves the aggro state
            float dist = Vector3.Distance(transform.position, player.transform.position);
            // Compares against the base range, not the raised one, because no aggro increase has
            // happened before the scream.
            if (dist > originalAggroRange) // aggro distance
            {
                Debug.Log($"{gameObject.name} cancelled stare: player left aggro range");
                isStage2Waiting = false;

                if (agent != null)
                    agent.isStopped = false;

                // Restart screaming idle state
                SetAnimatorBools(idle: true);
                yield break;
            }

            // Continue facing at player while staring state
            FaceTarget(player.transform.position);

            timer += Time.deltaTime;
            yield return null;
        }

        // Scream animation
        if (enemyAnimator != null)
        {
            enemyAnimator.SetBool("isScreaming", true);

            float screamAnimDuration = 2.50f; // length of the screaming state

            // 2.5 s split in half: sound at 1.25 s, then 1.25 s more of facing the player.
            yield return new WaitForSeconds(screamAnimDuration / 2);

            // Play screaming audio clip in middle of the animation
            PlayScreamSound();

            float screamTimer = 0f;
            float screamTotalDuration = screamAnimDuration / 2;

            while (screamTimer < screamTotalDuration)
            {
                if (player != null)
                {
                    FaceTarget(player.transform.position); // stay aiming at player
                }

                screamTimer += Time.deltaTime;
                yield return null;
            }

            enemyAnimator.SetBool("isScreaming", false);
        }

        // Set hasScreamed boolean as true
        hasScreamed = true;

        Debug.Log($"{gameObject.name} (Stage 2) screams and charges");
        currentState = EnemyState.Pursuit;
        IncreaseAggroRange();
        // Enemy can move again
        if (useNavMesh && agent != null) agent.isStopped = false;

        isStage2Waiting = false;
    }

    private IEnumerator DealDamageMidway()
    {
        // Damage lands at the halfway point of the attack; the checks below cancel it if the
        // attack was interrupted by a stun or death, or the player stepped out of range.
        yield return new WaitForSeconds(attackAnimationDuration / 2);

        if (!isAttacking || isStunned || vitals.isDead) yield break;

        float dist = Vector3.Distance(transform.position, player.transform.position);
        if (dist > attackRange) yield break;

        // 20 base; stage 3 deals 35 and stage 2 deals 25.
        float damage = 20f;  // base damage
        if (currentStage == EnemyStage.Stage3) damage *= 1.75f;
        if (currentStage == EnemyStage.Stage2) damage *= 1.25f;
        // Damage player
        if (VitalsController.Instance != null) { VitalsController.Instance.TakeDamage(damage); }
    }

    void MoveTo(Vector3 target, float speedOverride = -1f)
    {
        // Any value 0 or below means use moveSpeed.
        float speed = speedOverride > 0 ? speedOverride : moveSpeed;

        // NavMesh Movement
        if (useNavMesh && agent != null && agent.isOnNavMesh && !agent.isStopped)
        {
            agent.speed = speed;
            agent.SetDestination(target);
        }
        // Standard movement
        else
        {
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
            FaceTarget(target);
        }
    }

    void FaceTarget(Vector3 target)
    {
        Vector3 direction = (target - transform.position).normalized;
        // Flattened so the enemy only turns around Y and never tilts toward a higher or lower
        // target.
        direction.y = 0;

        // Guard for a target at the same spot, where the direction would be zero.
        if (direction != Vector3.zero)
        {
            transform.forward = direction;
        }
    }

    public void ApplyStun(float duration)
    {
        // A stun can't be refreshed or extended while one is active.
        if (isStunned) return;

        isStunned = true;
        isAttacking = false;

        // Stop attack
        if (vocalAudioSource != null) { vocalAudioSource.Stop(); }

        // Stagger sound right after the vocals are stopped
        PlayStaggerSound();

        stunTimer = duration;

        if (useNavMesh && agent != null)
            agent.isStopped = true;

        SetAnimatorBools(); // reset

        // Add push back force
        transform.Translate(Vector3.back * 1f);
    }

    public void OnDamaged()
    {
        if (vitals == null || vitals.isDead) return;
        // Leaves the state as stun left it, so damage can't cancel a stagger.
        if (isStunned) return; // Prevent from changing state when stunned by Mossberg

        // Interrupt Stage 2 wait cus damaged
        if (stage2BufferCoroutine != null)
        {
            StopCoroutine(stage2BufferCoroutine);
            stage2BufferCoroutine = null;
        }

        if (currentStage == EnemyStage.Stage2)
        {
            // Stop screaming animation
            if (enemyAnimator != null)
                enemyAnimator.SetBool("isScreaming", false);

            // Resume NavMesh movement
            isStage2Waiting = false;

            // A hit skips the stare: the scream sound plays once, then the enemy goes straight to
            // pursuit.
            if (!hasScreamed)
            {
                PlayScreamSound();
                hasScreamed = true;
            }
        }

        currentState = EnemyState.Pursuit;
        IncreaseAggroRange();

        if (useNavMesh && agent != null)
            agent.isStopped = false;

        Debug.Log($"{gameObject.name} was damaged and is in Pursuit state");
    }

    private void SetAnimatorBools(bool idle = false, bool walking = false, bool attacking = false)
    {
        if (enemyAnimator == null) return;

        enemyAnimator.SetBool("isIdle", idle);
        enemyAnimator.SetBool("isWalking", walking);
        enemyAnimator.SetBool("isAttacking", attacking);
    }

    private void PlaySound(AudioClip clip)
    {
        if (clip != null && vocalAudioSource != null)
        {
            vocalAudioSource.PlayOneShot(clip);
        }
    }

    public void PlayDeathSound()
    {
        if (vocalAudioSource != null)
        {
            vocalAudioSource.Stop();
            vocalAudioSource.pitch = 1f;
            PlaySound(currentAudioSet.death);
        }
    }

    public void PlayStaggerSound()
    {
        PlaySound(currentAudioSet.stagger);
    }

    public void PlayAttackSound()
    {
        PlaySound(currentAudioSet.attack);
    }

    public void PlayScreamSound()
    {
        PlaySound(currentAudioSet.scream);
    }

    private void Kill()
    {
        // Disables animation if killed
        enemyAnimator.enabled = !vitals.isDead;
    }

    public void IncreaseAggroRange()
    {
        // Only raises, never lowers: a range already above 3x, as in Level_End, is left as it is.
        if (aggroRange < originalAggroRange * 3)
        {
            aggroRange = originalAggroRange * 3;
            Debug.Log($"{gameObject.name} aggro range increased to {aggroRange}");
        }
    }

    /// <summary>
    /// Called from EnemyVitals.ResetVitals on respawn; puts every chase flag back to the idle
    /// start.
    /// </summary>
    public void ResetAggro()
    {
        aggroRange = originalAggroRange;
        currentState = EnemyController.EnemyState.Idle;
        hasScreamed = false;                // Screaming logic
        isStage2Waiting = false;            // Waiting logic for idle state for STAGE 2

        // Re-enable NavMesh movement
        if (useNavMesh && agent != null)
            agent.isStopped = false;

        Debug.Log($"{gameObject.name} aggro range reset to {aggroRange}");
    }

    // Stage Setup
    public enum EnemyStage
    {
        /// <summary>
        /// Values are stored by serialization; renumbering changes the stage of existing enemies.
        /// </summary>
        Stage1 = 0, // Normal
        Stage2 = 1, // Fast, stares and screams before charging
        Stage3 = 2, // Slow, double health, only fire damages
    }

    [System.Serializable]
    public class EnemyAudioSet
    {
        public AudioClip death;
        public AudioClip stagger;
        public AudioClip attack;
        public AudioClip scream;
        public AudioClip footstep;
    }

    private enum EnemyState
    {
        Idle = 0,
        Pursuit = 1,
        Attack = 2
    }
}
