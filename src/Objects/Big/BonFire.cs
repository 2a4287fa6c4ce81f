/*
 * A burning fire that loses one hit point per second from maxHp and calls Disable on every object
 * tagged "Chtone" within activeRadius on each tick. At 10 hp the light and radius shrink from 4 to
 * 2. At 0 hp it calls Enable on everything in range and destroys itself. Interact refuels it to
 * full hp and radius 4. PlayerStats reads activeRadius to decide whether the player stands in the
 * light.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;
namespace Objects.Big
{
    public class BonFire : Interactable
    {
        [SerializeField] private int maxHp = 60;

        [SerializeField] private Light2D fireLight;
        
        private int _hp;
        public float activeRadius = 4f;
        
        public override void Interact()
        {
            if (interactAudios.Count != 0)
                PlayClip(interactAudios);
            
            _hp = maxHp;
            fireLight.pointLightOuterRadius = 4f;
            activeRadius = 4f;
        }
        

        private void Start()
        {
            _hp = maxHp;
            
            InvokeRepeating(nameof(ReduceHp), 0f, 1f);
        }


        private void ReduceHp()
        {
            _hp--;

            // At 10 hp, Chtones up to radius 4 are enabled while the radius is still 4. The
            // Disable pass below then reaches only radius 2, so objects between 2 and 4 stay
            // enabled.
            if (_hp == 10)
            {
                fireLight.pointLightOuterRadius = 2f;
                Collider2D[] colliders2D = Physics2D.OverlapCircleAll(transform.position, activeRadius);
                foreach (Collider2D circle in colliders2D)
                {
                    if (circle.tag == "Chtone")
                    {
                        circle.GetComponent<Chtone>().Enable();
                    }

                }
                activeRadius = 2f;
            }
            Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, activeRadius);
            foreach (Collider2D circle in colliders)
            {
                if (circle.tag == "Chtone")
                {
                    circle.GetComponent<Chtone>().Disable();
                }
                    
            }
            if (_hp == 0)
            {
                Collider2D[] lastColliders = Physics2D.OverlapCircleAll(transform.position, activeRadius);
                foreach (Collider2D circle in lastColliders)
                {
                    if (circle.tag == "Chtone")
                    {
                        circle.GetComponent<Chtone>().Enable();
                    }

                }
                Destroy(gameObject);
            }
        }
    }
}
