/*
 * Food can be cooked once on a bonfire and is eaten when used with no target. PlayerInteraction
 * passes null when nothing is in reach.
 */
using Player;
using UnityEngine;

namespace Objects.Wearable
{
    public class Food : Usable
    {
        [SerializeField] private int satietyAmount = 30;
        [SerializeField] private int cookedSatietyAmount = 50;
        [SerializeField] private Sprite cookedSprite;

        private bool _cooked;


        public override bool CanInteract(Interactable other)
        {
            return other.ItemType == ObjectType.Bonfire && !_cooked;
        }

        public override bool Use(Interactable other)
        {
            // Eating adds satietyAmount (30 raw, 50 once cooked by default) to PlayerStats.
            // Destroy is deferred to the end of the frame, so the destroy sound after it still
            // plays.
            if (!other)
            {
                if(interactAudios.Count != 0)
                    PlayClip(interactAudios);

                FindObjectOfType<PlayerStats>().AddSatiety(satietyAmount);

                Destroy(gameObject);

                if (destroyAudios.Count != 0)
                    PlayClip(destroyAudios);
                
                return true;
            }

            if (other.ItemType == ObjectType.Bonfire)
            {
                if (_cooked)
                    return false;
                
                // Cooking overwrites the raw amount, so a later meal gives cookedSatietyAmount;
                // _cooked blocks a second cooking and makes CanInteract false.
                satietyAmount = cookedSatietyAmount;
                
                if (interactAudios.Count != 0)
                    PlayClip(interactAudios);

                GetComponent<SpriteRenderer>().sprite = cookedSprite;
                _cooked = true;
                return true;
            }

            return false;
        }


        public override void Interact() {}
    }
}
