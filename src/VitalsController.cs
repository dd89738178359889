using UnityEngine;

/// <summary>
/// Holds the player's vitals. Health starts each scene from the value SceneTransitionManager
/// carries, and is written back every frame so a respawn builds on it.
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
        SceneTransitionManager.Instance.currentHealth = playerHealth;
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
