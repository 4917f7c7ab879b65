// Stand-in for the Unity engine: a UI slider with a value between minValue and maxValue.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        public float minValue = 0f;
        public float maxValue = 1f;

        float current;

        public SliderEvent onValueChanged = new SliderEvent();

        // Clamped to the range; listeners hear only of a real change.
        public float value
        {
            get { return Mathf.Clamp(current, minValue, maxValue); }
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (clamped != this.value)
                {
                    current = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }
    }
}
