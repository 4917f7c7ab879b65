// Stand-in for the Unity engine: hands JsonUtility an empty string, list or object where a field is null.
using System;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    internal class EmptyForNullValueProvider : IValueProvider
    {
        private readonly IValueProvider inner;
        private readonly Type fieldType;

        public EmptyForNullValueProvider(IValueProvider inner, Type fieldType)
        {
            this.inner = inner;
            this.fieldType = fieldType;
        }

        public object GetValue(object target) => inner.GetValue(target) ?? ObjectCloner.EmptyValue(fieldType);

        public void SetValue(object target, object value) => inner.SetValue(target, value);
    }
}
