/*
 * A combination safe with four digits. The Up and Down buttons step each digit, and Update wraps
 * each digit into 0–9, shows it, and checks all four against the correct numbers. On a match, the
 * success sound plays once, codeAccepted stays true from then on, the view closes and the game
 * resumes. After that, UnlockSafe opens the door and shows the contents every frame. While
 * isViewingSafe is true, ViewSafe shows the panel, deactivates the player object and pauses time
 * each frame.
 */
using UnityEngine;
using TMPro;

public class SafeController : MonoBehaviour
{
    [Header(" | ---- Safe Controller ---- | ")]
    public bool codeAccepted;

    [Space(3)]
    public int firstCorrectNumber;
    public int secondCorrectNumber;
    public int thirdCorrectNumber;
    public int fourthCorrectNumber;

    [Space(3)]
    public GameObject closedDoor;
    public GameObject openedDoor;
    public GameObject safeContents;

    [Header(" | ---- Code Manager ---- | ")]
    public int firstNumber;
    public TextMeshProUGUI firstNumberVisual;
    [Space(5)]
    public int secondNumber;
    public TextMeshProUGUI secondNumberVisual;
    [Space(5)]
    public int thirdNumber;
    public TextMeshProUGUI thirdNumberVisual;
    [Space(5)]
    public int fourthNumber;
    public TextMeshProUGUI fourthNumberVisual;

    [Header(" | ---- Audio Controller ---- | ")]
    public AudioSource clickAudio;
    public AudioSource rightAudio;

    [Header(" | ---- UI Controller ---- | ")]
    public bool isViewingSafe;
    public GameObject safePopUp;

    GameObject thePlayer;

    private void Start()
    {
        // The object is found once by tag; the view deactivates and reactivates it.
        thePlayer = GameObject.FindWithTag("PlayerManager");
    }

    private void Update() 
    {
        // The text is set before the wrap below, so a digit pushed to 10 reads 10 for one frame
        // before it shows 0.
        firstNumberVisual.text = firstNumber.ToString();
        secondNumberVisual.text = secondNumber.ToString();
        thirdNumberVisual.text = thirdNumber.ToString();
        fourthNumberVisual.text = fourthNumber.ToString();

        // For example, Up from 9 gives 10, which is reset to 0, and Down from 0 gives -1, which is
        // reset to 9. Any value of 10 or more becomes 0, and any negative value becomes 9.
        if (firstNumber >= 10) firstNumber = 0;
        if (firstNumber <= -1) firstNumber = 9;
        if (secondNumber >= 10) secondNumber = 0;
        if (secondNumber <= -1) secondNumber = 9;
        if (thirdNumber >= 10) thirdNumber = 0;
        if (thirdNumber <= -1) thirdNumber = 9;
        if (fourthNumber >= 10) fourthNumber = 0;
        if (fourthNumber <= -1) fourthNumber = 9;

        if (firstNumber == firstCorrectNumber && 
            secondNumber == secondCorrectNumber && 
            thirdNumber == thirdCorrectNumber &&
            fourthNumber == fourthCorrectNumber)
        {
            // The sound plays only on the first matching frame; later frames find codeAccepted
            // already true.
            if (codeAccepted == false)
                rightAudio.Play();
            // It is never set back to false here, so the safe stays open even if the digits change
            // later.
            codeAccepted = true;
            // A match closes the safe view at once and resumes the game that the open view paused.
            if (isViewingSafe) ResumeGame();
            // While the digits still match, this runs every frame, so any attempt to open the view
            // again is cancelled straight away.
            isViewingSafe = false;
        }

        // The match check above runs first, so in the matching frame ViewSafe sees the cleared
        // flag and hides the panel instead of pausing again.
        UnlockSafe();
        ViewSafe();
    }

    private void UnlockSafe()
    {
        if(codeAccepted == true)
        {
            closedDoor.SetActive(false);
            openedDoor.SetActive(true);
            safeContents.SetActive(true);
        }
    }

    private void ViewSafe()
    {
        if (isViewingSafe == true)
        {
            safePopUp.SetActive(true);
            thePlayer.SetActive(false);
            PauseGame();
        }
        else if (safePopUp.activeSelf)
        {
            // Only a view that is showing closes, so a closed one leaves the player to any other
            // view that holds it.
            // Closing does not restore timeScale or the cursor; that needs ResumeGame.
            safePopUp.SetActive(false);
            thePlayer.SetActive(true);
        }
    }

    public void UpNumberA()
    {
        // No wrapping happens here; Update wraps the digit before the next check.
        firstNumber += 1;
        clickAudio.Play();
    }

    public void DownNumberA()
    {
        firstNumber -= 1;
        clickAudio.Play();
    }

    public void UpNumberB()
    {
        secondNumber += 1;
        clickAudio.Play();
    }

    public void DownNumberB()
    {
        secondNumber -= 1;
        clickAudio.Play();
    }

    public void UpNumberC()
    {
        thirdNumber += 1;
        clickAudio.Play();
    }

    public void DownNumberC()
    {
        thirdNumber -= 1;
        clickAudio.Play();
    }

    public void UpNumberD()
    {
        fourthNumber += 1;
        clickAudio.Play();
    }

    public void DownNumberD()
    {
        fourthNumber -= 1;
        clickAudio.Play();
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

    public void pressClose()
    {
        // Only clears the flag; the panel hides on the next Update.
        isViewingSafe = false;
    }
}
