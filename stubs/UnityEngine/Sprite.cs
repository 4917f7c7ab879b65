// Stand-in for the Unity engine: a sprite; only its name is kept.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
