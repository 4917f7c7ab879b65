// Stand-in for the Unity engine: what a pointer (touch or mouse) event tells its handlers.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }
}
