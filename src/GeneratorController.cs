/*
 * Runs a generator with two fuse slots, A and B. Each frame it polls the inventory for each fuse's
 * item ID and shows each slot's on or off light and fuse model according to whether that slot is
 * placed. The generator is on only when both slots are placed. PlaceFuse fills slots from the
 * fuses being carried, and while the generator is on, Generator unlocks a door for a scene
 * transition and toggles two object lists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GeneratorController : MonoBehaviour
{
    [Header("Fusebox A Controller")]
    public bool hasFuseA;
    public int fuseAID;
    [Space(5)]
    public GameObject onLightA;
    public GameObject offLightA;
    public GameObject fuseAPrefab;

    [Header("Fusebox B Controller")]
    public bool hasFuseB;
    public int fuseBID;
    [Space(5)]
    public GameObject onLightB;
    public GameObject offLightB;
    public GameObject fuseBPrefab;

    private bool placedFuseA;
    private bool placedFuseB;

    [Header("Generator Controller")]
    public bool isGeneratorOn;

    [Header("Misc Controllers")]
    public DoorController doorToUnlock;
    public List<GameObject> objectsToActivate;
    public List<GameObject> objectsToDeactivate;

    void Start()
    {
        placedFuseA = false;
        placedFuseB = false;
    }

    void Update()
    {
        // These are overwritten every frame, so values set in the Inspector do not last.
        hasFuseA = InventoryManager.Instance.Items.Any(item => item.itemId == fuseAID);
        hasFuseB = InventoryManager.Instance.Items.Any(item => item.itemId == fuseBID);

        if(!placedFuseA)
        {
            onLightA.SetActive(false);
            offLightA.SetActive(true);
            fuseAPrefab.SetActive(false);
        }
        else
        {
            onLightA.SetActive(true);
            offLightA.SetActive(false);
            fuseAPrefab.SetActive(true);
        }

        if (!placedFuseB)
        {
            onLightB.SetActive(false);
            offLightB.SetActive(true);
            fuseBPrefab.SetActive(false);
        }
        else
        {
            onLightB.SetActive(true);
            offLightB.SetActive(false);
            fuseBPrefab.SetActive(true);
        }

        if (placedFuseA && placedFuseB)
        {
            isGeneratorOn = true;
        }
        else
        {
            isGeneratorOn = false;
        }

        Generator();
    }

    /// <summary>
    /// Each carried fuse fills its own slot. Carrying only A places A and leaves the generator off
    /// until B is carried and this is called again. Slots are not cleared after Start, and the fuse
    /// items stay in the inventory.
    /// </summary>
    public void PlaceFuse()
    {
        if (hasFuseA)
        {
            placedFuseA = true;
        }

        if (hasFuseB)
        {
            placedFuseB = true;
        }

        if (hasFuseA && hasFuseB)
        {
            placedFuseA = true;
            placedFuseB = true;
        }
    }

    private void Generator()
    {
        if(isGeneratorOn)
        {
            // With isSceneTransition set, the player entering that door's trigger loads its scene
            // instead of playing a clip. This and the list toggles repeat every frame while the
            // generator is on.
            doorToUnlock.doorStates.isLocked = false;
            doorToUnlock.doorStates.isSceneTransition = true;

            foreach(GameObject objects in objectsToActivate)
            {
                objects.SetActive(true);
            }
            foreach (GameObject objects in objectsToDeactivate)
            {
                objects.SetActive(false);
            }
        }
    }
}
