// Stand-in for the Unity engine: a texture a camera renders into.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public int depth;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }
    }
}
