/*
 * Bobs a loose object up and down by looping _time over frequency seconds and adding curve value
 * times maxY to a base height. While the object has a parent, such as a hand, it only re-records
 * its current Y as the base, so the bob resumes from wherever it is dropped.
 */
using UnityEngine;

namespace Objects
{
    public class ObjectLiftAnimation : MonoBehaviour
    {
        [SerializeField] private float frequency = 1f;

        [SerializeField] private float maxY = 1f;
    
        [SerializeField] private AnimationCurve animationCurve;
    
        private float _startY;
        private float _time;
    

        private void Awake()
        {
            _startY = transform.position.y;
            // A random start phase keeps several objects from bobbing in step.
            _time = Random.value * frequency;
        }
        private void Update()
        {
            if (transform.parent)
            {
                _startY = transform.position.y;
                return;
            }
            
            _time += Time.deltaTime;
        
            if (_time >= frequency)
                _time = 0f;
       
            float k = animationCurve.Evaluate(_time / frequency);
            float newY = _startY + (k * maxY);
            
            transform.position = new Vector2(transform.position.x, newY);
        }
    }
}
