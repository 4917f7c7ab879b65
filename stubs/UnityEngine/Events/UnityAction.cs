// Stand-in for the Unity engine: a callback without arguments.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
