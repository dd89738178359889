/*
 * Shows fixedPrefab or brokenPrefab every frame, depending on isBroken. Break sets isBroken once a
 * single hit reaches damageThreshold.
 */
using UnityEngine;

public class PropDamage : MonoBehaviour
{
    [Header("Change By Damage")]
    [Range(0, 100)]
    public float damageThreshold;
    public bool isBroken;
    public GameObject fixedPrefab;
    public GameObject brokenPrefab;
    private void Update()
    {
        BreakDefinition();
    }

    private void BreakDefinition()
    {
        if(isBroken == true)
        {
            fixedPrefab.SetActive(false);
            brokenPrefab.SetActive(true);
        }
        else
        {
            fixedPrefab.SetActive(true);
            brokenPrefab.SetActive(false);
        }
    }

    public void Break(float damage)
    {
        if (damage >= damageThreshold)
        {
            // This is one-way: nothing here sets isBroken back, and hits below the threshold do
            // not add up.
            isBroken = true;
        }
    }
}
