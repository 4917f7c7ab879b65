// Stand-in for the Unity engine: an event of listeners without arguments.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    // Listeners are private state, so a copied event starts without them, as in the engine.
    [System.Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners.RemoveAll(listener => listener.Equals(call));
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction listener in listeners.ToArray())
            {
                listener();
            }
        }
    }
}
