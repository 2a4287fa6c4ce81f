/*
 * Base for carriable items that are applied to another Interactable: CanInteract reports whether a
 * pairing is valid and Use performs it, returning whether anything happened. Awake spawns an
 * appear effect, and OnDestroy raises Events.OnItemDestroy so observers drop the item.
 */
using Core;
using UnityEngine;

namespace Objects
{
    public abstract class Usable : Interactable
    {
        public string Name;
        [SerializeField] private Transform appearPS;
        private Collider2D _collider;
        
        public abstract bool CanInteract(Interactable other);
        public abstract bool Use(Interactable other);

        public void SetEnabledCollider(bool enableStatus)
        {
            _collider.enabled = enableStatus;
        }

        protected void Awake()
        {
            Instantiate(appearPS, transform.position, Quaternion.identity);
            
            _collider = GetComponent<Collider2D>();
        }

        private void OnDestroy()
        {
            Events.OnItemDestroy?.Invoke(this);
        }
    }
}
