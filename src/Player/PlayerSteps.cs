/*
 * Plays step particles while the rigidbody is moving, and a random step clip through MapManager's
 * shared AudioSource at most once every playRate seconds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    public class PlayerSteps : MonoBehaviour
    {
        [SerializeField] private ParticleSystem stepsPs;
        [SerializeField] private List<AudioClip> stepsAudios; 
        [SerializeField] private float playRate = 0.4f;
        
        private float _timeSincePlay;
        private Rigidbody2D _rb;
        private AudioSource _audioSrc;

        private void Awake()
        {
            _rb = GetComponent<Rigidbody2D>();
            _audioSrc = FindObjectOfType<MapManager>().GetComponent<AudioSource>();
        }

        private void Update()
        {
            if (_rb.velocity != Vector2.zero)
            {
                if (!stepsPs.isPlaying)
                    stepsPs.Play();
            }
            else
            {
                if (stepsPs.isPlaying)
                    stepsPs.Stop();
            }

            // ShouldPlay stops advancing the timer once it reaches playRate, even while standing
            // still, so the first move after a pause plays a step at once.
            if (!ShouldPlay())
                return;

            if (_rb.velocity == Vector2.zero)
                return;

            _audioSrc.PlayOneShot(stepsAudios[Random.Range(0, stepsAudios.Count)]);
            _timeSincePlay = 0f;
        }

        private bool ShouldPlay()
        {
            if (_timeSincePlay >= playRate)
                return true;

            _timeSincePlay += Time.deltaTime;

            return false;
        }
    }
}
