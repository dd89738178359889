/*
 * A switch that shows onPrefabs while isOn is true and offPrefabs otherwise, applied again every
 * frame. Toggle flips isOn only when canToggle is set.
 */
using UnityEngine;

public class ElectronicsToggle : MonoBehaviour
{
    [Header("On/Off Controller")]
    public bool canToggle;
    public bool isOn;

    [Space(5)]
    public GameObject[] onPrefabs;
    public GameObject[] offPrefabs;
    private void Update()
    {
        ToggleDefinition();
    }
    private void ToggleDefinition()
    {
        SetActiveForArray(onPrefabs, isOn);
        SetActiveForArray(offPrefabs, !isOn);
    }
    private void SetActiveForArray(GameObject[] targets, bool active)
    {
        for (int i = 0; i < targets.Length; i++)
        {
            var g = targets[i];
            // Skips null entries and objects already in the wanted state, so the per-frame pass
            // makes no needless SetActive calls.
            if (g != null && g.activeSelf != active)
                g.SetActive(active);
        }
    }

    [Header("Audio Controller")]
    public AudioSource audioSource;
    public AudioClip toggleSound;
    public void Toggle()
    {
        // The click sound below plays even when the switch cannot toggle.
        if (canToggle)
        {
            isOn = !isOn;
        }
        audioSource.clip = toggleSound;
        audioSource.Play();
    }
}
