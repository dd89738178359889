/*
 * When a Player-tagged collider enters the trigger, plays the lines in order on the shared
 * DialogueSource UI. It shows the box, then for each line sets the speaker, text and audio and
 * waits that line's duration, then hides the box. The hasShown flag blocks a replay when showOnce
 * is set, and running holds the active coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DialogueController : MonoBehaviour
{
    [System.Serializable]
    public class DialogueLine
    {
        public string speaker;
        [TextArea(2, 4)] public string text;
        public float duration;
        public AudioClip audio;
    }

    [Header("Dialogue Content")] 
    public List<DialogueLine> lines = new List<DialogueLine>();
    public bool showOnce = true; // 기본 1회 재생

    private bool hasShown = false;
    private Coroutine running = null;

    void Reset()
    {
        // 트리거 우선
        GetComponent<Collider>().isTrigger = true;
    }


    // 트리거 모드
    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player")) return;
        if (showOnce && hasShown) return;
        // A new entry restarts from the first line, because the stopped routine never reaches its
        // own cleanup.
        if (running != null) { StopCoroutine(running); running = null; }
        if (running == null) { running = StartCoroutine(ShowDialogueRoutine()); if (showOnce) hasShown = true; }
    }

    IEnumerator ShowDialogueRoutine()
    {
        // With no lines, the box is never shown.
        if (lines == null || lines.Count == 0) yield break;
        
        DialogueSource.Instance.dialogueBox.SetActive(true);

        for (int i = 0; i < lines.Count; i++)
        {
            ApplyLine(lines[i]);
            // Each duration is in scaled seconds, so pausing time also pauses the dialogue.
            yield return new WaitForSeconds(lines[i].duration);
        }

        DialogueSource.Instance.dialogueBox.SetActive(false);
        running = null;
    }

    void ApplyLine(DialogueLine line)
    {
        // A null speaker becomes an empty name.
        DialogueSource.Instance.speakerNameText.text = string.IsNullOrEmpty(line.speaker) ? "" : line.speaker;
        DialogueSource.Instance.dialogueContentText.text = line.text ?? "";
        DialogueSource.Instance.dialogueAudio.clip = line.audio;
        DialogueSource.Instance.dialogueAudio.Play();
    }
}
