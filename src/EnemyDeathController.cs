using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Together with EnemyVitals requiring this, each component adds the other when added.
/// </summary>
[RequireComponent(typeof(EnemyVitals))]
public class EnemyDeathController : MonoBehaviour
{
    public float respawnDelay = 5f;
    public bool allowRespawn = true;

    [Header("Death")]
    public bool kill = false;

    [Header("Gore")]
    public GameObject enemyHead;
    public GameObject headlessBlood;
    [Space(3)] public Transform neckPos;
    public List<Rigidbody> piecePrefabs = new List<Rigidbody>();
    public Transform piecesParent;
    public float autoDestroyAfter = 12.0f;

    // Dismemberment tuning
    float spawnJitterRadius = 0.20f;
    float randomRotationDegrees = 10f;

    [Header("Ragdoll")]
    public Rigidbody[] ragdollRigidbodies;
    public Collider[] ragdollColliders;
    public Rigidbody chestRigidbody;

    // Impulse tuning
    float baseImpulse = 0.4f;
    float impactImpulseMultiplier = 0.25f;
    float maxUpwardImpulse = 0.5f;
    float torqueImpulse = 2f;

    float maxInitialSpeed = 4f;
    float maxInitialAngularSpeed = 12f;

    // Optional, to slow the chunk velocity to ensure realism
    float extraDrag = 0.2f;
    float extraAngularDrag = 0.2f;

    [Header("Optional")]
    public BurnController burnController;

    EnemyVitals vitals;
    EnemyController controller;
    Animator animator;
    bool ragdollActivated = false;
    Vector3 spawnPosition;
    Quaternion spawnRotation;

    /// <summary>
    /// Spawn pose is read in Awake, so respawn goes back to where the object was placed in the
    /// scene, not to a later position.
    /// </summary>
    void Awake()
    {
        vitals = GetComponent<EnemyVitals>();
        controller = GetComponent<EnemyController>();
        animator = GetComponent<Animator>();

        // Store initial position and rotation
        spawnPosition = transform.position;
        spawnRotation = transform.rotation;

        // Disable all ragdoll colliders
        foreach (Collider col in ragdollColliders)
        {
            col.enabled = false;
        }

        // Make all ragdoll rigidbodies kinematic
        foreach (Rigidbody rb in ragdollRigidbodies)
        {
            rb.isKinematic = true;
        }

        // Disable blood initially
        if (headlessBlood != null)
        {
            headlessBlood.SetActive(false);
        }
    }

    void Start()
    {
        // Respawning is only enabled in the sample scene
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "SampleScene")
        {
            allowRespawn = true;
        }
        else
        {
            allowRespawn = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Covers death that didn't pass through Die, such as health set to 0 directly.
        if (!ragdollActivated && vitals != null && vitals.isDead)
        {
            kill = true;
        }

        // Activate ragdoll when death is triggered
        if (kill && !ragdollActivated)
        {
            Ragdoll();

            // Handle head detachment if this was a headshot
            if (vitals != null && vitals.isHeadshotKill)
            {
                HandleHeadshot();
            }

            // Set after the ragdoll starts so this block runs once per death.
            ragdollActivated = true;

            // Start respawn
            if (allowRespawn)
            {
                StartCoroutine(RespawnAfterDelay());
            }
        }
    }

    void Ragdoll()
    {
        // Enable all ragdoll colliders
        foreach (Collider col in ragdollColliders)
        {
            col.enabled = true;
        }

        // Make all ragdoll rigidbodies non-kinematic
        foreach (Rigidbody rb in ragdollRigidbodies)
        {
            rb.isKinematic = false;
        }
        // Disable agent
        NavMeshAgent agent = GetComponent<NavMeshAgent>();
        if (agent != null)
        {
            agent.enabled = false;
        }
        // Continue falling down after death
        chestRigidbody.AddForce(Vector3.down * 10, ForceMode.Impulse);

        // Disable enemy controller script
        controller.enabled = false;
        if (burnController != null)
            burnController.enabled = false;
        animator.enabled = false;
    }

    IEnumerator RespawnAfterDelay()
    {
        yield return new WaitForSeconds(respawnDelay);
        // Disable agent before teleporting
        NavMeshAgent agent = GetComponent<NavMeshAgent>();
        // The agent is turned off before teleporting so it doesn't snap the enemy back onto its
        // old navmesh spot.
        if (agent != null) { agent.enabled = false; }

        // Move back to spawn
        transform.position = spawnPosition;
        transform.rotation = spawnRotation;

        // Wait a frame before re-enabling the agent
        yield return null;

        if (agent != null) { agent.enabled = true;  }

        // Disable ragdoll configurations
        foreach (Collider col in ragdollColliders)
        {
            col.enabled = false;
        }

        foreach (Rigidbody rb in ragdollRigidbodies)
        {
            rb.isKinematic = true;
        }

        // Reset vitals
        vitals.ResetVitals();
        // headlessBlood is optional, as in Awake; enemyHead is used without a null check.
        if (headlessBlood != null) headlessBlood.SetActive(false);
        enemyHead.transform.localScale = Vector3.one;
        // Restore controller
        if (controller != null)
            controller.enabled = true;

        // Restore burn 
        if (burnController != null)
            burnController.enabled = true;

        // Restore animator
        if (animator != null)
            animator.enabled = true;

        // Reset your flags
        ragdollActivated = false;
        kill = false;
        vitals.isHeadshotKill = false;

        Debug.Log($"{gameObject.name} has respawned.");
    }
    private void HandleHeadshot()
    {
        // The head is scaled down instead of disabled so it can be restored by resetting the scale
        // on respawn.
        enemyHead.transform.localScale = Vector3.one * 0.01f;
        if (headlessBlood != null) headlessBlood.SetActive(true);

        Vector3 neckPosValue = neckPos.position;

        Vector3 neckToBodyDir = (transform.position - neckPosValue).normalized;

        for (int i = 0; i < piecePrefabs.Count; i++)
        {
            Rigidbody piecePrefab = piecePrefabs[i];

            Vector3 jitter = Random.insideUnitSphere * spawnJitterRadius;
            Vector3 spawnPos = neckPosValue + jitter;

            Quaternion spawnRot = Quaternion.AngleAxis(Random.Range(-randomRotationDegrees, randomRotationDegrees), Random.onUnitSphere) * transform.rotation;

            Rigidbody chunk = Instantiate(piecePrefab, spawnPos, spawnRot, piecesParent);


            chunk.collisionDetectionMode = CollisionDetectionMode.Continuous;
            chunk.interpolation = RigidbodyInterpolation.Interpolate;

            chunk.drag += extraDrag;
            chunk.angularDrag += extraAngularDrag;

            // Fixed at 0.4 + 100 * 0.25 = 25.4, before the speed clamp.
            float assumedHeadImpactMagnitude = Mathf.Max(0f, (baseImpulse + 100f * impactImpulseMultiplier));

            // Points mostly from the neck toward the body root, blended 25% toward a random
            // direction.
            Vector3 impulseDir = Vector3.Slerp(neckToBodyDir, Random.onUnitSphere, 0.25f).normalized;
            Vector3 impulse = impulseDir * assumedHeadImpactMagnitude;

            impulse.y = Mathf.Clamp(impulse.y, -maxUpwardImpulse, +maxUpwardImpulse);
            // An impulse lands only at the next physics step, so it is capped here to launch the
            // chunk at no more than maxInitialSpeed (4 m/s).
            impulse = Vector3.ClampMagnitude(impulse, maxInitialSpeed * chunk.mass);
            chunk.AddForce(impulse, ForceMode.Impulse);

            Vector3 torque = Random.onUnitSphere * torqueImpulse;
            chunk.AddTorque(torque, ForceMode.Impulse);

            // The velocity read here doesn't hold the impulse yet; this caps only what the chunk
            // already had.
            if (chunk.velocity.sqrMagnitude > maxInitialSpeed * maxInitialSpeed)
                chunk.velocity = chunk.velocity.normalized * maxInitialSpeed;

            // Max of 6 and 12 is 12 rad/s with the current values.
            chunk.maxAngularVelocity = Mathf.Max(6f, maxInitialAngularSpeed);

            if (autoDestroyAfter > 0f)
                Destroy(chunk.gameObject, autoDestroyAfter);
        }

        Debug.Log($"{gameObject.name} was headshot");
    }
}
