/*
 * Points a light at a target transform every frame and toggles the bodyLight object on and off
 * with the flashlight key, playing a click each time.
 */
using UnityEngine;

public class FlashlightController : MonoBehaviour
{
    [Header("Light Controller")]
    public GameObject bodyLight;
    public bool isOn;
    [Header("Position Controller")]
    public Transform theLight;
    public Transform theTarget;
    [Header("Audio Controller")]
    public AudioSource clickAudio;
    [Header("Script References")]
    public ControlsManager controlsManager;

    void Update()
    {
        theLight.LookAt(theTarget);

        // isOn is applied before the key is read, so a toggle shows on the next frame; a change to
        // isOn from another script also takes effect this way.
        if (isOn)
        {
            bodyLight.SetActive(true);
        }
        if (!isOn)
        {
            bodyLight.SetActive(false);
        }
        if (Input.GetKeyDown(controlsManager.flashlightKey) && isOn == false)
        { 
            isOn = true; 
            clickAudio.Play();
        }
        else if (Input.GetKeyDown(controlsManager.flashlightKey) && isOn == true)
        { 
            isOn = false; 
            clickAudio.Play();
        }
    }
}
