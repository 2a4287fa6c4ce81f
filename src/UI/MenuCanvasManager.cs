/*
 * Switches the main menu between its menu and help panels, keeping one of them active, and starts
 * the game by loading the scene given by Constants.Game asynchronously; Start resets the view to
 * the menu panel.
 */
using Core;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UI
{
    public class MenuCanvasManager : MonoBehaviour
    {
        [SerializeField] private GameObject helpCanvas;
        [SerializeField] private GameObject menuCanvas;

        private void Start()
        {
            helpCanvas.SetActive(false);
            menuCanvas.SetActive(true);
        }
        
        public void OnClickHelp()
        {
            helpCanvas.SetActive(true);
            menuCanvas.SetActive(false);
        }
        
        public void OnClickStart()
        {
            SceneManager.LoadSceneAsync(Constants.Game);
        }
        
        public void OnClickMenu()
        {
            helpCanvas.SetActive(false);
            menuCanvas.SetActive(true);
        }
    }
}
