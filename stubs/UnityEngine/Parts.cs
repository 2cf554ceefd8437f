// Stand-in for the engine, written for this project: renderers, animation, sound, particles and UI.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Texture2D : Object { }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] Dictionary<string, bool> bools;
        public bool GetBool(string name) => bools != null && bools.TryGetValue(name, out bool v) && v;
        public void SetBool(string name, bool value) => (bools ??= new Dictionary<string, bool>())[name] = value;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        /// <summary>Every clip started, in order (there is no sound output).</summary>
        [NonSerialized] public List<AudioClip> played;
        public void Play() => (played ??= new List<AudioClip>()).Add(clip);
        public void PlayOneShot(AudioClip clip, float volumeScale) => (played ??= new List<AudioClip>()).Add(clip);
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        [NonSerialized] float startTime;
        internal override void Awoken() => startTime = Time.time;
        /// <summary>
        /// IsAlive here compares only the time since the object woke with duration, while Unity's
        /// reports whether the system is still emitting or has live particles.
        /// </summary>
        public bool IsAlive() => Time.time - startTime < duration;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1;
    }

    public class Text : Behaviour
    {
        public string text;
    }
}
