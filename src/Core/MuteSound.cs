/*
 * Mutes this object's AudioSource while the game is paused, checking every frame whether
 * Time.timeScale is zero.
 */
using UnityEngine;

namespace Core
{
    public class MuteSound : MonoBehaviour
    {
        private AudioSource _audioSrc;
        
        private void Awake()
        {
            _audioSrc = GetComponent<AudioSource>();
        }

        private void Update()
        {
            _audioSrc.mute = Time.timeScale == 0;
        }
    }
}
