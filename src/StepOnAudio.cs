/*
 * Plays stepAudio when a collider enters the trigger. When isOneTime is false, only the Player tag
 * plays it, on every entry. When it is true, the first collider of any tag plays it, once.
 */
using UnityEngine;

public class StepOnAudio : MonoBehaviour
{
    [Header("Audio Controller")]
    public bool isOneTime;
    /// <summary>
    /// This is set on every play but read only in one-time mode.
    /// </summary>
    public bool hasPlayed;

    [Space(3)]
    public AudioSource stepAudio;

    private void OnTriggerEnter(Collider other)
    {
        if (isOneTime == false)
        {
            if (other.CompareTag("Player"))
            {
                stepAudio.Play();
                hasPlayed = true;
            }
        }
        else
        {
            if (hasPlayed == false)
            {
                stepAudio.Play();
                hasPlayed = true;
            } 
        }
    }
}
