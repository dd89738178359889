using UnityEngine;

/// <summary>
/// Holds the player's state flags that the weapon scripts read.
/// </summary>
public class PlayerController : MonoBehaviour
{
    [System.Serializable]
    public class PlayerFlags
    {
        public bool isReloading;
    }
    public PlayerFlags playerBools;
}
