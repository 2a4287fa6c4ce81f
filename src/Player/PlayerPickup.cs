/*
 * The pickup key toggles between picking up and throwing. With empty hands it takes the nearest
 * item from PlayerItemsObserver, parents it to the hand, disables its collider and mirrors it to
 * the player's facing. With an item held it unparents it where it is and restores its scale and
 * collider. Both actions play a sound and raise an Events callback.
 */
using Core;
using Objects;
using UnityEngine;

namespace Player
{
    public class PlayerPickup : MonoBehaviour
    {
        [SerializeField] private KeyCode pickUpCode = KeyCode.Space;
        
        [SerializeField] private Transform hand;
        
        [SerializeField] private AudioClip pickupAudio;
        [SerializeField] private AudioClip throwAudio;

        
        /// <summary>
        /// Scale the held item had before pickup; Throw restores it, which undoes the facing flip.
        /// </summary>
        private Vector2 itemScale = Vector2.zero;
        
        private AudioSource _audioSrc;
        private PlayerItemsObserver _itemsObserver;
        
        [HideInInspector]
        public Usable PickedItem;
        
        
        private void Awake()
        {
            _audioSrc = FindObjectOfType<MapManager>().GetComponent<AudioSource>();
            
            _itemsObserver = GetComponent<PlayerItemsObserver>();
        }

        private void Update()
        {
            if (!Input.GetKeyDown(pickUpCode))
                return;

            if (PickedItem)
                Throw();
            else
                PickUp();
        }

        /// <summary>
        /// Scans linearly by squared distance. Ties keep the earlier item, and an empty list yields
        /// null.
        /// </summary>
        private Usable GetNearest()
        {
            if (_itemsObserver.NearItems.Count == 0)
                return null;
            
            Usable nearestItem = _itemsObserver.NearItems[0];
            float distance = (nearestItem.transform.position - transform.position).sqrMagnitude;

            foreach (Usable item in _itemsObserver.NearItems)
            {
                float newDistance = (item.transform.position - transform.position).sqrMagnitude;

                if (newDistance >= distance)
                    continue;

                nearestItem = item;
                distance = newDistance;
            }

            return nearestItem;
        }
        
        private void PickUp()
        {
            Usable item = GetNearest();
            if (!item)
                return;
            
            PickedItem = item;


            int facing;
            
            // PlayerMovement makes the X scale negative when facing left.
            if (transform.localScale.x > 0f)
                facing = 1;
            else
                facing = -1;

            itemScale = PickedItem.transform.localScale;
            
            PickedItem.transform.localScale = new Vector2(itemScale.x * facing, itemScale.y);
            
            
            PickedItem.SetEnabledCollider(false);
            PickedItem.transform.position = hand.position;
            PickedItem.transform.SetParent(hand);

            _audioSrc.PlayOneShot(pickupAudio);
            
            Events.OnPickUpItem?.Invoke(PickedItem);
        }

        private void Throw()
        {
            _audioSrc.PlayOneShot(throwAudio);
            
            
            // Unparenting leaves the item at the hand's world position, and ObjectLiftAnimation
            // then uses that height as its new base.
            PickedItem.transform.SetParent(null);
            PickedItem.transform.localScale = itemScale;
            PickedItem.SetEnabledCollider(true);
            
            Events.OnThrowItem?.Invoke(PickedItem);
            
            PickedItem = null;
        }
    }
}
