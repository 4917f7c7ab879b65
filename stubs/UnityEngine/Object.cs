// Stand-in for the Unity engine: Object, the base of everything the engine owns, with its static helpers.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName = "";

        public string name
        {
            get { return this is Component c && c.gameObject is not null ? c.gameObject.name : objectName; }
            set
            {
                if (this is Component c && c.gameObject is not null)
                    c.gameObject.name = value;
                else
                    objectName = value;
            }
        }

        public override string ToString() => name + " (" + GetType().FullName + ")";

        // A destroyed object compares equal to null, as in the engine.
        private static bool IsNull(Object o) => o is null || o.destroyed;

        public static implicit operator bool(Object o) => !IsNull(o);

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)ObjectCloner.Instantiate(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)ObjectCloner.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)ObjectCloner.Instantiate(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)ObjectCloner.Instantiate(original, parent, true, position, rotation);
        }

        /// <summary>
        /// Destroys the object at the end of the frame once <paramref name="t"/> seconds of game time
        /// have passed. A GameObject takes its children and components with it.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj))
                Engine.DestroyLater(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
                Engine.DestroyNow(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            var found = Engine.FindObjects(typeof(T), true);
            return found.Count > 0 ? (T)found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.FindObjects(typeof(T), false).ConvertAll(o => (T)o).ToArray();
        }

        /// <summary>
        /// For a child object this stub marks the root of its hierarchy, while Unity only accepts
        /// root GameObjects or components on them and logs a warning for others.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is not null)
                go.transform.root.gameObject.keptOnLoad = true;
        }
    }
}
