/*
 * Handles the in-level craft and pause panels, their keyboard toggles and the restart, menu, pause
 * and resume buttons. Pausing sets Time.timeScale to 0. The C key toggles crafting only while time
 * runs, Escape toggles pause, and both stop responding after the end-level event. Opening the
 * pause panel also closes the craft panel.
 */
using Core;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UI
{
    public class LevelCanvasManager : MonoBehaviour
    {
        [SerializeField] private GameObject craftCanvas;
        [SerializeField] private GameObject pauseCanvas;

        private bool _gameOver;

        public void OnClickRestart()
        {
            // The night flag is static, so its value survives a scene reload and is reset here by
            // hand.
            DayNightManager.isNight = false;
            SceneManager.LoadSceneAsync(Constants.Game);
        }

        public void OnClickMenu()
        {
            // Time.timeScale is global and persists across scene loads, so it is set back to 1
            // before the menu loads.
            Time.timeScale = 1;
            SceneManager.LoadSceneAsync(Constants.Menu);
        }

        public void OnClickPause()
        {
            pauseCanvas.SetActive(true);
            craftCanvas.SetActive(false);

            Time.timeScale = 0;
        }

        public void OnClickResume()
        {
            pauseCanvas.SetActive(false);
            Time.timeScale = 1;
        }

        private void OnEnable()
        {
            Events.OnEndLevel.AddListener(GameOver);
        }

        private void OnDisable()
        {
            Events.OnEndLevel.RemoveListener(GameOver);
        }

        private void Start()
        {
            craftCanvas.SetActive(false);
            pauseCanvas.SetActive(false);
        }

        private void Update()
        {
            if (_gameOver)
            {
                return;
            }

            // The timeScale check blocks the craft panel while the game is paused. The return
            // stops one frame from handling both keys.
            if (Input.GetKeyDown(KeyCode.C) && Time.timeScale > 0)
            {
                craftCanvas.SetActive(!craftCanvas.activeSelf);
                return;
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape works as a toggle: it resumes if the pause panel is open and pauses
                // otherwise.
                if (pauseCanvas.activeSelf)
                {
                    OnClickResume();
                    return;
                }

                OnClickPause();
            }
        }

        private void GameOver()
        {
            // Once this flag is set, Update ignores all input, so neither panel can be reopened.
            _gameOver = true;
            craftCanvas.SetActive(false);
            pauseCanvas.SetActive(false);
        }
    }
}
