using UnityEngine;
using System.Collections;

/// <summary>
/// Deals burn damage to the enemy once per second and shows the fire effect while burning.
/// </summary>
public class BurnController : MonoBehaviour
{
    [Header("Burn Settings")]
    public bool isOnFire = false;
    [Header("Damage Settings")]
    public float burnDuration = 5f;
    public float damagePerSecond = 35f;
    public GameObject burnEffect;

    private EnemyVitals vitals;
    private Coroutine burnRoutine;
    private float nextBurnTime;

    void Awake()
    {
        vitals = GetComponent<EnemyVitals>();
        if (burnEffect != null)
        {
            burnEffect.SetActive(false);
        }
    }

    void Update()
    {
        if (burnEffect != null)
        {
            // The effect follows isOnFire every frame, so setting the flag elsewhere also shows or
            // hides it.
            burnEffect.SetActive(isOnFire);
        }
    }

    public void SetOnFire()
    {
        // Stopping the old coroutine before starting a new one restarts the timer, so burns never
        // stack; the new one keeps the old one's once-a-second ticks.
        if (isOnFire && burnRoutine != null)
        {
            StopCoroutine(burnRoutine);
        }

        isOnFire = true;
        burnRoutine = StartCoroutine(BurnDamageOverTime());
    }

    private IEnumerator BurnDamageOverTime()
    {
        // With burnDuration 5 this deals damage 5 times, once per second, and ends early when the
        // enemy dies. A restart waits for the next tick, so setting it on fire again adds no hit.
        if (Time.time < nextBurnTime) yield return new WaitForSeconds(nextBurnTime - Time.time);
        for (float elapsed = 0f; elapsed < burnDuration && vitals != null && !vitals.isDead; elapsed++)
        {
            vitals.TakeDamage(damagePerSecond, false, Weapon.Flamethrower);
            nextBurnTime = Time.time + 1f;

            yield return new WaitForSeconds(1f);
        }

        isOnFire = false;
    }
}
