/*
 * A breakable window. Update shows either the fixed or the broken model, keeps the freeze trigger
 * active only when the window is broken, and keeps the matching clip on windowAudio. Break sets
 * isBroken once a single hit reaches damageThreshold, and nothing here sets it back.
 */
using UnityEngine;

public class WindowController : MonoBehaviour
{
    [Header("Window Controller")]
    [Range(0, 10)]
    public float damageThreshold;
    public bool isBroken;

    [Space(3)]
    public GameObject fixedPrefab;
    public GameObject brokenPrefab;
    public GameObject freezeTrigger;

    [Header("Audio Controller")]
    public AudioSource windowAudio;
    public AudioClip fixedAudio;
    public AudioClip brokenAudio;


    private void Update()
    {
        BreakDefinition();
    }

    private void BreakDefinition()
    {
        if (isBroken == true)
        {
            fixedPrefab.SetActive(false);
            brokenPrefab.SetActive(true);
            freezeTrigger.SetActive(true);

            // The clip starts again when it is the wrong one or has stopped. So the current
            // state's clip plays again each time it ends, and it switches at once when the window
            // breaks.
            if (windowAudio.clip != brokenAudio || !windowAudio.isPlaying)
            {
                windowAudio.clip = brokenAudio;
                windowAudio.Play();
            }
        }
        else
        {
            fixedPrefab.SetActive(true);
            brokenPrefab.SetActive(false);
            freezeTrigger.SetActive(false);

            if (windowAudio.clip != fixedAudio || !windowAudio.isPlaying)
            {
                windowAudio.clip = fixedAudio;
                windowAudio.Play();
            }
        }
    }

    public void Break(float damage)
    {
        if (damage >= damageThreshold)
        {
            isBroken = true;
        }
    }
}
