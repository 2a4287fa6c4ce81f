/*
 * Tracks elapsed unpaused time and the farthest straight-line distance the player reaches from the
 * start position. On the end-level event it shows an end panel with both figures and freezes time.
 */
using Core;
using Player;
using TMPro;
using UnityEngine;

namespace UI
{
    public class LevelStats : MonoBehaviour
    {
        [SerializeField] private GameObject endCanvas;

        [SerializeField] private TextMeshProUGUI distanceLabel;
        [SerializeField] private TextMeshProUGUI timeLabel;

        private float _time;
        private float _maxDist;

        private Transform _player;
        private Vector2 _startPos;

        private void OnEnable()
        {
            Events.OnEndLevel.AddListener(ShowEndCanvas);
        }

        private void OnDisable()
        {
            Events.OnEndLevel.RemoveListener(ShowEndCanvas);
        }

        private void Start()
        {
            endCanvas.SetActive(false);
            // Sets time to run normally whenever a level starts, even if a previous scene left it
            // at 0.
            Time.timeScale = 1;

            _player = FindObjectOfType<PlayerMovement>().transform;
            _startPos = _player.position;
        }

        private void ShowEndCanvas()
        {
            endCanvas.SetActive(true);

            // Distance is truncated to whole units, so 12.9 shows as "12 m".
            distanceLabel.text = ((int)_maxDist) + " m";
            
            // For example, 125.7 seconds gives 2 minutes and 5 seconds, shown as "2 m 5 s".
            var minutes = (int)(_time / 60);
            var seconds = (int)(_time % 60);
            
            timeLabel.text = minutes + " m " + seconds + " s";

            // Freezing time also stops _time from growing, because Update adds to it only while
            // timeScale is above zero.
            Time.timeScale = 0;
        }

        private void Update()
        {
            if (Time.timeScale > 0)
            {
                _time += Time.deltaTime;
            }

            // Measured in 2D from the start each frame, keeping only the maximum, so walking back
            // never lowers the result.
            var dist = ((Vector2) _player.position - _startPos).magnitude;

            if (dist > _maxDist)
            {
                _maxDist = dist;
            }
        }
    }
}
