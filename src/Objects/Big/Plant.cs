/*
 * A harvestable plant: each Interact plays an optional interact sound and removes one hit point,
 * and once hp reaches zero it spawns loot (sometimes twice), plays the destroy sound and
 * particles, and destroys itself.
 */
using UnityEngine;

namespace Objects.Big
{
    public class Plant : Interactable
    {
        [SerializeField] private Transform lootPrefab;
        /// <summary>
        /// Compared against Random.value when the plant breaks; with 0.25, roughly one break in
        /// four drops a second loot item half a unit higher.
        /// </summary>
        [Range(0, 1)] [SerializeField] private float doubleSpawnChance;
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
            Debug.Log("Plant:" + hp);

            // With the default hp of 5, the fifth interaction drops hp to 0 and falls through to
            // destruction.
            if (hp > 0) return;

            Instantiate(lootPrefab, transform.position, Quaternion.identity);

            if (Random.value <= doubleSpawnChance)
                Instantiate(lootPrefab, (Vector2)transform.position + Vector2.up * 0.5f, Quaternion.identity);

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
            hp--;

            Instantiate(damagePS, transform.position, Quaternion.identity);

            _anim.Play();
        }
    }
}
