/*
 * Shows a single indicator, created once in Awake, over the hovered interactable when the player
 * can act on it. The target must be within interact distance and either be a bush or pass the held
 * item's CanInteract. In every other case the indicator is hidden, and it is moved to the target
 * each frame while shown.
 */
using Objects;
using UnityEngine;

namespace Player
{
    public class PlayerInteractionIndication : MonoBehaviour
    {
        [Header("Indicators")] 
        [SerializeField] private Transform indicatorPrefab;

        private PlayerInteractableObserver _observer;
        private PlayerPickup _pickup;
        
        private Transform _currentIndicator;

        private void Awake()
        {
            _currentIndicator = Instantiate(indicatorPrefab);
            _currentIndicator.gameObject.SetActive(false);

            _observer = GetComponent<PlayerInteractableObserver>();
            _pickup = GetComponent<PlayerPickup>();
        }

        private void Update()
        {
            if (!_observer.InteractableItem)
            {
                HideIndicator();
                return;
            }

            if (_observer.InteractableItem &&
                _observer.InteractableItemIsFar())
            {
                HideIndicator();
                return;
            }


            // Bushes show the indicator even with empty hands, matching PlayerInteraction's
            // bare-hand bush strike.
            if (_observer.InteractableItem.ItemType == ObjectType.Bush)
            {
                ShowIndicator();
                return;
            }
            
            
            if (_pickup.PickedItem && 
                _pickup.PickedItem.CanInteract(_observer.InteractableItem))
            {
                ShowIndicator();
                return;
            }
            
            HideIndicator();
        }

        private void ShowIndicator()
        {
            _currentIndicator.position = _observer.InteractableItem.transform.position;
            _currentIndicator.gameObject.SetActive(true);
        }

        private void HideIndicator()
        {
            // Skips SetActive when already hidden, since Update calls this on most frames.
            if (!_currentIndicator.gameObject.activeSelf)
                return;
            
            _currentIndicator.gameObject.SetActive(false);
        }
    }
}
