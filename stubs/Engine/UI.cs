// Part of the Unity stand-in (stubs/Engine): events, UI, scenes, the 2D light and the TextMesh Pro
// types that src/ uses, as plain state. TextMesh Pro is a Unity package no registry here serves.
// Not Unity's or TextMesh Pro's code.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> _calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => _calls.Add(call);

        public void RemoveListener(UnityAction call) => _calls.RemoveAll(c => c == call);

        public void Invoke() => Array.ForEach(_calls.ToArray(), c => c());
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => _calls.Add(call);

        public void RemoveListener(UnityAction<T0> call) => _calls.RemoveAll(c => c == call);

        public void Invoke(T0 arg0) => Array.ForEach(_calls.ToArray(), c => c(arg0));
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        [SerializeField] private float _fillAmount = 1f;

        [field: SerializeField] public Sprite sprite { get; set; }

        public float fillAmount
        {
            get => _fillAmount;
            set => _fillAmount = Math.Clamp(value, 0f, 1f);
        }
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Loads at the end of the frame.
        /// </summary>
        public static void LoadSceneAsync(string sceneName) => Host.RequestScene(sceneName);
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        [field: SerializeField] public Color color { get; set; } = new Color(1f, 1f, 1f);
        [field: SerializeField] public float pointLightOuterRadius { get; set; } = 1f;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        [field: SerializeField] public string text { get; set; } = "";
    }

    public class TMP_Dropdown : Behaviour
    {
        [field: SerializeField] public int value { get; set; }
    }

    /// <summary>
    /// An input field hands each typed character to Validate, which may change the text and the
    /// caret; char 0 refuses the character.
    /// </summary>
    public abstract class TMP_InputValidator
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
