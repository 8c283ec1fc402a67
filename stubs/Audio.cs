// Stand-in of the Unity engine's audio and particles: silent clips with a length, sources whose
// time advances while they play, and a line `sound: <object name>` for each sound started while
// neither muted nor at volume 0. Not Unity's code.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public sealed class AudioSource : Component
    {
        public AudioClip clip;
        public float pitch = 1f;
        public float time;
        public bool mute;
        bool playing;

        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            playing = true;
            if (!mute && AudioListener.volume > 0f) EngineHost.Log("sound: " + name);
        }

        public void Stop()
        {
            playing = false;
            time = 0f;
        }

        // Plays until the clip's length has passed.
        internal void Advance(float dt)
        {
            if (!playing) return;
            time += dt * pitch;
            if (clip == null || time >= clip.length) Stop();
        }
    }

    public sealed class ParticleSystem : Component
    {
        public void Simulate(float t, bool withChildren, bool restart) { }
    }
}
