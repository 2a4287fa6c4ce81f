/*
 * Interacting with water plays an optional interact sound and then disables its 2D collider,
 * taking it out of physics contacts and raycasts.
 */
using UnityEngine;

namespace Objects.Big
{
    public class Water : Interactable
    {
        private Collider2D _collider;

        private void Awake()
        {
            _collider = GetComponent<Collider2D>();
        }

        public override void Interact()
        {
            if (interactAudios.Count != 0)
            {
                PlayClip(interactAudios);
            }

            _collider.enabled = false;
        }
    }
}
