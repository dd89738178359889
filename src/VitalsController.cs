using UnityEngine;

/// <summary>
/// Holds the player's vitals. Health starts each scene from the value SceneTransitionManager
/// carries, and is written back every frame while the player lives, up to and including the frame
/// its health falls to 0 or below, so a respawn builds on the health the player died with.
/// </summary>
public class VitalsController : MonoBehaviour
{
    public static VitalsController Instance;

    [Header("Vitals")]
    public float playerHealth = 100f;
    public float playerSanity = 100f;
    public float playerTempurature;

    [Header("Vital States")]
    public bool isInsane;

    private bool isDead;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // Read in Start, so the manager kept from the last scene has already woken.
        playerHealth = SceneTransitionManager.Instance.currentHealth;
    }

    private void Update()
    {
        // Sanity at zero or below makes SanitySwapper show the insane versions of objects.
        isInsane = playerSanity <= 0;
        // Writing stops at death, so the body's later losses don't reach the carried value, and a
        // respawn click whose script updates before this one isn't overwritten.
        if (!isDead)
        {
            SceneTransitionManager.Instance.currentHealth = playerHealth;
            isDead = playerHealth <= 0;
        }
    }

    public void TakeDamage(float amount)
    {
        playerHealth -= amount;
    }

    public void DecreaseSanity(float amount)
    {
        playerSanity -= amount;
    }
}
