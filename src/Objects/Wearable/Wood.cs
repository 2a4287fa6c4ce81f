/*
 * Wood used on a target. On a bonfire it refuels it. On coal it calls the coal's Interact, which
 * consumes the coal, and spawns a bonfire where the coal lay. On water it calls Interact and
 * spawns a bridge there. In each of these cases the wood is destroyed and Use returns true, while
 * other targets or null return false. Its own Interact, reached when coal is used on it, plays a
 * sound and destroys it.
 */
using UnityEngine;

namespace Objects.Wearable
{
    public class Wood : Usable
    {
        [SerializeField] private Transform bonfirePrefab;
        [SerializeField] private Transform bridgePrefab;

        public override void Interact()
        {
            if (interactAudios.Count != 0)
                PlayClip(interactAudios);
            
            Destroy(gameObject);
        }

        public override bool CanInteract(Interactable other)
        {
            ObjectType objType = other.ItemType;

            if (objType == ObjectType.Bonfire || objType == ObjectType.Coal || objType is ObjectType.Water)
                return true;

            return false;
        }

        public override bool Use(Interactable other)
        {
            if (!other)
                return false;

            switch (other.ItemType)
            {
                case ObjectType.Bonfire:
                    if (interactAudios.Count != 0)
                        PlayClip(interactAudios);
                    
                    other.Interact();
                    Destroy(gameObject);
                    return true;
                
                case ObjectType.Coal:
                    if (interactAudios.Count != 0)
                        PlayClip(interactAudios);
                    
                    other.Interact();
                    
                    // other's position is still readable after other.Interact() because Destroy
                    // takes effect only at the end of the frame.
                    Instantiate(bonfirePrefab, other.transform.position, Quaternion.identity);
                    Destroy(gameObject);
                    return true;
                
                case ObjectType.Water:
                    if (interactAudios.Count != 0)
                        PlayClip(interactAudios);
                    
                    other.Interact();
                    
                    Instantiate(bridgePrefab, other.transform.position, Quaternion.identity);
                    Destroy(gameObject);
                    return true;

                default:
                    return false;
            }
        }
    }
}
