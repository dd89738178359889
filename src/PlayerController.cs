using UnityEngine;

/// <summary>
/// Holds the player's state flags that the weapon scripts read.
/// </summary>
public class PlayerController : MonoBehaviour
{
    [System.Serializable]
    public class plaBol
    {
        public bool isReloading;
    }
    public plaBol playerBools;
}
