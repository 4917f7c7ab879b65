// Stand-in for the Unity engine: a UI button.
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        // Listeners hang on the instance outside its fields, so a clone never shares them.
        static readonly ConditionalWeakTable<Button, ButtonClickedEvent> events = new ConditionalWeakTable<Button, ButtonClickedEvent>();

        public ButtonClickedEvent onClick
        {
            get { return events.GetValue(this, b => new ButtonClickedEvent()); }
        }

        // Stand-in only: a user's click, which reaches onClick only when the button can be used.
        public void Press()
        {
            if (Operable)
            {
                onClick.Invoke();
            }
        }
    }
}
