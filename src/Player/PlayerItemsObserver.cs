/*
 * Tracks the usable items inside the player's trigger; PlayerPickup chooses the nearest of these.
 * Items are added on trigger enter and removed on trigger exit, or when Events.OnItemDestroy
 * reports them destroyed while still in range.
 */
using System.Collections.Generic;
using Core;
using Objects;
using UnityEngine;

namespace Player
{
    public class PlayerItemsObserver : MonoBehaviour
    {
        private List<Usable> _nearItems;

        public List<Usable> NearItems => _nearItems;
        
        private void Awake()
        {
            _nearItems = new List<Usable>();
        }

        private void OnEnable()
        {
            Events.OnItemDestroy.AddListener(CheckItems);
        }

        private void OnDisable()
        {
            Events.OnItemDestroy.RemoveListener(CheckItems);
        }

        private void CheckItems(Usable item)
        {
            if (_nearItems.Contains(item))
                _nearItems.Remove(item);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // GetComponentInParent lets a collider on a child object count for its Usable. The
            // Contains check stops an item with several colliders from being listed twice.
            Usable item = other.GetComponentInParent<Usable>();

            if (!item)
                return;
            
            if (_nearItems.Contains(item))
                return;
            
            _nearItems.Add(item);
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            Usable item = other.GetComponentInParent<Usable>();
            if (!item)
                return;

            if (!_nearItems.Contains(item))
                return;
            
            _nearItems.Remove(item);
        }
    }
}
