/*
 * Holds the dialogue box, its speaker and line text fields and a voice AudioSource, reached by
 * other scripts through Instance.
 */
using TMPro;
using UnityEngine;

public class DialogueSource : MonoBehaviour
{
    #region
    public static DialogueSource Instance;
    [Header("Dialogue Settings")]
    public GameObject dialogueBox;
    public TextMeshProUGUI speakerNameText;
    public TextMeshProUGUI dialogueContentText;
    public AudioSource dialogueAudio;
    #endregion
    void Start()
    {
        Instance = this;
    }
}
