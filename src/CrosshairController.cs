/*
 * Chooses each frame which crosshair images to show. A ray from the centre of the main camera's
 * view turns the interact crosshair on when it hits an object tagged Environmental, Gun, Map or
 * Item. The aiming flag on the hands controller switches between the normal and the aim crosshair.
 */
using UnityEngine;

public class CrosshairController : MonoBehaviour
{
    [Header("Crosshairs")]
    public GameObject normalCrosshair;
    public GameObject aimCrosshair;
    public GameObject interactCrosshair;

    [Header("Script References")]
    public HandsController handsController;

    public static CrosshairController Instance;

    public Camera mainCamera;

    void Start()
    {
        // Instance is set in Start, not Awake, so it is still unset during other objects' Awake
        // calls.
        Instance = this;
    }

    void Update()
    {
        ChangeCrosshair();
    }

    private void ChangeCrosshair()
    {
        RaycastHit hit;

        // Viewport point (0.5, 0.5) is the screen centre. The ray has no length limit and uses the
        // default layer mask, so the nearest collider along it decides.
        if (Physics.Raycast(mainCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f)), out hit))
        {
            if (hit.transform.CompareTag("Environmental"))
            {
                interactCrosshair.SetActive(true);
            }
            else if (hit.transform.CompareTag("Gun"))
            {
                interactCrosshair.SetActive(true);
            }
            else if (hit.transform.CompareTag("Map"))
            {
                interactCrosshair.SetActive(true);
            }
            else if (hit.transform.CompareTag("Item"))
            {
                interactCrosshair.SetActive(true);
            }
            else
            {
            interactCrosshair.SetActive(false);
            }
        }
        else
        {
            // Nothing in the way, such as the open sky, is nothing to interact with.
            interactCrosshair.SetActive(false);
        }

        if (handsController.handBools.isAiming)
        {
            normalCrosshair.SetActive(false);
            aimCrosshair.SetActive(true);
        }
        else
        {
            normalCrosshair.SetActive(true);
            aimCrosshair.SetActive(false);
        }
    }
}
