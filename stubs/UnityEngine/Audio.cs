// Stand-in for Unity's audio (UnityEngine): each play is reported as "sound: <clip name>" through StandIn; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public bool playOnAwake = true;
        float _end = -1f;

        public bool isPlaying => _end >= 0f && (loop || Time.realtimeSinceStartup < _end);

        public void Play()
        {
            if (clip == null) return;
            _end = Time.realtimeSinceStartup + clip.length;
            StandIn.Emit("sound: " + clip.name);
        }

        public void Stop() => _end = -1f;

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null) StandIn.Emit("sound: " + clip.name);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            if (clip != null) StandIn.Emit("sound: " + clip.name);
        }

        void OnEnable()
        {
            if (playOnAwake) Play();
        }
    }
}

// A namespace exists for `using` only when it holds a type.
namespace UnityEngine.Audio { internal class AudioMixer { } }
