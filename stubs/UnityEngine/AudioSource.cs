// Stand-in for the Unity engine: a sound player; it is silent and only keeps what it plays.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;

        float volumeValue = 1f;
        bool playing;
        float startedAt;

        public float volume
        {
            get { return volumeValue; }
            set { volumeValue = Mathf.Clamp01(value); }
        }

        // A clip that does not loop stops after its length in real seconds.
        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Time.unscaledTime - startedAt < clip.length); }
        }

        public void Play()
        {
            if (clip != null && enabled && gameObject.activeInHierarchy)
            {
                playing = true;
                startedAt = Time.unscaledTime;
            }
        }

        public void Stop()
        {
            playing = false;
        }

        // A one-shot leaves no state behind in the stand-in.
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
        }
    }
}
