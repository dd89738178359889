/*
 * Polls the inventory each frame for the item with strippersID. UseStrippers then passes it to the
 * electric box by setting its flag, and the item stays in the inventory.
 */
using System.Linq;
using UnityEngine;

public class WireCuttersManager : MonoBehaviour
{
    [Header("Wire Cutters Settings")]
    public int strippersID;
    public bool hasStrippers;

    [Header("Electric Box Settings")]
    public ElectricBoxController electricBoxController;

    void Update()
    {
        hasStrippers = InventoryManager.Instance.Items.Any(item => item.itemId == strippersID);
    }

    public void UseStrippers()
    {
        if (hasStrippers)
        {
            electricBoxController.hasStrippers = true;
        }
    }
}
