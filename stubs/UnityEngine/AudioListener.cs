// Stand-in for the Unity engine: the ears of the scene, with the global volume.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}
