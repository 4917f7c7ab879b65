// Stand-in for Unity Standard Assets' CrossPlatformInputManager: a registry of virtual axes.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();

        public static bool AxisExists(string name)
        {
            return axes.ContainsKey(name);
        }

        public static void RegisterVirtualAxis(VirtualAxis axis)
        {
            if (axes.ContainsKey(axis.name))
            {
                Debug.LogError("There is already a virtual axis named " + axis.name + " registered.");
                return;
            }
            axes.Add(axis.name, axis);
        }

        public static void UnRegisterVirtualAxis(string name)
        {
            axes.Remove(name);
        }

        /// <summary>
        /// An axis nobody registered reads 0.
        /// </summary>
        public static float GetAxis(string name)
        {
            VirtualAxis axis;
            return axes.TryGetValue(name, out axis) ? axis.GetValue : 0f;
        }

        /// <summary>
        /// Setting an unregistered axis registers it, so typed input reaches axes no control made.
        /// </summary>
        public static void SetAxis(string name, float value)
        {
            if (!axes.ContainsKey(name))
            {
                RegisterVirtualAxis(new VirtualAxis(name));
            }
            axes[name].Update(value);
        }

        public class VirtualAxis
        {
            public string name { get; private set; }
            private float value;

            public VirtualAxis(string name) : this(name, true)
            {
            }

            public VirtualAxis(string name, bool matchToInputSettings)
            {
                this.name = name;
            }

            public float GetValue
            {
                get
                {
                    return value;
                }
            }

            public void Update(float value)
            {
                this.value = value;
            }

            /// <summary>
            /// Unregisters this axis if it is the one registered under its name.
            /// </summary>
            public void Remove()
            {
                VirtualAxis registered;
                if (axes.TryGetValue(name, out registered) && registered == this)
                {
                    axes.Remove(name);
                }
            }
        }
    }
}
