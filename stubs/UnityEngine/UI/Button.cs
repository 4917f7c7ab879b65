// Stand-in for the Unity engine: a UI button.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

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
