/*
 * Spins one transform continuously and makes a light pulse forever. A coroutine started in Start
 * fades the light from 0 to 2 over about a second, holds for 0.25 s, fades back to 0 and holds
 * again, so each pulse lasts roughly 2.5 s.
 */
using System.Collections;
using UnityEngine;

public class AlarmLight : MonoBehaviour
{
    [Header("Spinning Light Controller")]
    public Transform spinningLight;
    public float rotationSpeed = 50f;

    [Header("Flashing Light Controller")]
    public Light flashingLight;

    void Start()
    {
        StartCoroutine(FadeInAndOutRepeat());
    }

    void Update()
    {
        // This rotates about the local x axis at rotationSpeed degrees per second, so the default
        // of 50 makes a full turn about every 7.2 s.
        spinningLight.Rotate(rotationSpeed * Time.deltaTime, 0f, 0f);
    }

    private IEnumerator FadeInAndOut(Light lightToFade, bool fadeIn)
    {
        float minLuminosity = fadeIn ? 0 : 2;
        float maxLuminosity = fadeIn ? 2 : 0;
        float counter = 0f;

        while (counter < 1f)
        {
            counter += Time.deltaTime;
            lightToFade.intensity = Mathf.Lerp(minLuminosity, maxLuminosity, counter / 1f);

            yield return null;
        }

        // The last frame usually pushes counter past 1, so the intensity is set to the exact end
        // value.
        lightToFade.intensity = maxLuminosity;
    }

    private IEnumerator FadeInAndOutRepeat()
    {
        while (true)
        {
            yield return StartCoroutine(FadeInAndOut(flashingLight, true));
            yield return new WaitForSeconds(0.25f);
            yield return StartCoroutine(FadeInAndOut(flashingLight, false));
            yield return new WaitForSeconds(0.25f);
        }
    }
}
