// Stand-in for the Unity engine: the root of a UI; it covers the whole screen.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera;

        public Rect pixelRect
        {
            get { return new Rect(0, 0, Screen.width, Screen.height); }
        }
    }
}
