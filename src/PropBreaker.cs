/*
 * Breaks any Destructable-tagged prop whose collider enters this object's trigger by calling its
 * BreakController with a value of 100.
 */
using UnityEngine;

public class PropBreaker : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        // If this touches a "Destructable" prop, break it
        if (other.CompareTag("Destructable"))
        {
            BreakController breakController = other.GetComponent<BreakController>();

            if (breakController != null)
            {
                breakController.Break(100f);
            }
        }
    }
}
