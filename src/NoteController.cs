/*
 * Picking up a note sets the flag in NoteManager.Instance.notes that matches noteType and destroys
 * notePrefab. It then spawns a notification popup under
 * InventoryManager.Instance.notificationContent. Each note type sets only its own flag.
 */
using UnityEngine;

public class NoteController : MonoBehaviour
{
    [Header("Note Controller")]
    public NoteType noteType;
    public GameObject notePrefab;
    public GameObject notificationPopUp;
    /// <summary>
    /// Eleven note types are checked in turn. Any other value sets no flag and destroys nothing,
    /// but the notification is still spawned.
    /// </summary>
    public void PickUp()
    {
        // Flags are only ever set to true here; picking up a note never clears one.
        if (noteType == NoteType.testNote)
        {
            NoteManager.Instance.notes.hasTestNote = true;
            Destroy(notePrefab);
        }
        else if (noteType == NoteType.howToPlay)
        {
            NoteManager.Instance.notes.hasHowToPlay = true;
            Destroy(notePrefab);
        }
        else if(noteType == NoteType.guardNote)
        {
            NoteManager.Instance.notes.hasGuardNote = true;
            Destroy(notePrefab);
        }
        else if(noteType == NoteType.naroNote)
        {
            NoteManager.Instance.notes.hasNaroNote = true;
            Destroy(notePrefab);
        }
        else if(noteType == NoteType.utilityNote)
        {
            NoteManager.Instance.notes.hasUtilityNote = true;
            Destroy(notePrefab);
        }
        else if(noteType == NoteType.workerNote)
        {
            NoteManager.Instance.notes.hasWorkerNote = true;
            Destroy(notePrefab);
        }
        else if (noteType == NoteType.safeCodeNote)
        {
            NoteManager.Instance.notes.hasSafeCodeNote = true;
            Destroy(notePrefab);
        }
        else if (noteType == NoteType.managerNote)
        {
            NoteManager.Instance.notes.hasManagerNote = true;
            Destroy(notePrefab);
        }
        else if (noteType == NoteType.analysisNote)
        {
            NoteManager.Instance.notes.hasAnalysisNote = true;
            Destroy(notePrefab);
        }
        else if (noteType == NoteType.derangedNote)
        {
            NoteManager.Instance.notes.hasDerangedNote = true;
            Destroy(notePrefab);
        }
        else if (noteType == NoteType.clearanceNote)
        {
            NoteManager.Instance.notes.hasClearanceNote = true;
            Destroy(notePrefab);
        }

        // Runs after every branch, so each PickUp call adds one popup under notificationContent.
        Instantiate(notificationPopUp, InventoryManager.Instance.notificationContent);
    }
}
