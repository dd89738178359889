/*
 * Swaps the player's held weapon from four swap keys. A press equips the matching weapon only if
 * ownedWeapons marks it as owned; it then sets exactly one HandsController weapon flag, records
 * the choice in currentlyEquipped and plays the equip sound. FirearmController reads those hand
 * flags each frame to decide which weapon fires.
 */
using UnityEngine;

public class EquipManager : MonoBehaviour
{
    /// <summary>
    /// Changes only when a swap succeeds; a key for an unowned weapon leaves it and the hand flags
    /// as they were.
    /// </summary>
    public Equipped currentlyEquipped;
    public static EquipManager Instance;
    [System.Serializable]
    public class OwnedWeaponFlags
    {
        public bool ownsPistol;
        public bool ownsRevolver;
        public bool ownsShotgun;
        public bool ownsFlamethrower;
    }
    /// <summary>
    /// A false flag makes the matching swap key do nothing, with no sound.
    /// </summary>
    public OwnedWeaponFlags ownedWeapons;
    [Header("Sound Settings")]
    public AudioSource audioSource;
    public AudioClip equipAudio;
    [Header("Script References")]
    public ControlsManager controls;
    public Animator playerAnimator;
    public PlayerController playerController;
    public HandsController handsController;
    void Start()
    {
        Instance = this;
    }
    void Update()
    {
        SwapWeapon();
    }
    /// <summary>
    /// Only one key is handled per frame, tested in the order swapA, swapB, swapC, swapD, so if two
    /// go down on the same frame the earlier one wins. Each branch clears every other hand flag,
    /// including hasNothing, so only one weapon flag stays true.
    /// </summary>
    private void SwapWeapon()
    {
        if (Input.GetKeyDown(controls.swapA))
        {
            if (ownedWeapons.ownsPistol == true)
            {
                handsController.handBools.hasNothing = false;
                handsController.handBools.hasM1911 = true;
                handsController.handBools.hasSnubNose = false;
                handsController.handBools.hasMossberg88 = false;
                handsController.handBools.hasFlamethrower = false;
                currentlyEquipped = Equipped.M1911;
                // Assigning the clip and calling Play restarts the equip sound, even if it is
                // already playing.
                audioSource.clip = equipAudio;
                audioSource.Play();
            }
        }
        else if (Input.GetKeyDown(controls.swapB))
        {
            if (ownedWeapons.ownsRevolver == true)
            {
                handsController.handBools.hasNothing = false;
                handsController.handBools.hasM1911 = false;
                handsController.handBools.hasSnubNose = true;
                handsController.handBools.hasMossberg88 = false;
                handsController.handBools.hasFlamethrower = false;
                currentlyEquipped = Equipped.SnubNose;
                audioSource.clip = equipAudio;
                audioSource.Play();
            }
        }
        else if (Input.GetKeyDown(controls.swapC))
        {
            if (ownedWeapons.ownsShotgun == true)
            {
                handsController.handBools.hasNothing = false;
                handsController.handBools.hasM1911 = false;
                handsController.handBools.hasSnubNose = false;
                handsController.handBools.hasMossberg88 = true;
                handsController.handBools.hasFlamethrower = false;
                currentlyEquipped = Equipped.Mossberg88;
                audioSource.clip = equipAudio;
                audioSource.Play();
            }
        }
        else if (Input.GetKeyDown(controls.swapD))
        {
            if (ownedWeapons.ownsFlamethrower == true)
            {
                handsController.handBools.hasNothing = false;
                handsController.handBools.hasM1911 = false;
                handsController.handBools.hasSnubNose = false;
                handsController.handBools.hasMossberg88 = false;
                handsController.handBools.hasFlamethrower = true;
                currentlyEquipped = Equipped.Flamethrower;
                audioSource.clip = equipAudio;
                audioSource.Play();
            }
        }
    }
}
