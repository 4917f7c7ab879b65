// Stand-in for the Unity engine: a sound asset, reduced to its name and length in seconds.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Settable in the stand-in, since the host makes the clips.
        public float length;
    }
}
