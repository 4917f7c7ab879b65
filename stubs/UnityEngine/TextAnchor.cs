// Stand-in for the Unity engine: where text or laid-out children sit in their rectangle.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        MiddleCenter
    }
}
