/*
 * Shows insanePrefab while VitalsController.Instance.isInsane is true and sanePrefab otherwise.
 * This is checked every frame, so the swap follows the flag in both directions.
 */
using UnityEngine;

public class SanitySwapper : MonoBehaviour
{
    [Header("Swap Settings")]
    public GameObject sanePrefab;
    public GameObject insanePrefab;

    private void Update()
    {
        if (VitalsController.Instance.isInsane == true)
        {
            sanePrefab.SetActive(false);
            insanePrefab.SetActive(true);
        }
        else
        {
            sanePrefab.SetActive(true);
            insanePrefab.SetActive(false);
        }
    }
}
