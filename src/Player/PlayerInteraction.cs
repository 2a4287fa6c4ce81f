/*
 * Handles the interact key. After a cooldown, holding the key applies the held item to the hovered
 * interactable, eats held food when nothing is in reach, or strikes a hovered bush with empty
 * hands. Each of these branches starts the cooldown and a squash animation on the Y scale. The
 * child Animation plays only when Use returns true, and always for a bare-hand bush strike.
 */
using System.Collections;
using Objects;
using UnityEngine;

namespace Player
{
    public class PlayerInteraction : MonoBehaviour
    {
        [SerializeField] private KeyCode interactKey = KeyCode.Mouse0;
        
        [SerializeField] private float interactCd = 1f;

        [SerializeField] private float maxAnimTime = 0.4f;

        [SerializeField] private AnimationCurve animCurve;
    
        private float _currentTime;
        private PlayerInteractableObserver _interactableObserver;
        private PlayerPickup _pickup;
        private Animation _useAnimation;
        private float _interactCd;
        private float _y;
        
        private void Awake()
        {
            _y = transform.localScale.y;
            
            _currentTime = 0f;
            _interactableObserver = GetComponent<PlayerInteractableObserver>();
            _pickup = GetComponent<PlayerPickup>();
            _useAnimation = GetComponentInChildren<Animation>();
        }

        private void Update()
        {
            // CanInteract also ticks the cooldown down, so it runs every frame before the key
            // check.
            if (!CanInteract()) 
                return;
            
            // GetKey rather than GetKeyDown means holding the key repeats the action once per
            // interactCd.
            if (!Input.GetKey(interactKey)) 
                return;
            
            if (!_interactableObserver.InteractableItem || 
                _interactableObserver.InteractableItemIsFar())
            {
                UseIfFood();
                return;
            }

            // The cooldown starts even when Use returns false, so a failed pairing is retried only
            // after interactCd.
            if (_pickup.PickedItem)
            {
                if (_pickup.PickedItem.Use(_interactableObserver.InteractableItem))
                    _useAnimation.Play();
                    
                _interactCd = interactCd;
                StartCoroutine(AnimCO());
                
                return;
            }

            if (_interactableObserver.InteractableItem &&
                _interactableObserver.InteractableItem.ItemType == ObjectType.Bush)
            {
                _useAnimation.Play();
                _interactableObserver.InteractableItem.Interact();
                _interactCd = interactCd;
                StartCoroutine(AnimCO());
            }
        }

        /// <summary>
        /// Passes null, as nothing is in reach. Food treats null as "eat it".
        /// </summary>
        private void UseIfFood()
        {
            if (_pickup.PickedItem &&
                _pickup.PickedItem.ItemType == ObjectType.Food)
            {
                if (_pickup.PickedItem.Use(null))
                    _useAnimation.Play();
                    
                _interactCd = interactCd;
                StartCoroutine(AnimCO());
            }
        }

        /// <summary>
        /// Returns true once the cooldown is at or below zero; for example, interactCd 1 at 60 fps
        /// blocks about 60 frames.
        /// </summary>
        private bool CanInteract()
        {
            if (_interactCd <= 0f)
                return true;

            _interactCd -= Time.deltaTime;

            return false;
        }

        /// <summary>
        /// Scales local Y by the curve value over maxAnimTime seconds, relative to the Y scale
        /// recorded in Awake; the curve's end value sets the height left afterwards.
        /// </summary>
        private IEnumerator AnimCO()
        {
            _currentTime = 0f;
            
            while (true)
            {
                if (_currentTime >= maxAnimTime)
                    yield break;

                _currentTime += Time.deltaTime;

                float k = animCurve.Evaluate(_currentTime / maxAnimTime);
                
                transform.localScale = new Vector2(transform.localScale.x, _y * k);
                yield return null;
            }
        }
    }
}
