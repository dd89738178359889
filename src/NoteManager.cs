/*
 * Keeps one flag per note the player has picked up, offered to other scripts through the static
 * Instance.
 */
using UnityEngine;

/// <summary>
/// Records which notes the player has picked up.
/// </summary>
public class NoteManager : MonoBehaviour
{
    public static NoteManager Instance;

    [System.Serializable]
    public class NoteFlags
    {
        public bool hasTestNote;
        public bool hasHowToPlay;
        public bool hasGuardNote;
        public bool hasNaroNote;
        public bool hasUtilityNote;
        public bool hasWorkerNote;
        public bool hasSafeCodeNote;
        public bool hasManagerNote;
        public bool hasAnalysisNote;
        public bool hasDerangedNote;
        public bool hasClearanceNote;
    }
    public NoteFlags notes;

    private void Awake()
    {
        // A second NoteManager overwrites this, so the last one to wake wins.
        Instance = this;
    }
}
