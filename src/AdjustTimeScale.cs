/*
 * Scrolling the mouse wheel steps Unity's global time scale by 0.1 and keeps the physics step in
 * proportion. The rounded value is shown on a TextMeshPro label on the same object, if there is
 * one, and quitting restores normal speed.
 */
using UnityEngine;

public class AdjustTimeScale : MonoBehaviour
{
    TMPro.TextMeshProUGUI textMesh;

    private void Start()
    {
        textMesh = GetComponent<TMPro.TextMeshProUGUI>();
    }

    void Update()
    {
        if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            if (Time.timeScale < 1)
            {
                Time.timeScale += 0.1f;
            }
            // Scaling the 0.02 s physics step with the time scale keeps physics at 50 steps per
            // real second. At scale 0.5 the step becomes 0.01 game seconds, which is still 0.02
            // real seconds.
            Time.fixedDeltaTime = 0.02f * Time.timeScale;

            if (textMesh != null)
            {
                textMesh.text = "Time Scale : " + System.Math.Round(Time.timeScale, 2);
            }
        }
        else if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            // The scale steps down only from 0.2 or more, so it stays above zero.
            if (Time.timeScale >= 0.2f)
            {
                Time.timeScale -= 0.1f;
            }
            Time.fixedDeltaTime = 0.02f * Time.timeScale;

            if (textMesh != null)
            {
                textMesh.text = "Time Scale : " + System.Math.Round(Time.timeScale, 2);
            }
        }
    }

    void OnApplicationQuit()
    {
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
    }
}
