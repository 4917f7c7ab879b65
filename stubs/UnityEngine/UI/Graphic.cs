// Stand-in for the Unity engine: the base of the drawn UI elements, with their colour.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;

        // A UI element always has a RectTransform; one is added if the object has a plain one.
        public RectTransform rectTransform
        {
            get { return transform as RectTransform ?? gameObject.AddComponent<RectTransform>(); }
        }
    }
}
