/*
 * Drives a physics door from state flags. Each frame a locked door has its rigidbody frozen and
 * the locked clip loaded, and an unlocked door is freed with the open clip loaded. When the player
 * enters the trigger, the door either plays the loaded clip or, if it is marked as a scene
 * transition, asks LoadingController to load sceneTransitionID.
 */
using UnityEngine;

public class DoorController : MonoBehaviour
{
    [Header("| Door Controller |")]
    public Rigidbody doorRigidbody;
    public BoxCollider audioTrigger;
    public DoorStateFlags doorStates;

    [System.Serializable]
    public class DoorStateFlags
    {
        public bool isLocked;
        public bool isUnlocked;
        public bool isSceneTransition;
    }

    public int sceneTransitionID;
    public float repeatDelay = 5f;

    [Header("| Audio Controller |")]
    public AudioSource doorAudioSource;
    public DoorClips doorAudio;

    [System.Serializable]
    public class DoorClips
    {
        public AudioClip doorOpen;
        public AudioClip doorClose;
        public AudioClip doorLocked;
    }

    private int touchCount;

    private void Update()
    {
        DoorStates();
    }

    private void DoorStates()
    {
        // isLocked is checked first, so it wins when both flags are set. With neither flag set,
        // the constraints and the clip are left as they were.
        if (doorStates.isLocked)
        {
            doorRigidbody.constraints = RigidbodyConstraints.FreezeAll;
            doorAudioSource.clip = doorAudio.doorLocked;
        }
        else if (doorStates.isUnlocked)
        {
            doorRigidbody.constraints = RigidbodyConstraints.None;
            doorAudioSource.clip = doorAudio.doorOpen;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (!doorStates.isSceneTransition)
            {
                touchCount++;
                // Only the first entry plays a sound. The count is reset on exit only while the
                // door is locked, so a locked door plays its clip on every visit.
                if (touchCount == 1)
                {
                    doorAudioSource.Play();
                }
            }
            else
            {
                LoadingController.Instance.LoadScene(sceneTransitionID);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") && doorStates.isLocked)
        {
            touchCount = 0;
        }
    }
}
