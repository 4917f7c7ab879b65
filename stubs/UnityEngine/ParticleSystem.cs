// Stand-in for the Unity engine: a particle system; it emits nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public void Play(bool withChildren = true)
        {
        }

        public void Stop(bool withChildren = true)
        {
        }
    }
}
