// Part of the Unity stand-in (stubs/Engine): sprites, animation, particles, sound and the camera as
// plain state, with what Unity would show or play printed. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A named blank placeholder for a sprite.
    /// </summary>
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// A named blank placeholder for a sound.
    /// </summary>
    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Component
    {
        [SerializeField] private Sprite _sprite;
        [SerializeField] private bool _flipX;
        [SerializeField] private Vector2 _size = new Vector2(1f, 1f);
        internal bool visible;

        public Sprite sprite
        {
            get => _sprite;
            set => _sprite = value;
        }

        public bool flipX
        {
            get => _flipX;
            set => _flipX = value;
        }

        public Vector2 size
        {
            get => _size;
            set => _size = value;
        }
    }

    public class Animation : Behaviour
    {
        private bool _playing;

        public bool isPlaying => _playing;

        public void Play()
        {
            _playing = true;
            Console.WriteLine("animation: " + name);
        }

        public void Stop() => _playing = false;
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => _bools[name] = value;
    }

    public class ParticleSystem : Component
    {
        private bool _playing;

        public bool isPlaying => _playing;

        public void Play() => _playing = true;

        public void Stop() => _playing = false;
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private bool _mute;

        public bool mute
        {
            get => _mute;
            set => _mute = value;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (!_mute)
            {
                Console.WriteLine("sound: " + clip?.name);
            }
        }
    }

    public class Camera : Behaviour
    {
        [SerializeField] private float _orthographicSize = 5f;

        public float orthographicSize
        {
            get => _orthographicSize;
            set => _orthographicSize = value;
        }
    }
}
