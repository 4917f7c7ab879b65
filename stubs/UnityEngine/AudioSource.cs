// Stand-in for the Unity engine: a sound player; it is silent and only keeps what it plays.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        float volumeValue = 1f;

        public float volume
        {
            get { return volumeValue; }
            set { volumeValue = Mathf.Clamp01(value); }
        }

        public void Play()
        {
        }
    }
}
