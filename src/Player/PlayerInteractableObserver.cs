/*
 * Holds the Interactable currently under the mouse, which Interactable's hover callbacks set, and
 * reports whether it lies beyond interactDistance from the player.
 */
using UnityEngine;
using Objects;

namespace Player
{
    public class PlayerInteractableObserver : MonoBehaviour
    {
        [SerializeField] private float interactDistance = 3f;

        private float _sqrInteractDist;
        
        [HideInInspector]
        public Interactable InteractableItem;
        
        public bool InteractableItemIsFar()
        {
            // Compares squared distances, with the threshold squared once in Awake; callers check
            // InteractableItem for null before calling.
            return ((InteractableItem.transform.position - transform.position).sqrMagnitude > _sqrInteractDist);
        }

        private void Awake()
        {
            _sqrInteractDist = (interactDistance * interactDistance);
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.DrawWireSphere(transform.position, interactDistance);
        }
    }
}
