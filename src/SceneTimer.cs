/*
 * Loads sceneToEnter once sceneLength seconds have passed since Start. WaitForSeconds counts
 * scaled time, so a timeScale of 0 holds back the change.
 */
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine;

public class SceneTimer : MonoBehaviour
{
    public float sceneLength;
    public string sceneToEnter;

    private void Start()
    {
        StartCoroutine(ChangeScene());
    }

    public IEnumerator ChangeScene()
    {
        yield return new WaitForSeconds(sceneLength);
        SceneManager.LoadScene(sceneToEnter);
    }
}
