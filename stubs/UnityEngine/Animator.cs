// Stand-in for the Unity engine: an animator; it plays nothing and keeps its parameters.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Parameters hang on the instance outside its fields, so a clone starts with none, as in
        // the engine, and never shares them with its original.
        static readonly ConditionalWeakTable<Animator, Dictionary<string, object>> parameters = new ConditionalWeakTable<Animator, Dictionary<string, object>>();

        public float speed = 1f;
        public AnimatorUpdateMode updateMode = AnimatorUpdateMode.Normal;

        public bool isInitialized
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }

        Dictionary<string, object> Parameters
        {
            get { return parameters.GetValue(this, a => new Dictionary<string, object>()); }
        }

        T Get<T>(string name)
        {
            return Parameters.TryGetValue(name, out object value) && value is T result ? result : default(T);
        }

        public void SetBool(string name, bool value)
        {
            Parameters[name] = value;
        }

        // A trigger reads as true until it is reset.
        public bool GetBool(string name)
        {
            return Get<bool>(name);
        }

        public void SetFloat(string name, float value)
        {
            Parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            return Get<float>(name);
        }

        public void SetInteger(string name, int value)
        {
            Parameters[name] = value;
        }

        public int GetInteger(string name)
        {
            return Get<int>(name);
        }

        public void SetTrigger(string name)
        {
            Parameters[name] = true;
        }

        public void ResetTrigger(string name)
        {
            Parameters[name] = false;
        }
    }
}
