// Stand-in for Unity's built-in components and assets that the game's scripts use: sprites and
// their renderers, UI Text and Image, audio and the Animator. Nothing is drawn; what a person
// would hear goes to standard output.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public string sortingLayerName = "Default";
    }

    public class AudioSource : Behaviour
    {
        bool muted;
        bool playing;

        public AudioClip clip;
        public bool loop;

        public bool mute
        {
            get => muted;
            set
            {
                if (playing && value != muted)
                    Console.WriteLine(value ? "[sound] " + clip.name + " muted" : "[sound] " + clip.name + " (looped)");
                muted = value;
            }
        }

        public void Play()
        {
            playing = loop;
            if (!muted)
                Console.WriteLine("[sound] " + clip.name + (loop ? " (looped)" : ""));
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (!muted)
                Console.WriteLine("[sound] " + clip.name);
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, string> events = new Dictionary<string, string>();

        /// <summary>The last trigger set, so the host can tell which clip is showing.</summary>
        public string state = "";

        /// <summary>Host side: the method that the clip of trigger calls through its animation event.</summary>
        public void AddEvent(string trigger, string method) => events[trigger] = method;

        public void SetTrigger(string name)
        {
            state = name;
            if (events.TryGetValue(name, out var method))
                foreach (var component in gameObject.components.ToList())
                    Engine.Send(component, method);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }
}
