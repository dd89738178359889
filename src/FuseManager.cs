/*
 * Tracks whether the inventory holds the item with fuseID. When UseFuse is called, it hands the
 * fuse to a fuse box by setting that box's flag, removes the item and frees one inventory slot.
 */
using System.Linq;
using UnityEngine;

public class FuseManager : MonoBehaviour
{
    [Header("Fuse Settings")]
    public int fuseID;
    public bool hasFuse;

    [Header("Fuse Box Settings")]
    public FuseboxController fuseboxController;

    void Update()
    {
        hasFuse = InventoryManager.Instance.Items.Any(item => item.itemId == fuseID);
    }

    public void UseFuse()
    {
        if(hasFuse)
        {
            fuseboxController.hasFuse = true;

            // hasFuse comes from the last Update. If there are duplicates, only the first matching
            // item is removed.
            Item fuse = InventoryManager.Instance.Items.FirstOrDefault(item => item.itemId == fuseID);

            InventoryManager.Instance.Items.Remove(fuse);
            InventoryManager.Instance.currentInventorySpace -= 1;
        }
    }
}
