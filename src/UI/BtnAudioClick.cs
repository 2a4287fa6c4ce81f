/*
 * Hooks the attached Button's click event to the background music's click handler at startup.
 */
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class BtnAudioClick : MonoBehaviour
    {
        private void Start()
        {
            this.GetComponent<Button>().onClick.AddListener(BackgroundMusic.Inst.OnClickBtn);
        }
    }
}
