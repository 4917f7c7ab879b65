// Stand-in for the Unity engine: a texture a camera renders into.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
        }
    }
}
