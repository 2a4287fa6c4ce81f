/*
 * Sets the animator's IsWalking flag each frame from whether the rigidbody has any velocity,
 * comparing the squared magnitude with zero.
 */
using UnityEngine;

namespace Player
{
    public class PlayerAnimation : MonoBehaviour
    {
        private readonly string _isWalking = "IsWalking";
        
        private Animator _animator;
        private Rigidbody2D _rb;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
            _rb = GetComponent<Rigidbody2D>();
        }

        private void Update()
        {
            _animator.SetBool(_isWalking, _rb.velocity.sqrMagnitude != 0);
        }
    }
}
