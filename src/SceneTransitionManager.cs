using UnityEngine;

/// <summary>
/// Carries the player's health from one scene to the next. Only the first one lives on.
/// </summary>
public class SceneTransitionManager : MonoBehaviour
{
    public static SceneTransitionManager Instance;

    [Header("Carried Vitals")]
    public float currentHealth = 100f;

    private void Awake()
    {
        // A scene that brings its own copy loses it, so the carried value survives the load.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
