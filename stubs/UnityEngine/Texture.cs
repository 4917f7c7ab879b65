// Stand-in for the Unity engine: a texture, reduced to its size and filter mode.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width;
        public int height;
        public FilterMode filterMode = FilterMode.Bilinear;
    }
}
