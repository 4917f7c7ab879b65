// Stand-in for the Unity engine: Behaviour, a component that can be switched on and off.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledSelf = true;

        /// <summary>
        /// Switching a script on or off on an active object sends it OnEnable or OnDisable.
        /// </summary>
        public bool enabled
        {
            get { return enabledSelf; }
            set
            {
                if (enabledSelf == value)
                    return;
                enabledSelf = value;
                if (this is MonoBehaviour script)
                    Engine.EnabledChanged(script);
            }
        }
    }
}
