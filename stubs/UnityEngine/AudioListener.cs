// Stand-in for the Unity engine: the ears of the scene.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
    }
}
