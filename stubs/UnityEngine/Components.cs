// Stand-in for the Unity engine's sprite, particle, animation, audio and canvas components. Nothing
// is drawn or heard (no audio device): they keep the values set and record what was played.
namespace UnityEngine
{
    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class ParticleSystem : Component
    {
        MinMaxGradient startColorValue = new MinMaxGradient(Color.white);
        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule(this);
        public void Play() => isPlaying = true;

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxGradient startColor { get => ps.startColorValue; set => ps.startColorValue = value; }
        }

        public struct MinMaxGradient
        {
            public Color color, colorMin, colorMax;
            public MinMaxGradient(Color color) { this.color = colorMin = colorMax = color; }
            public MinMaxGradient(Color min, Color max) { colorMin = min; color = colorMax = max; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }

    public class Animator : Behaviour
    {
        public string lastState;    // the state last asked for by Play
        public void Play(string stateName) => lastState = stateName;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop;
        public string lastPlayed;    // name of the clip last played

        public void Play() => lastPlayed = clip?.name;
        public void PlayOneShot(AudioClip oneShot) => lastPlayed = oneShot?.name;
    }

    public class Canvas : Behaviour { }
}
