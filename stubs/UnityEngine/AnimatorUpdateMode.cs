// Stand-in for the Unity engine: which clock drives an animator.
namespace UnityEngine
{
    public enum AnimatorUpdateMode
    {
        Normal,
        UnscaledTime
    }
}
