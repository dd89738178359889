/*
 * Copies hasFuse onto the indicator lights, the fuse model and the gate's isOpened, every frame.
 */
using UnityEngine;

public class FuseboxController : MonoBehaviour
{
    [Header("Fusebox Controller")]
    public bool hasFuse;

    [Space(5)]
    public GameObject onLight;
    public GameObject offLight;
    public GameObject fusePrefab;

    [Header("Script References")]
    public GateController gateController;

    private void Update()
    {
        if (hasFuse == false)
        {
            onLight.SetActive(false);
            offLight.SetActive(true);
            fusePrefab.SetActive(false);

            // Because this is written every frame, any other change to the gate's isOpened is
            // overwritten on the next frame.
            gateController.isOpened = false;
        }
        else
        {
            onLight.SetActive(true);
            offLight.SetActive(false);
            fusePrefab.SetActive(true);

            gateController.isOpened = true;
        }
    }
}
