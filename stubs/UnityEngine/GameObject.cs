// Stand-in for the Unity engine: GameObject, a named holder of components placed in the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformValue;
        internal bool activeSelfValue = true;
        internal bool keptOnLoad;

        public GameObject(string name, params Type[] components) : this(name, typeof(Transform))
        {
            foreach (var type in components)
                AddComponent(type);
        }

        // Makes an object with only a Transform (or RectTransform) of the given type.
        internal GameObject(string name, Type transformType)
        {
            this.name = name;
            transformValue = (Transform)Activator.CreateInstance(transformType, true);
            transformValue.owner = this;
            components.Add(transformValue);
            Engine.objects.Add(this);
        }

        public Transform transform => transformValue;

        /// <summary>
        /// Any int is kept as the layer in this stub, while Unity only takes layers 0 to 31 and
        /// logs an error for any other value.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is taken as the tag in this stub, while Unity throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy
        {
            get
            {
                for (var t = transformValue; t != null; t = t.parentValue)
                    if (!t.owner.activeSelfValue)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
                return;
            var wasLive = Engine.IsLive(this);
            activeSelfValue = value;
            Engine.LiveChanged(this, wasLive);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Adds a component (and the ones its [RequireComponent] names). A Transform-derived type such
        /// as RectTransform replaces the object's Transform.
        /// </summary>
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
                return ReplaceTransform(type);
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!require.requiredComponent.IsAbstract && GetComponent(require.requiredComponent) is null)
                    AddComponent(require.requiredComponent);
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            Engine.ComponentAdded(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
            if (component is MonoBehaviour script)
                Engine.scripts.Add(script);
        }

        private Transform ReplaceTransform(Type type)
        {
            if (type.IsInstanceOfType(transformValue))
                return transformValue;
            var replaced = transformValue;
            transformValue = (Transform)Activator.CreateInstance(type, true);
            transformValue.owner = this;
            transformValue.TakeOver(replaced);
            components[0] = transformValue;
            replaced.destroyed = true;
            return transformValue;
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
                if (component is T found)
                    return found;
            return default;
        }

        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var found = Collect(typeof(T), includeInactive, true);
            return found.Count > 0 ? (T)(object)found[0] : default;
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            var found = Collect(type, includeInactive, true);
            return found.Count > 0 ? found[0] : null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Collect(typeof(T), includeInactive, false).ConvertAll(c => (T)(object)c).ToArray();

        // Components of this object and its children, depth first; inactive objects only when asked.
        private List<Component> Collect(Type type, bool includeInactive, bool firstOnly)
        {
            var found = new List<Component>();
            if (includeInactive || activeInHierarchy)
                CollectInto(type, includeInactive, firstOnly, found);
            return found;
        }

        private void CollectInto(Type type, bool includeInactive, bool firstOnly, List<Component> found)
        {
            foreach (var component in components)
            {
                if (type.IsInstanceOfType(component))
                {
                    found.Add(component);
                    if (firstOnly)
                        return;
                }
            }
            foreach (var child in transformValue.children)
            {
                if (includeInactive || child.owner.activeSelfValue)
                    child.owner.CollectInto(type, includeInactive, firstOnly, found);
                if (firstOnly && found.Count > 0)
                    return;
            }
        }

        /// <summary>
        /// Calls the method of that name (public or not, taking the value or nothing) on every enabled
        /// script of this object.
        /// </summary>
        public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, value);
    }
}
