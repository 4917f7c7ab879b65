// Stand-in for the Unity engine: an animator; it plays nothing and keeps its parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // A clone starts from no parameters, as in the engine.
        [System.NonSerialized]
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public AnimatorUpdateMode updateMode = AnimatorUpdateMode.Normal;

        public bool isInitialized
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }

        T Get<T>(string name)
        {
            return parameters.TryGetValue(name, out object value) && value is T result ? result : default(T);
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        // A trigger reads as true until it is reset.
        public bool GetBool(string name)
        {
            return Get<bool>(name);
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            return Get<float>(name);
        }

        public void SetInteger(string name, int value)
        {
            parameters[name] = value;
        }

        public void SetTrigger(string name)
        {
            parameters[name] = true;
        }

        public void ResetTrigger(string name)
        {
            parameters[name] = false;
        }
    }
}
