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
        internal bool visible;

        [field: SerializeField] public Sprite sprite { get; set; }
        [field: SerializeField] public bool flipX { get; set; }
        [field: SerializeField] public Vector2 size { get; set; } = new Vector2(1f, 1f);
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
        [field: SerializeField] public bool mute { get; set; }

        public void PlayOneShot(AudioClip clip)
        {
            if (!mute)
            {
                Console.WriteLine("sound: " + clip?.name);
            }
        }
    }

    public class Camera : Behaviour
    {
        [field: SerializeField] public float orthographicSize { get; set; } = 5f;
    }
}
