/*
 * Opening hides the closed door object, shows the open one, plays the door clip and activates each
 * object in contents. Nothing stops a second call, which plays the sound again.
 */
using System.Collections.Generic;
using UnityEngine;

public class OpenContainer : MonoBehaviour
{
    [Header("Door Controller")]
    public GameObject thisDoor;
    public GameObject otherDoor;

    [Header("Audio Controller")]
    public AudioSource doorAudio;
    public AudioClip doorClip;

    [Header("Container Controller")]
    public List<GameObject> contents;

    public void Open()
    {
        thisDoor.SetActive(false);
        otherDoor.SetActive(true);

        doorAudio.clip = doorClip;
        doorAudio.Play();

        foreach(GameObject content in contents)
        {
            content.SetActive(true);
        }
    }
}
