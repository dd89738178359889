/*
 * Tracks an enemy's health and hitboxes and turns incoming hits into stuns, pursuit reactions and
 * death. TakeDamage first applies weapon-based stuns through EnemyController, then ignores all but
 * flamethrower damage for Stage3 enemies while still calling OnDamaged, and otherwise subtracts
 * health and records whether the hit was a headshot. Die sets isDead, notifies the wave manager,
 * plays the death sound, lowers player sanity, disables the hitboxes and sets the death
 * controller's kill flag. ResetVitals undoes this on respawn.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyDeathController))]
public class EnemyVitals : MonoBehaviour
{
    [Header("Health Settings")]
    public float maxHealth = 100f;
    public float currentHealth;

    [Header("Hitboxes")]
    public CapsuleCollider bodyCollider;
    public SphereCollider headCollider;

    [Header("Enemy States")]
    public bool isDead = false;
    public bool isHeadshotKill = false;
    public bool isStunned = false;

    private EnemyDeathController deathController;
    private EnemyController enemyController;

    void Awake()
    {
        deathController = GetComponent<EnemyDeathController>();
        enemyController = GetComponent<EnemyController>();
        // Stage3 doubling reads currentStage here, so an enemy set to Stage3 with maxHealth 100
        // starts at 200 and respawns at 200 through ResetVitals.
        currentHealth = maxHealth;

        // Assign Stage3 the health incremented for 2x
        if (enemyController != null && enemyController.currentStage == EnemyController.EnemyStage.Stage3)
        {
            maxHealth *= 2f;
            currentHealth = maxHealth;
            Debug.Log($"{gameObject.name} is Stage 3 and has 2x HP ({maxHealth})");
        }

        if (bodyCollider != null)
            bodyCollider.enabled = true;

        if (headCollider != null)
            headCollider.enabled = true;
    }

    void Update()
    {
        // Continuously check if the enemy should die when health is 0 or below
        if (!isDead && currentHealth <= 0)
        {
            Die();
        }
    }

    /// <summary>
    /// Stuns come before the immunity check, so a Mossberg88 hit, or a SnubNose headshot, staggers
    /// even an immune Stage3 enemy.
    /// </summary>
    public void TakeDamage(float amount, bool headshot, Weapon weaponSource = Weapon.Nothing)
    {
        if (isDead) return;

        if (enemyController != null)
        {
            if (weaponSource == Weapon.Mossberg88)
            {
                enemyController.ApplyStun(2f);
            }

            if (weaponSource == Weapon.SnubNose && headshot)
                enemyController.ApplyStun(2f);
        }

        // IMMUNITY check
        if (enemyController != null &&
            enemyController.currentStage == EnemyController.EnemyStage.Stage3 &&
            weaponSource != Weapon.Flamethrower)
        {
            Debug.Log($"{gameObject.name} Stage 3 immune to {weaponSource}");

            // Still react to the damage so the enemy enters pursuit mode
            enemyController.OnDamaged();
            // Immune hits leave health and isHeadshotKill unchanged.
            return; // Stage3 only burns
        }

        //Normal damage
        currentHealth -= amount;
        // Each damaging hit overwrites this, so after death it holds whether the killing hit was a
        // headshot.
        isHeadshotKill = headshot;

        if (enemyController != null)
            enemyController.OnDamaged();

        if (currentHealth <= 0)
            Die();
    }


    private void Die()
    {
        isDead = true;

        // Notify WaveManager if this object is part of the wave
        WaveManagerController waveManager = FindObjectOfType<WaveManagerController>();
        if (waveManager != null)
        {
            waveManager.NotifyEnemyKilled(gameObject);
        }
        // Play death audio
        EnemyController controller = GetComponent<EnemyController>();
        if (controller != null)
        {
            controller.PlayDeathSound();
        }
        // Taking a human's life
        if (VitalsController.Instance != null)
        {
            VitalsController.Instance.DecreaseSanity(10f);
        }

        // Disable colliders
        if (bodyCollider != null)
            bodyCollider.enabled = false;

        if (headCollider != null)
            headCollider.enabled = false;

        // Trigger death controller
        if (deathController != null)
        {
            // EnemyDeathController picks this flag up in its Update to ragdoll the body and detach
            // the head.
            deathController.kill = true; // Let DeathController handle headless/ragdoll
        }

        Debug.Log($"{gameObject.name} has died. Headshot: {isHeadshotKill}");
    }

    public void ResetVitals()
    {
        isDead = false;
        isHeadshotKill = false;
        currentHealth = maxHealth;

        if (bodyCollider != null)
            bodyCollider.enabled = true;

        if (headCollider != null)
            headCollider.enabled = true;

        // ResetAggro puts the controller back into Idle with its starting aggro range.
        if (enemyController != null)
            enemyController.ResetAggro();
        
        Debug.Log($"{gameObject.name} has respawned with full health");
    }
}
