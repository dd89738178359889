/*
 * Unlocks a door once the inventory holds the item with keyID, which makes DoorController free the
 * rigidbody and load the open clip. The flags are only ever set here, so losing the key does not
 * lock the door again.
 */
using System.Linq;
using UnityEngine;

public class UnlockManager : MonoBehaviour
{
    [Header("Key Settings")]
    public int keyID;
    public bool hasKey;

    [Header("Door Settings")]
    public DoorController theDoor;

    void Update()
    {
        hasKey = InventoryManager.Instance.Items.Any(item => item.itemId == keyID);

        if (hasKey)
        {
            theDoor.doorStates.isLocked = false;
            theDoor.doorStates.isUnlocked = true;
        }
    }
}
