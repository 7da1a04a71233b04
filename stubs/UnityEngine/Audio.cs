// Stand-in for Unity's audio (UnityEngine): each play is reported as "sound: <clip name>" through StandIn; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;

        public void Play()
        {
            if (clip == null) return;
            StandIn.Emit("sound: " + clip.name);
        }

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
