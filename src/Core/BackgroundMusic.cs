using UnityEngine;

namespace Core
{
    public class BackgroundMusic : MonoBehaviour
    {
        public static BackgroundMusic Inst;
        
        private AudioSource _audioSrc;
        [SerializeField] private AudioClip btnClickAudio;

        public void OnClickBtn()
        {
            _audioSrc.PlayOneShot(btnClickAudio);
        }

        private void Awake()
        {
            // Keeps the first instance; a copy loaded with a later scene finds Inst set, destroys
            // itself and returns.
            if (Inst)
            {
                Destroy(gameObject);
                return;
            }

            _audioSrc = GetComponent<AudioSource>();
            
            Inst = this;

            // Survives scene loads so the music and click source carry across scenes.
            DontDestroyOnLoad(gameObject);
        }
    }
}
