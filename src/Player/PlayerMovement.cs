/*
 * Moves the player from raw axis input each physics step and flips the X scale to face the
 * direction of horizontal travel.
 */
using UnityEngine;

namespace Player
{
    public class PlayerMovement : MonoBehaviour
    {
        [SerializeField] private float speed = 3f;

        private readonly string _xAxis = "Horizontal";
        private readonly string _yAxis = "Vertical";

        private Rigidbody2D _rb;
        private Vector2 _scale;
        

        private void Awake()
        {
            _rb = GetComponent<Rigidbody2D>();
            _scale = transform.localScale;
        }


        private void FixedUpdate()
        {
            float xAxis = Input.GetAxisRaw(_xAxis);
            float yAxis = Input.GetAxisRaw(_yAxis);
            
            // Clamping keeps diagonals at speed: input (1,1) times 3 has length about 4.24, which
            // is clamped back to 3.
            Vector2 vel = Vector2.ClampMagnitude(new Vector2(xAxis, yAxis) * speed, speed);

            _rb.velocity = vel;
            
            
            // There is no case for zero, so the last facing stays when stopping or moving only
            // vertically.
            switch (xAxis)
            {
                case > 0:
                    transform.localScale = new Vector2(_scale.x, _scale.y);
                    break;
                case < 0:
                    transform.localScale = new Vector2(-_scale.x, _scale.y);
                    break;
            }
        }
    }
}
