using UnityEngine;

/// <summary>
/// Holds what the player's hands carry and whether they aim. EquipManager writes the weapon flags;
/// the aim flag follows the aim key every frame.
/// </summary>
public class HandsController : MonoBehaviour
{
    [System.Serializable]
    public class HandFlags
    {
        public bool hasNothing = true;
        public bool hasM1911;
        public bool hasSnubNose;
        public bool hasMossberg88;
        public bool hasFlamethrower;
        [Space(3)]
        public bool isAiming;
    }
    public HandFlags handBools;

    void Update()
    {
        handBools.isAiming = Input.GetKey(ControlsManager.Instance.aimKey);
    }
}
