// Stand-in for the Unity engine: a material, reduced to its colour and name.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;

        // The renderer whose own copy this is (see Renderer.material).
        internal Renderer owner;

        // Stand-in only: the engine makes materials from shaders, which the stand-in has not.
        public Material()
        {
        }

        public Material(Material source)
        {
            if (source != null)
            {
                color = source.color;
                name = source.name;
            }
        }
    }
}
