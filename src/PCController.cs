/*
 * An in-game computer screen. While isViewingPC is true, each frame shows the screen, deactivates
 * the player object and pauses time. pressClose clears that flag, and the next Update hides the
 * screen. A password overlay stays shown until pressSend matches correctCode, and FindPassword
 * applies this again every frame. The window buttons each show or hide only their own window
 * object.
 */
using UnityEngine;
using TMPro;

public class PCController : MonoBehaviour
{
    [Header("PC Controller")]
    public bool codeAccepted;
    public TMP_InputField codeInputField;

    [Space(3)]
    public string correctCode;

    [Header("Audio Controller")]
    public AudioSource clickAudio;
    public AudioSource rightAudio;
    public AudioSource wrongAudio;

    [Header("UI Controller")]
    public bool isViewingPC;
    public GameObject pcPopUp;

    [Space(3)]
    public GameObject passwordManagerWindow;
    public GameObject passwordOverlay;
    public GameObject fileManagerWindow;
    public GameObject photoAWindow;
    public GameObject noteAWindow;

    GameObject thePlayer;

    private void Start()
    {
        // The object is found once by tag; the screen deactivates and reactivates it.
        thePlayer = GameObject.FindWithTag("PlayerManager");
    }

    private void Update()
    {
        ViewPC();
        // This runs every frame, so the overlay follows codeAccepted with no extra call.
        FindPassword();
    }

    private void ViewPC()
    {
        if (isViewingPC == true)
        {
            pcPopUp.SetActive(true);
            thePlayer.SetActive(false);
            // This is called every frame while viewing, so timeScale stays at 0 and the cursor
            // stays free.
            PauseGame();
        }
        else if (pcPopUp.activeSelf)
        {
            // Only a screen that is showing closes, so a closed one leaves the player to any other
            // view that holds it.
            // Closing does not restore timeScale or the cursor; that needs ResumeGame.
            pcPopUp.SetActive(false);
            thePlayer.SetActive(true);
        }
    }

    private void FindPassword()
    {
        if (codeAccepted == true)
        {
            passwordOverlay.SetActive(false);
        }
        else
        {
            // A later wrong entry sets codeAccepted to false, which brings the overlay back.
            passwordOverlay.SetActive(true);
        }
    }

    public void pressClose()
    {
        isViewingPC = false;
    }

    public void pressSend()
    {
        // An exact, case-sensitive comparison of the whole text.
        if (codeInputField.text == correctCode)
        {
            // A match leaves the screen open; it closes only through pressClose.
            codeAccepted = true;
            rightAudio.Play();
        }
        else
        {
            // A wrong entry empties the field and clears any earlier acceptance.
            codeInputField.text = "";
            codeAccepted = false;
            wrongAudio.Play();
        }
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

    public void openPasswordWindow()
    {
        // The windows are independent, so opening one does not close another.
        passwordManagerWindow.SetActive(true);
    }
    public void closePasswordWindow()
    {
        passwordManagerWindow.SetActive(false);
    }

    public void openFileWindow()
    {
        fileManagerWindow.SetActive(true);
    }
    public void closeFileWindow()
    {
        fileManagerWindow.SetActive(false);
    }

    public void openPhotoA()
    {
        photoAWindow.SetActive(true);
    }
    public void closePhotoA()
    {
        photoAWindow.SetActive(false);
    }

    public void openNoteA()
    {
        noteAWindow.SetActive(true);
    }
    public void closeNoteA()
    {
        noteAWindow.SetActive(false);
    }
}
