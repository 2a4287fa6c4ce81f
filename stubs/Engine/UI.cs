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
        [SerializeField] private Sprite _sprite;
        [SerializeField] private float _fillAmount = 1f;

        public Sprite sprite
        {
            get => _sprite;
            set => _sprite = value;
        }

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
        [SerializeField] private Color _color = new Color(1f, 1f, 1f);
        [SerializeField] private float _pointLightOuterRadius = 1f;

        public Color color
        {
            get => _color;
            set => _color = value;
        }

        public float pointLightOuterRadius
        {
            get => _pointLightOuterRadius;
            set => _pointLightOuterRadius = value;
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        [SerializeField] private string _text = "";

        public string text
        {
            get => _text;
            set => _text = value;
        }
    }

    public class TMP_Dropdown : Behaviour
    {
        [SerializeField] private int _value;

        public int value
        {
            get => _value;
            set => _value = value;
        }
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
