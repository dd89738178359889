/*
 * Moves this object to the assigned transform's position every frame without copying its rotation,
 * and logs a reminder once at Start if no transform is assigned.
 */
using UnityEngine;

public class EmitterPositionController : MonoBehaviour
{
    public Transform PlayerOrCamera;

    void Start()
    {
        if (PlayerOrCamera == null)
        {
            Debug.Log("You should attach player object or camera parent object to EmitterPositionController script.");
        }
    }

    void Update()
    {
        if (PlayerOrCamera != null)
        {
            transform.position = PlayerOrCamera.position;
        }
    }
}
