// Stand-in for the Unity engine: a texture, reduced to its filter mode.
namespace UnityEngine
{
    public class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;
    }
}
