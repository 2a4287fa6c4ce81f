/*
 * Coal used on a target. On a bonfire it refuels it through Interact, plays a sound and is
 * consumed. On wood it calls the wood's Interact, which consumes it, spawns a bonfire prefab at
 * the wood's position and is consumed. Any other target or null returns false with nothing
 * changed.
 */
using UnityEngine;

namespace Objects.Wearable
{
    public class Coal : Usable
    {
        [SerializeField] private Transform bonfirePrefab;
        
        
        public override void Interact()
        {
            if (interactAudios.Count != 0)
                PlayClip(interactAudios);
            
            Destroy(gameObject);
        }

        public override bool CanInteract(Interactable other)
        {
            ObjectType objType = other.ItemType;

            if (objType == ObjectType.Bonfire || objType == ObjectType.Wood)
                return true;

            return false;
        }

        public override bool Use(Interactable other)
        {
            if (!other)
                return false;
            
            
            if (other.ItemType == ObjectType.Bonfire)
            {
                other.Interact();

                if (interactAudios.Count != 0)
                    PlayClip(interactAudios);
                
                Destroy(gameObject);
                return true;
            }

            if (other.ItemType == ObjectType.Wood)
            {
                other.Interact();
                Instantiate(bonfirePrefab, other.transform.position, Quaternion.identity);
                Destroy(gameObject);
                return true;
            }

            return false;
        }
    }
}
