/*
 * Base for world objects the player can point at. Hovering the mouse registers one as the
 * observer's InteractableItem, and leaving clears it. The observer and MapManager's AudioSource
 * are looked up once and cached in static fields that every subclass shares. Start must therefore
 * run before any hover or PlayClip call.
 */
using System.Collections.Generic;
using Player;
using UnityEngine;

namespace Objects
{
    public abstract class Interactable : MonoBehaviour
    {
        [SerializeField] private ObjectType type;
        [SerializeField] protected List<AudioClip> interactAudios;
        [SerializeField] protected List<AudioClip> destroyAudios;

        protected static AudioSource _audioSrc;
        private static PlayerInteractableObserver _observer;

        public ObjectType ItemType => type;

        public abstract void Interact();

        private void Start()
        {
            if (!_observer)
                _observer = FindObjectOfType<PlayerInteractableObserver>();
            
            if (!_audioSrc)
                _audioSrc = FindObjectOfType<MapManager>().GetComponent<AudioSource>();
        }

        protected void OnMouseOver()
        {
            if (_observer.InteractableItem == this)
                return;
            
            _observer.InteractableItem = this;
        }

        protected void OnMouseExit()
        {
            _observer.InteractableItem = null;
        }

        protected void PlayClip(List<AudioClip> clips)
        {
            // The int overload of Random.Range excludes the upper bound, so the index stays in
            // 0..Count-1; callers check Count first because an empty list has no valid index.
            _audioSrc.PlayOneShot(clips[Random.Range(0, clips.Count)]);
        }

        protected void PlayClip(AudioClip clip)
        {
            _audioSrc.PlayOneShot(clip);
        }
    }
}
