/*
 * A code panel for a locked door. The digit buttons append to the input field, pressBack clears
 * it, and pressSend compares the whole text with correctCode. A match sets codeAccepted, which
 * Update turns into an unlocked door every frame. While isViewingKeypad is true, each frame shows
 * the panel, deactivates the player object and pauses time. pressClose only clears that flag, and
 * the next Update hides the panel.
 */
using UnityEngine;
using TMPro;

public class KeypadController : MonoBehaviour
{
    [Header("Keypad Controller")]
    public bool codeAccepted;
    public TMP_InputField codeInputField;

    [Space(3)]
    public string correctCode;

    [Header("Audio Controller")]
    public AudioSource clickAudio;
    public AudioSource rightAudio;
    public AudioSource wrongAudio;

    [Header("UI Controller")]
    public bool isViewingKeypad;
    public GameObject keypadPopUp;

    GameObject thePlayer;

    [Header("Script References")]
    public DoorController doorController;

    private void Start()
    {
        // The object is found once by tag; the panel deactivates and reactivates it.
        thePlayer = GameObject.FindWithTag("PlayerManager");
    }

    private void Update()
    {
        // Update still runs when timeScale is 0, so the panel keeps working while the game is
        // paused.
        UnlockDoor();
        ViewKeypad();
    }

    private void UnlockDoor()
    {
        if (codeAccepted == true)
        {
            // Once the code is accepted, this runs every frame. A later wrong code clears
            // codeAccepted but does not lock the door again.
            doorController.doorStates.isLocked = false;
            doorController.doorStates.isUnlocked = true;
        }
    }

    private void ViewKeypad()
    {
        if (isViewingKeypad == true)
        {
            keypadPopUp.SetActive(true);
            thePlayer.SetActive(false);
            // This is called every frame while viewing, so timeScale stays at 0 and the cursor
            // stays free.
            PauseGame();
        }
        else if (keypadPopUp.activeSelf)
        {
            // Only a panel that is showing closes, so a closed one leaves the player to any other
            // view that holds it.
            // Closing the panel does not restore timeScale or the cursor; that needs ResumeGame.
            keypadPopUp.SetActive(false);
            thePlayer.SetActive(true);
        }
    }

    public void pressOne()
    {
        // Digits are appended with no length limit; for example, pressing 4, 2, 7 gives "427".
        codeInputField.text += "1";
        clickAudio.Play();
    }
    public void pressTwo()
    {
        codeInputField.text += "2";
        clickAudio.Play();
    }
    public void pressThree()
    {
        codeInputField.text += "3";
        clickAudio.Play();
    }
    public void pressFour()
    {
        codeInputField.text += "4";
        clickAudio.Play();
    }
    public void pressFive()
    {
        codeInputField.text += "5";
        clickAudio.Play();
    }
    public void pressSix()
    {
        codeInputField.text += "6";
        clickAudio.Play();
    }
    public void pressSeven()
    {
        codeInputField.text += "7";
        clickAudio.Play();
    }
    public void pressEight()
    {
        codeInputField.text += "8";
        clickAudio.Play();
    }
    public void pressNine()
    {
        codeInputField.text += "9";
        clickAudio.Play();
    }
    public void pressZero()
    {
        codeInputField.text += "0";
        clickAudio.Play();
    }
    public void pressBack()
    {
        // Clears the whole entry, not a single digit, and plays no click.
        codeInputField.text = "";
    }
    public void pressSend()
    {
        // This is an exact string comparison, so with correctCode "0427" the entry "427" fails.
        if (codeInputField.text == correctCode)
        {
            codeAccepted = true;
            rightAudio.Play();
            // Either outcome closes the panel through the flag alone; the panel hides on the next
            // Update.
            pressClose();
        }
        else
        {
            // A wrong code empties the field and also clears any earlier acceptance.
            codeInputField.text = "";
            codeAccepted = false;
            wrongAudio.Play();
            pressClose();
        }
    }
    public void pressClose()
    {
        isViewingKeypad = false;
    }

    public void PauseGame()
    {
        Time.timeScale = 0;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }
    public void ResumeGame()
    {
        Time.timeScale = 1;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
}
