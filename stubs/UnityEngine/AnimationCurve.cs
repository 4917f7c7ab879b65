// Stand-in for the Unity engine: an animation curve; the game only keeps one as a field.
namespace UnityEngine
{
    [System.Serializable]
    public class AnimationCurve
    {
    }
}
