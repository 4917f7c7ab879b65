// Stand-in for the Unity engine: the base of the UI controls a user can operate.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        // Whether a user could operate the control now: active, enabled and interactable.
        internal bool Operable
        {
            get { return interactable && enabled && gameObject.activeInHierarchy; }
        }
    }
}
