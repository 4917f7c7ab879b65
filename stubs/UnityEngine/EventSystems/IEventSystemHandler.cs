// Stand-in for the Unity engine: the mark of every UI event handler.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}
