/*
 * A trigger volume that acts on whatever stays inside it. While the Player is inside, it changes
 * one vital on VitalsController.Instance at a per-second rate, or it sets a death type on
 * DeathController.Instance and takes 100 off health. The flag groups are checked in a fixed order
 * and only the first true flag acts, so any later flag on the same trigger does nothing. Rates
 * come from increaseValue and decreaseValue multiplied by the frame time. An Enemy inside is set
 * on fire through its BurnController.
 */
using UnityEngine;

public class AdjustVitals : MonoBehaviour
{
    public HealthFlags _Health;
    [System.Serializable]
    public class HealthFlags
    {
        public bool makeHeal;
        public bool makeDamage;
    }

    public SanityFlags _Sanity;
    [System.Serializable]
    public class SanityFlags
    {
        public bool makeSane;
        public bool makeInsane;
    }

    public TemperatureFlags _Tempurature;
    [System.Serializable]
    public class TemperatureFlags
    {
        public bool makeWarm;
        public bool makeCold;
    }

    public DeathFlags _Death;
    [System.Serializable]
    public class DeathFlags
    {
        public bool makeDieNormal;
        public bool makeDieHeadless;
        public bool makeDieBurning;
    }

    /// <summary>
    /// These are units per second, because each call multiplies them by Time.deltaTime. For
    /// example, with decreaseValue 5 and a 0.02 s step, each call takes 0.1 off.
    /// </summary>
    [Range(0, 10)]
    public float increaseValue;
    [Range(0, 10)]
    public float decreaseValue;

    /// <summary>
    /// This runs on every step for each collider that stays inside, not only when it enters, so the
    /// small per-call changes add up over time.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // The flags are checked in this order: damage before heal, sane before insane, cold
            // before warm, then the three death types.
            if (_Health.makeDamage)
            {
                VitalsController.Instance.playerHealth -= decreaseValue * Time.deltaTime;
            }
            else if (_Health.makeHeal)
            {
                VitalsController.Instance.playerHealth += increaseValue * Time.deltaTime;
            }
            else if (_Sanity.makeSane)
            {
                VitalsController.Instance.playerSanity += increaseValue * Time.deltaTime;
            }
            else if (_Sanity.makeInsane)
            {
                VitalsController.Instance.playerSanity -= decreaseValue * Time.deltaTime;
            }
            else if (_Tempurature.makeCold)
            {
                VitalsController.Instance.playerTempurature -= decreaseValue * Time.deltaTime;
            }
            else if (_Tempurature.makeWarm)
            {
                VitalsController.Instance.playerTempurature += increaseValue * Time.deltaTime;
            }
            else if (_Death.makeDieNormal)
            {
                // The death branches run again on every stay call, so health drops by another 100
                // on each step while the player stays inside.
                DeathController.Instance.DeathTypes.normalDeath = true;
                VitalsController.Instance.playerHealth -= 100;
            }
            else if (_Death.makeDieHeadless)
            {
                DeathController.Instance.DeathTypes.decapitate = true;
                VitalsController.Instance.playerHealth -= 100;
            }
            else if (_Death.makeDieBurning)
            {
                DeathController.Instance.DeathTypes.burn = true;
                VitalsController.Instance.playerHealth -= 100;
            }
            else
            {
                // This is reached only when no flag in any group is set.
                Debug.Log("What was this trigger supposed to do again?");
            }
        }

        if (other.CompareTag("Enemy"))
        {
            // This is called on every stay step, not just on entry, so the burn is started again
            // through SetOnFire for as long as the enemy stays inside.
            other.gameObject.GetComponent<BurnController>().SetOnFire();
        }
    }
}
