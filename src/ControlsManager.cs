/*
 * Holds the game's key bindings as fields that can be edited in the Inspector. They are reached
 * through a static Instance that Awake assigns, so code that reads it from Start onward finds it
 * set.
 */
using UnityEngine;

public class ControlsManager : MonoBehaviour
{
    /// <summary>
    /// If several of these exist, the one that wakes last is kept.
    /// </summary>
    public static ControlsManager Instance;

    private void Awake()
    {
        Instance = this;
    }

    [Header("Controls")]
    public KeyCode interactKey = KeyCode.E;
    public KeyCode sprintKey = KeyCode.LeftShift;
    public KeyCode pauseKey = KeyCode.Escape;
    public KeyCode flashlightKey = KeyCode.F;
    public KeyCode inventoryKey = KeyCode.I;
    public KeyCode aimKey = KeyCode.Mouse1;
    public KeyCode fireKey = KeyCode.Mouse0;
    public KeyCode reloadKey = KeyCode.R;

    [Space(3)]
    public KeyCode swapA = KeyCode.Alpha1;
    public KeyCode swapB = KeyCode.Alpha2;
    public KeyCode swapC = KeyCode.Alpha3;
    public KeyCode swapD = KeyCode.Alpha4;

    public KeyCode staggerKey = KeyCode.Space;
}
