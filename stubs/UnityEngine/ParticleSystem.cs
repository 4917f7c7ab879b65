// Stand-in for the Unity engine: a particle system; it emits nothing and only knows if it plays.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play(bool withChildren = true)
        {
            SetPlaying(withChildren, true);
        }

        public void Stop(bool withChildren = true)
        {
            SetPlaying(withChildren, false);
        }

        void SetPlaying(bool withChildren, bool value)
        {
            ParticleSystem[] systems = withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
            foreach (ParticleSystem system in systems)
            {
                system.playing = value;
            }
        }
    }
}
