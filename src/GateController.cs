/*
 * Slides theGate vertically toward the height of the opened or closed marker, and plays a sound
 * whenever isOpened changes.
 */
using UnityEngine;

public class GateController : MonoBehaviour
{
    [Header("Gate Controller")]
    public bool isOpened;
    public GameObject theGate;

    [Space(5)]
    public GameObject openedPosition;
    public GameObject closedPosition;

    [Range(0, 10)]
    public float speed;

    [Header("Audio Settings")]
    public AudioSource audioSource;

    bool previousState;

    private void Start()
    {
        // Starting from the initial state keeps the sound from playing on the first frame.
        previousState = isOpened;
    }

    private void Update()
    {
        if (isOpened != previousState)
        {
            audioSource.Play();
            previousState = isOpened;
        }

        Vector3 targetPos = isOpened ? openedPosition.transform.position : closedPosition.transform.position;
        Vector3 currentPos = theGate.transform.position;

        // Only y follows the target; x and z stay where they are, so the markers set the height
        // and nothing else.
        Vector3 newPos = new Vector3(currentPos.x, targetPos.y, currentPos.z);
        // Moves at most speed units per second and stops exactly at the target height.
        theGate.transform.position = Vector3.MoveTowards(currentPos, newPos, speed * Time.deltaTime);

    }
}
