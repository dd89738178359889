using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the carried items and ammo. Other scripts read and spend them through Instance.
/// </summary>
public class InventoryManager : MonoBehaviour
{
    public static InventoryManager Instance;

    [Header("Items")]
    public List<Item> Items = new List<Item>();
    public int currentInventorySpace;

    [Header("Ammo")]
    public int currentPistolAmmo;
    public int currentRevolverAmmo;
    public int currentShotgunAmmo;
    public int currentFlamethrowerAmmo;

    [Header("Notifications")]
    public Transform notificationContent;

    private void Awake()
    {
        Instance = this;
    }
}
