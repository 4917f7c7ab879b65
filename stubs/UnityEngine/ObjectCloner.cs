// Stand-in for the Unity engine: Instantiate's copy of objects, following the engine's rule of serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        private const BindingFlags DeclaredFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const int MaxDepth = 10;
        private static readonly Assembly engineAssembly = typeof(Object).Assembly;

        /// <summary>
        /// Copies a GameObject (or a component's GameObject) with its whole hierarchy, or a
        /// ScriptableObject. Each copied component is made fresh and gets the serialized fields of its
        /// original; references into the copied hierarchy point at the copies. The copy is awakened
        /// when it lands in the active scene.
        /// </summary>
        internal static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original is null || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            if (original is ScriptableObject asset)
            {
                var copy = ScriptableObject.CreateInstance(asset.GetType());
                CopyFields(asset, copy, map, 0);
                copy.name = asset.name + "(Clone)";
                return copy;
            }
            var source = original as GameObject ?? ((Component)original).gameObject;
            GameObject root;
            Engine.suspended++;
            try
            {
                root = Shell(source, map);
                foreach (var pair in map)
                    if (pair.Key is Component)
                        CopyFields(pair.Key, pair.Value, map, 0);
                root.name = source.name + "(Clone)";
                if (parent != null)
                    root.transform.SetParent(parent, false);
                else if (!placed)
                {
                    root.transform.position = source.transform.position;
                    root.transform.rotation = source.transform.rotation;
                }
                if (placed)
                {
                    root.transform.position = position;
                    root.transform.rotation = rotation;
                }
            }
            finally
            {
                Engine.suspended--;
            }
            Engine.Activate(root);
            return map[original];
        }

        // A copy of the object tree with fresh components and the objects' own state, fields not yet copied.
        private static GameObject Shell(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType());
            copy.activeSelfValue = source.activeSelfValue;
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.transform.CopyLocal(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            for (var i = 1; i < source.components.Count; i++)
            {
                var component = (Component)Activator.CreateInstance(source.components[i].GetType(), true);
                copy.Attach(component);
                map[source.components[i]] = component;
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = Shell(child.owner, map);
                childCopy.transform.parentValue = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        // Game types copy their serialized fields; stand-in types copy all fields but [NonSerialized] ones.
        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            if (source is Behaviour behaviour)
                ((Behaviour)target).enabledSelf = behaviour.enabledSelf;
            for (var type = source.GetType(); !IsCoreType(type); type = type.BaseType)
            {
                var engineType = type.Assembly == engineAssembly;
                foreach (var field in type.GetFields(DeclaredFields))
                    if (engineType ? !field.IsNotSerialized : IsSerialized(field))
                        field.SetValue(target, Copy(field.GetValue(source), field.FieldType, map, depth, !engineType));
            }
        }

        // The engine's own base classes: their state is copied by Shell, not field by field.
        private static bool IsCoreType(Type type)
        {
            return type == null || type == typeof(object) || type == typeof(Object) || type == typeof(GameObject)
                || type == typeof(Component) || type == typeof(Transform) || type == typeof(Behaviour)
                || type == typeof(MonoBehaviour) || type == typeof(ScriptableObject);
        }

        private static object Copy(object value, Type declaredType, Dictionary<Object, Object> map, int depth, bool fillNulls)
        {
            if (value == null)
                return fillNulls ? EmptyValue(declaredType) : null;
            if (value is Object reference)
                return map.TryGetValue(reference, out var mapped) ? mapped : reference;
            var type = value.GetType();
            if (type.IsValueType || value is string || value is Delegate || value is MemberInfo || depth >= MaxDepth)
                return value;
            if (value is Array array)
            {
                var element = type.GetElementType();
                var copy = Array.CreateInstance(element, array.Length);
                for (var i = 0; i < array.Length; i++)
                    copy.SetValue(Copy(array.GetValue(i), element, map, depth + 1, fillNulls), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var element = type.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                    copy.Add(Copy(item, element, map, depth + 1, fillNulls));
                return copy;
            }
            if (value is IDictionary dictionary && type.IsGenericType)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in dictionary)
                    copy[entry.Key] = Copy(entry.Value, typeof(object), map, depth + 1, false);
                return copy;
            }
            if (IsCopiedClass(type))
            {
                var copy = Create(type);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }

        // Plain classes copied by value rather than shared: [Serializable] game classes and stand-in classes.
        private static bool IsCopiedClass(Type type)
        {
            return type.IsClass && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type) && !IsSystemType(type)
                && (type.Assembly == engineAssembly || (type.Attributes & TypeAttributes.Serializable) != 0);
        }

        private static bool IsSystemType(Type type) => (type.Namespace ?? "").StartsWith("System") || typeof(Delegate).IsAssignableFrom(type);

        private static object Create(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        /// <summary>
        /// The engine's serialized fields of a game type: public ones that are not [NonSerialized] or
        /// readonly, and [SerializeField] ones, of a type the engine can save.
        /// </summary>
        internal static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsNotSerialized || field.IsInitOnly || field.IsLiteral)
                return false;
            if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
                return false;
            var type = field.FieldType;
            if (type.IsArray && type.GetArrayRank() != 1)
                return false;
            var element = ElementType(type);
            return element.IsPrimitive || element.IsEnum || element == typeof(string) || typeof(Object).IsAssignableFrom(element)
                || (!element.IsArray && !element.IsInterface && !element.IsAbstract && !IsSystemType(element)
                    && (element.Assembly == engineAssembly || (element.Attributes & TypeAttributes.Serializable) != 0));
        }

        // The element type of an array or List<T>, else the type itself.
        internal static Type ElementType(Type type)
        {
            if (type.IsArray)
                return type.GetElementType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return type.GetGenericArguments()[0];
            return type;
        }

        // What the engine puts where a serialized field is null: "", an empty list or array, a new object
        // whose own null serialized fields are filled the same way.
        internal static object EmptyValue(Type type, int depth = 0)
        {
            if (type == typeof(string))
                return "";
            if (type.IsArray)
                return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Activator.CreateInstance(type);
            if (!IsCopiedClass(type) || depth >= MaxDepth)
                return null;
            var created = Create(type);
            for (var t = type; t.Assembly != engineAssembly && !IsCoreType(t); t = t.BaseType)
                foreach (var field in t.GetFields(DeclaredFields))
                    if (IsSerialized(field) && field.GetValue(created) == null)
                        field.SetValue(created, EmptyValue(field.FieldType, depth + 1));
            return created;
        }
    }
}
