/*
 * Plays a damage animation each time the take-damage event fires, and listens only while the
 * object is enabled.
 */
using Core;
using UnityEngine;

namespace UI
{
    public class DamageCanvas : MonoBehaviour
    {
        [SerializeField] private Animation anim;

        private void OnEnable()
        {
            Events.OnTakeDamage.AddListener(PlayClip);
        }

        private void OnDisable()
        {
            Events.OnTakeDamage.RemoveListener(PlayClip);
        }

        private void PlayClip()
        {
            anim.Play();
        }
    }
}
