/*
 * Owns the player's health and satiety and runs two damage timers. Satiety drops every
 * satietyReduceRepeatRate seconds, and each drop resets the hunger timer, so health falls only
 * once satiety is empty. CheckLight looks five times a second for a bonfire whose activeRadius
 * covers the player. At night outside such light, one health is lost every 3 seconds. Health
 * reaching 0 raises OnEndLevel.
 */
using UI;
using UnityEngine;
using Core;
using Objects.Big;

namespace Player
{
    public class PlayerStats : MonoBehaviour
    {
        [Header("Health")]
        [SerializeField] private int health = 3;

        [Header("Satiety")] 
        [SerializeField] private int maxSatiety = 100;
        [SerializeField] private int satietyReduceAmount = 1;
        [SerializeField] private float satietyReduceRepeatRate = 1f;
        [Space]
        [SerializeField] private float delayDamageWhenHungry = 5f;
        /// <summary>
        /// Dark timer states: -2 is idle, a positive value is counting down, and a value between -1
        /// and 0 means it has just expired.
        /// </summary>
        private float _darkDamageDelay = -2f;



        public static PlayerStats inst;
        private float _totalDelay;

        private int _satiety;
        
        private HudCanvas _hud;

        private bool _isOnFire;

        /// <summary>
        /// Clamps to maxSatiety: at 90 of 100, adding 30 stores 100.
        /// </summary>
        public void AddSatiety(int amount)
        {
            _satiety += amount;
            _hud.SetSatiety(maxSatiety, _satiety);
            
            if (_satiety <= maxSatiety)
                return;

            _satiety = maxSatiety;
        }
        /// <summary>
        /// Calls are ignored once health is 0, and OnEndLevel is raised on the call that brings
        /// health to exactly 0.
        /// </summary>
        public void ReduceHealth(int amount = 1)
        {
            if (health == 0)
                return;
            
            health -= amount;
            _hud.ReduceHealth();
            Events.OnTakeDamage?.Invoke();
            
            if (health == 0)
                Events.OnEndLevel?.Invoke();
        }

        private void Start()
        {
            inst = this;
            _hud = FindObjectOfType<HudCanvas>();
            _totalDelay = delayDamageWhenHungry;
            
            _satiety = maxSatiety;
            _hud.SetSatiety(maxSatiety, _satiety);
            InvokeRepeating(nameof(ReduceSatiety), 0f, satietyReduceRepeatRate);
            InvokeRepeating(nameof(CheckLight), 0f, 0.2f);
        }

        private void CheckLight()
        {
            // Colliders tagged Fire carry a BonFire. The player counts as lit when its distance to
            // the fire's centre is under activeRadius, which is 4, or 2 once the fire burns low.
            Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, 3f);

            foreach (Collider2D fire in colliders)
            {
                if (fire.tag != "Fire")
                    continue;

                float radius = fire.GetComponent<BonFire>().activeRadius;

                if ((transform.position - fire.transform.position).magnitude < radius)
                {
                    _isOnFire = true;
                    return;
                }
            }
            _isOnFire = false;
        }

        private void Update()
        {
            // Entering darkness arms the 3 s countdown only from the idle state, so it is not
            // restarted every frame.
            if (!_isOnFire && DayNightManager.isNight && _darkDamageDelay<-1f)
            {
                _darkDamageDelay = 3f;
            }

            if (_isOnFire || !DayNightManager.isNight)
            {

                _darkDamageDelay = -2f;
            }
            if (_darkDamageDelay > 0f)
                _darkDamageDelay-=Time.deltaTime;

            // After 3 s in the dark the timer drops into (-1, 0), one health is lost and the timer
            // re-arms at 3.
            if (_darkDamageDelay > -1f && _darkDamageDelay<0f)
            {
                ReduceHealth(1);
                _darkDamageDelay = 3f;
            }

            // With the defaults (1 s rate, 5 s delay), ReduceSatiety resets this timer before it
            // can expire while satiety is above 0. After that, it costs one health every 5 s.
            _totalDelay -= Time.deltaTime;

            if (_totalDelay > 0f)
                return;
            
            ReduceHealth(1);
            _totalDelay = delayDamageWhenHungry;
        }
        private void ReduceSatiety()
        {
            if (_satiety <= 0)
                return;

            _satiety -= satietyReduceAmount;
            _hud.SetSatiety(maxSatiety, _satiety);
            
            _totalDelay = delayDamageWhenHungry;
        }
    }
}
