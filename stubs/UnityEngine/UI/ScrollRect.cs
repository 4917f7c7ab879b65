// Stand-in for the Unity engine: a UI scroll view; it keeps its scroll position as 0..1 per axis.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content;

        Vector2 position;

        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        // Listeners hear only of a real change.
        public Vector2 normalizedPosition
        {
            get { return position; }
            set
            {
                if (value != position)
                {
                    position = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return position.x; }
            set { normalizedPosition = new Vector2(value, position.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return position.y; }
            set { normalizedPosition = new Vector2(position.x, value); }
        }
    }
}
