/*
 * A mineable rock: each Interact plays an optional interact sound and removes one hit point; when
 * hp reaches zero it always drops a stone, may drop coal half a unit above, then plays the destroy
 * sound and particles and destroys itself.
 */
using UnityEngine;

namespace Objects.Big
{
    public class Rock : Interactable
    {
        [SerializeField] private Transform stonePrefab;
        [SerializeField] private Transform coalPrefab;

        /// <summary>
        /// Compared against Random.value when the rock breaks, so the default 0.3 drops coal in
        /// roughly three of ten breaks.
        /// </summary>
        [Range(0, 1)] [SerializeField] private float coalSpawnChance = 0.3f;

        [SerializeField] private int hp = 5;

        [SerializeField] private Transform damagePS;
        [SerializeField] private Transform destroyPS;

        private Animation _anim;

        public override void Interact()
        {
            if (interactAudios.Count != 0)
            {
                PlayClip(interactAudios);
            }

            TakeDamage();
            Debug.Log("Rock:" + hp);

            if (hp > 0) return;

            Instantiate(stonePrefab, transform.position, Quaternion.identity);

            if (Random.value <= coalSpawnChance)
                Instantiate(coalPrefab, (Vector2)transform.position + Vector2.up * 0.5f, Quaternion.identity);

            if (destroyAudios.Count != 0)
            {
                PlayClip(destroyAudios);
            }

            Instantiate(destroyPS, transform.position, Quaternion.identity);

            Destroy(gameObject);
        }

        private void Awake()
        {
            _anim = GetComponent<Animation>();
        }

        private void TakeDamage()
        {
            // The hit animation and damage particles play on every hit, including the final one
            // that triggers destruction.
            hp--;

            Instantiate(damagePS, transform.position, Quaternion.identity);

            _anim.Play();
        }
    }
}
