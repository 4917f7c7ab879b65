// Stand-in for the Unity engine: the JsonUtility rule of what is written (serialized fields, no properties).
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    internal class SerializedFieldsResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var members = new List<MemberInfo>();
            for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                var own = new List<MemberInfo>();
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (ObjectCloner.IsSerialized(field) && !typeof(Object).IsAssignableFrom(ObjectCloner.ElementType(field.FieldType)))
                        own.Add(field);
                members.InsertRange(0, own);
            }
            return members;
        }

        // Every listed field is read and written, and a null one is written the engine's way (empty).
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            property.Readable = true;
            property.Writable = true;
            property.ValueProvider = new EmptyForNullValueProvider(property.ValueProvider, ((FieldInfo)member).FieldType);
            return property;
        }
    }
}
