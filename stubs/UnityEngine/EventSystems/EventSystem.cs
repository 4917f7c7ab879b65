// Stand-in for the Unity engine: the UI's event system; the host delivers the events itself.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current
        {
            get { return FindObjectOfType<EventSystem>(); }
        }
    }
}
