/*
 * Once hasStrippers is set, every frame forces each light switch off and unable to toggle. It also
 * unlocks the exit door, marks it as a scene transition and hides its hint. The outage sound plays
 * only once, guarded by soundPlayed. Nothing here undoes these settings.
 */
using UnityEngine;

public class ElectricBoxController : MonoBehaviour
{
    [Header("Electric Box Controller")]
    public bool hasStrippers;

    [Space(5)]
    public GameObject[] lightSwitches;

    [Header("Audio Controller")]
    public AudioSource powerOutage;
    bool soundPlayed;

    [Header("Lockdown Lifted Settings")]
    public DoorController exitDoor;
    public GameObject exitDoorHint;

    private void Update()
    {
        if (hasStrippers)
        {
            foreach(GameObject lightSwitch in lightSwitches)
            {
                // The component is enabled again so that its own Update shows the off objects.
                ElectronicsToggle toggle = lightSwitch.GetComponent<ElectronicsToggle>();
                toggle.enabled = true;
                toggle.isOn = false;
                toggle.canToggle = false;
            }

            exitDoor.doorStates.isLocked = false;
            exitDoor.doorStates.isSceneTransition = true;
            exitDoorHint.SetActive(false);

            if (soundPlayed == false)
            {
                powerOutage.Play();
                soundPlayed = true;
            }
            
        }
    }
}
