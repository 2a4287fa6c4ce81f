/*
 * Starts the heart's animation once, after a random delay set in Awake.
 */
using UnityEngine;

namespace UI
{
    public class Heart : MonoBehaviour
    {
        [SerializeField] private float maxPlayDelay = 0.5f;
        private Animation _anim;

        private void Awake()
        {
            _anim = GetComponent<Animation>();

            // Random.value lies between 0 and 1, so with the default 0.5 the clip starts between 0
            // and 0.5 seconds after Awake.
            Invoke(nameof(PlayClip), UnityEngine.Random.value * maxPlayDelay);
        }

        private void PlayClip()
        {
            _anim.Play();
        }
    }
}
