/*
 * A stone is consumed when used on an axe or pickaxe: it calls the tool's Interact, which in Tool
 * plays a sound and repairs the tool, and then destroys itself. Its own Interact plays a sound and
 * destroys it.
 */
using UnityEngine;

namespace Objects.Wearable
{
    public class Stone : Usable
    {
        public override void Interact()
        {
            if (interactAudios.Count != 0)
                PlayClip(interactAudios);
            
            Destroy(gameObject);
        }

        public override bool CanInteract(Interactable other)
        {
            ObjectType objType = other.ItemType;

            if (objType is  ObjectType.PickAxe or ObjectType.Axe)
                return true;

            return false;
        }

        public override bool Use(Interactable other)
        {
            if (!other)
                return false;
            
            
            if (other.ItemType == ObjectType.Axe || other.ItemType == ObjectType.PickAxe)
            {
                other.Interact();
                Destroy(gameObject);
                return true;
            }

            return false;
        }
    }
}
