/*
 * Drives the HUD by removing heart icons one at a time as health drops and by showing satiety as
 * an image fill. A warning animation plays while the fill is at or below a threshold.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class HudCanvas : MonoBehaviour
    {
        [SerializeField] private List<Transform> hearts;

        [SerializeField] private Image fillSatietyArea;
        [SerializeField] private float startAnimFillValue = 0.2f;

        [SerializeField] private Animation fillSatietyAnim;

        public void ReduceHealth()
        {
            if (hearts.Count == 0)
            {
                return;
            }

            // Takes the last heart, so hearts vanish from the end of the list, and the list and
            // scene objects stay in step.
            var heart = hearts[^1];
            hearts.Remove(heart);
            Destroy(heart.gameObject);
        }

        public void SetSatiety(int maxSatiety, int totalSatiety)
        {
            // The float cast avoids integer division. For example, 3 of 20 gives 0.15, which is at
            // or below the default 0.2 and so starts the animation.
            var fillValue = totalSatiety / (float)maxSatiety;

            fillSatietyArea.fillAmount = fillValue;

            // Stopped on every call, so the animation keeps running only while the new value is
            // still at or below the threshold, and it restarts from the beginning each time.
            if (fillSatietyAnim.isPlaying)
            {
                fillSatietyAnim.Stop();
            }

            if (fillValue > startAnimFillValue)
            {
                return;
            }

            if (!fillSatietyAnim.isPlaying)
            {
                fillSatietyAnim.Play();
            }
        }
    }
}
