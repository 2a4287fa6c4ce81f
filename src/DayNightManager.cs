/*
 * Drives the global 2D light and a phase icon through a repeating cycle of day, evening, night and
 * morning. Each phase shows its icon and holds for half its time, then fades toward the next
 * colour in 100 steps that take the other half. isNight is true only during the night hold.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

public class DayNightManager : MonoBehaviour
{
    [SerializeField] Light2D globalLight;
    public float morningTime, dayTime, eveningTime, nightTime;
    public Color morningColor, dayColor, eveningColor, nightColor;
    [HideInInspector] public Color nowColor;

    [SerializeField] Image image;
    [SerializeField] Sprite[] icons;

    /// <summary>
    /// Static, so any script can read it without a reference; Start resets it to false.
    /// </summary>
    public static bool isNight;

    private void Start()
    {
        isNight = false;
        nowColor = dayColor;
        globalLight.color = nowColor;
        StartCoroutine(DayCycle());
    }

    IEnumerator DayCycle()
    {
        while (true)
        {
            image.sprite = icons[0];
            // With dayTime 120, the light holds for 60 s, then takes 100 steps of 0.6 s each. The
            // lerp stops at 0.99, and the next phase starts from the full target colour.
            float waitTime = dayTime / 200;

            yield return new WaitForSeconds(dayTime / 2);

            for (int i = 0; i < 100; i++)
            {
                nowColor = Color.Lerp(dayColor, eveningColor, (float)i / 100);
                globalLight.color = nowColor;

                yield return new WaitForSeconds(waitTime);
            }

            image.sprite = icons[1];
            waitTime = eveningTime / 200;

            yield return new WaitForSeconds(eveningTime / 2);

            for(int i = 0; i < 100; i++)
            {
                nowColor = Color.Lerp(eveningColor, nightColor, (float)i / 100);
                globalLight.color = nowColor;

                yield return new WaitForSeconds(waitTime);
            }

            image.sprite = icons[2];

            isNight = true;
            waitTime = nightTime / 200;

            yield return new WaitForSeconds(nightTime / 2);

            // Cleared before the fade toward morning, so that fade already reads as not night.
            isNight = false;

            for (int i = 0; i < 100; i++)
            {
                nowColor = Color.Lerp(nightColor, morningColor, (float)i / 100);
                globalLight.color = nowColor;

                yield return new WaitForSeconds(waitTime);
            }

            image.sprite = icons[3];
            waitTime = morningTime / 200;

            yield return new WaitForSeconds(morningTime / 2);

            for (int i = 0; i < 100; i++)
            {
                nowColor = Color.Lerp(morningColor, dayColor, (float)i / 100);
                globalLight.color = nowColor;

                yield return new WaitForSeconds(waitTime);
            }
        }
    }
}
