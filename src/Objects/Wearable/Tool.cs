/*
 * A breakable tool with maxHp uses. Used on its canMine type, it calls the target's Interact and
 * loses one hp, switching to brokenSprite at 0; once broken it can no longer mine. Used on
 * repairMaterial, it consumes the material and restores full hp and the start sprite. Bushes can
 * be struck at any hp. Its own Interact, reached when a material such as Stone is used on it, also
 * repairs it.
 */
using UnityEngine;

namespace Objects.Wearable
{
    public class Tool : Usable
    {
        [SerializeField] private int maxHp = 10;
        
        [SerializeField] private ObjectType canMine;

        [SerializeField] private ObjectType repairMaterial;
        
        [SerializeField] private Sprite brokenSprite;

        private int _hp;

        private Sprite _startSprite;

        private SpriteRenderer _sRenderer;

        public override void Interact()
        {
            if (interactAudios.Count != 0)
                PlayClip(interactAudios);
            
            Repair();
        }

        public override bool CanInteract(Interactable other)
        {
            if (other.ItemType == repairMaterial || other.ItemType == canMine)
                return true;

            return false;
        }

        public override bool Use(Interactable other)
        {
            if (!other)
                return false;
            
            
            // With maxHp 10 the tool mines ten times: hp falls from 10 to 0 and Break runs on the
            // tenth use. The eleventh attempt falls through to the bush and repair checks.
            if (other.ItemType == canMine && _hp > 0)
            {
                Debug.Log("Tool: " + _hp);
                other.Interact();

                _hp--;
                
                if (_hp <= 0)
                    Break();
                
                return true;
            }
            
            if (other.ItemType == ObjectType.Bush)
            {
                Debug.Log("Bash ");
                other.Interact();
                return true;
            }

            if (other.ItemType == repairMaterial)
            {
                other.Interact();
                Repair();
                return true;
            }

            return false;
        }


        private void Break()
        {
            _sRenderer.sprite = brokenSprite;
        }

        private void Repair()
        {
            _hp = maxHp;
            _sRenderer.sprite = _startSprite;
        }

        /// <summary>
        /// base.Awake() keeps Usable's appear effect and its collider lookup, which
        /// SetEnabledCollider depends on.
        /// </summary>
        private new void Awake()
        {
            base.Awake();
            
            _sRenderer = GetComponent<SpriteRenderer>();
            _startSprite = _sRenderer.sprite;
            _hp = maxHp;
        }
    }
}
