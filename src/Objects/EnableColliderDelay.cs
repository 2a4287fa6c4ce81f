/*
 * Keeps this object's Collider2D off for enableDelay seconds after Awake, then turns it on once
 * through a delayed Invoke; a Collider2D must be on the same object.
 */
using UnityEngine;

namespace Objects
{
    public class EnableColliderDelay : MonoBehaviour
    {
        [SerializeField] private float enableDelay = 1.5f;

        private Collider2D _collider;
        
        private void Awake()
        {
            _collider = GetComponent<Collider2D>();
            _collider.enabled = false;
            
            Invoke(nameof(EnableCollider), enableDelay);
        }

        private void EnableCollider()
        {
            _collider.enabled = true;
        }
    }
}
