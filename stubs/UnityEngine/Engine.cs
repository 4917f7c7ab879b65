// Stand-in for the Unity engine's player loop (no such class in the engine): scenes, frames, live objects and their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private const BindingFlags DeclaredMethods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<(Type, string, Type), MethodInfo> messages = new Dictionary<(Type, string, Type), MethodInfo>();

        internal static string activeScene = "";
        // While above 0 (a scene being built, a copy being made) new components wait for their Awake.
        internal static int suspended;
        private static string pendingScene;
        private static bool inFrame;
        private static int frame;
        private static float fixedTimeLeft;

        /// <summary>
        /// Registers the code that builds a scene's objects; SceneManager.LoadScene runs it. Scripts
        /// get Awake/OnEnable only after the whole scene is built, as when the engine loads one.
        /// </summary>
        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>
        /// Runs one frame: Start for new scripts, the fixed steps that fit in the scaled time (FixedUpdate,
        /// physics, WaitForFixedUpdate coroutines), Update, the other coroutines, LateUpdate, then the destroys and
        /// the scene load that are due.
        /// </summary>
        public static void Step(float deltaTime)
        {
            inFrame = true;
            frame++;
            try
            {
                Time.Advance(deltaTime);
                SendStarts();
                fixedTimeLeft += Time.deltaTime;
                while (fixedTimeLeft + 1e-5f >= Time.fixedDeltaTime)
                {
                    fixedTimeLeft -= Time.fixedDeltaTime;
                    Time.inFixedStep = true;
                    Broadcast("FixedUpdate");
                    Physics.Simulate(Time.fixedDeltaTime);
                    ResumeCoroutines(true);
                    Time.inFixedStep = false;
                }
                SendStarts();
                Broadcast("Update");
                ResumeCoroutines(false);
                Broadcast("LateUpdate");
                EndFrame();
            }
            finally
            {
                Time.inFixedStep = false;
                inFrame = false;
            }
        }

        /// <summary>
        /// Destroys every object, forgets the active scene and pending work and resets Time (for tests).
        /// Registered scenes stay; PlayerPrefs are read again from the file when next used.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parentValue is null)
                    DestroyNow(go);
            objects.Clear();
            scripts.Clear();
            coroutines.Clear();
            doomed.Clear();
            activeScene = "";
            pendingScene = null;
            suspended = 0;
            frame = 0;
            fixedTimeLeft = 0f;
            Time.Reset();
            PlayerPrefs.Unload();
            Application.quitRequested = false;
        }

        /// <summary>
        /// Outside Step the scene is built at once, while Unity completes a LoadScene only in the
        /// next frame; inside Step it waits for the frame's end.
        /// </summary>
        internal static void LoadScene(string name)
        {
            string registered = null;
            foreach (var key in scenes.Keys)
                if (string.Equals(key, name, StringComparison.OrdinalIgnoreCase))
                    registered = key;
            if (registered == null)
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
            else if (inFrame)
                pendingScene = registered;
            else
                LoadNow(registered);
        }

        private static void LoadNow(string name)
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parentValue is null && !go.keptOnLoad)
                    DestroyNow(go);
            activeScene = name;
            suspended++;
            try
            {
                scenes[name]();
            }
            finally
            {
                suspended--;
            }
            foreach (var go in objects.ToArray())
                if (go.transform.parentValue is null)
                    Activate(go);
        }

        private static void EndFrame()
        {
            for (var i = doomed.FindIndex(d => d.Value <= Time.time); i >= 0; i = doomed.FindIndex(d => d.Value <= Time.time))
            {
                var obj = doomed[i].Key;
                doomed.RemoveAt(i);
                DestroyNow(obj);
            }
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                LoadNow(name);
            }
        }

        // An object takes part in the scene: it and its parents are active.
        internal static bool IsLive(GameObject go)
        {
            if (go is null || go.destroyed)
                return false;
            for (var t = go.transform; t is not null; t = t.parentValue)
                if (!t.owner.activeSelfValue)
                    return false;
            return true;
        }

        internal static void LiveChanged(GameObject go, bool wasLive)
        {
            var isLive = IsLive(go);
            if (isLive && !wasLive)
                Activate(go);
            else if (wasLive && !isLive)
                Deactivate(go);
        }

        internal static void Activate(GameObject go)
        {
            if (suspended > 0 || !IsLive(go))
                return;
            foreach (var component in go.components.ToArray())
                if (component is MonoBehaviour script && !script.destroyed && IsLive(go))
                    Wake(script);
            foreach (var child in go.transform.children.ToArray())
                Activate(child.owner);
        }

        private static void Deactivate(GameObject go)
        {
            foreach (var component in go.components.ToArray())
            {
                if (component is MonoBehaviour script)
                {
                    StopCoroutines(script);
                    Disable(script);
                }
            }
            foreach (var child in go.transform.children.ToArray())
                Deactivate(child.owner);
        }

        private static void Disable(MonoBehaviour script)
        {
            if (!script.live)
                return;
            script.live = false;
            Send(script, "OnDisable");
        }

        // Awake once, then OnEnable when the script is enabled.
        private static void Wake(MonoBehaviour script)
        {
            if (!script.awoken)
            {
                script.awoken = true;
                Send(script, "Awake");
            }
            if (script.enabledSelf && !script.live && !script.destroyed && IsLive(script.owner))
            {
                script.live = true;
                Send(script, "OnEnable");
            }
        }

        internal static void ComponentAdded(Component component)
        {
            if (component is MonoBehaviour script && suspended == 0 && IsLive(component.owner))
                Wake(script);
        }

        internal static void EnabledChanged(MonoBehaviour script)
        {
            if (!script.enabledSelf)
                Disable(script);
            else if (suspended == 0 && IsLive(script.owner))
                Wake(script);
        }

        internal static void DestroyLater(Object obj, float delay) => doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                if (IsLive(go))
                    Deactivate(go);
                Dispose(go);
                go.transform.parentValue?.children.Remove(go.transform);
                go.transform.parentValue = null;
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy the Transform of '" + obj.name + "'; destroy its GameObject instead.");
            }
            else if (obj is Component component)
            {
                if (component is MonoBehaviour script)
                    Retire(script);
                component.owner.components.Remove(component);
                component.destroyed = true;
            }
            else
            {
                Send(obj, "OnDestroy");
                obj.destroyed = true;
            }
        }

        // Sends OnDestroy to the object's scripts, then its children's, and marks them all destroyed.
        private static void Dispose(GameObject go)
        {
            foreach (var component in go.components.ToArray())
            {
                if (component is MonoBehaviour script)
                    Retire(script);
                component.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
            foreach (var child in go.transform.children.ToArray())
                Dispose(child.owner);
        }

        private static void Retire(MonoBehaviour script)
        {
            StopCoroutines(script);
            Disable(script);
            if (script.awoken)
                Send(script, "OnDestroy");
            scripts.Remove(script);
        }

        internal static List<Object> FindObjects(Type type, bool firstOnly)
        {
            var found = new List<Object>();
            for (var i = 0; i < objects.Count && !(firstOnly && found.Count > 0); i++)
            {
                var go = objects[i];
                if (!IsLive(go))
                    continue;
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                foreach (var component in go.components)
                    if (type.IsInstanceOfType(component))
                        found.Add(component);
            }
            return found;
        }

        private static void SendStarts()
        {
            foreach (var script in scripts.ToArray())
            {
                if (script.live && !script.started)
                {
                    script.started = true;
                    if (Send(script, "Start") is IEnumerator routine)
                        StartCoroutine(script, routine);
                }
            }
        }

        private static void Broadcast(string message)
        {
            foreach (var script in scripts.ToArray())
                if (script.live && script.started)
                    Send(script, message);
        }

        /// <summary>
        /// Calls a message method with no parameters (public or not, inherited too) if the object has
        /// one; an exception it throws is printed, as the engine logs it, and the loop goes on.
        /// </summary>
        internal static object Send(object target, string message)
        {
            var method = FindMessage(target.GetType(), message, null);
            return method == null ? null : Call(target, method, null);
        }

        /// <summary>
        /// An object with no receiving method gets no error here, while Unity's SendMessage logs
        /// one by default; the object's active state is not checked either, though Unity sends
        /// nothing to inactive objects.
        /// </summary>
        internal static void SendMessage(GameObject go, string message, object value)
        {
            var argumentType = value?.GetType() ?? typeof(object);
            foreach (var component in go.components.ToArray())
            {
                if (!(component is MonoBehaviour script) || !script.enabledSelf || script.destroyed)
                    continue;
                var method = FindMessage(script.GetType(), message, argumentType);
                if (method != null)
                    Call(script, method, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        private static object Call(object target, MethodInfo method, object[] arguments)
        {
            try
            {
                return method.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // The most derived method of that name taking nothing, or (given an argument type) that argument.
        private static MethodInfo FindMessage(Type type, string name, Type argumentType)
        {
            var key = (type, name, argumentType);
            if (messages.TryGetValue(key, out var found))
                return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                foreach (var method in t.GetMethods(DeclaredMethods))
                {
                    if (method.Name != name || method.IsGenericMethodDefinition)
                        continue;
                    var parameters = method.GetParameters();
                    if (parameters.Length == 0 || (argumentType != null && parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(argumentType)))
                    {
                        found = method;
                        break;
                    }
                }
            }
            messages[key] = found;
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour script, IEnumerator routine)
        {
            if (!IsLive(script.owner))
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + script.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = script, routine = routine };
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        // Runs the coroutine to its next yield and notes what that yield waits for.
        private static void Advance(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || coroutine.done)
            {
                coroutine.done = true;
                return;
            }
            var yielded = coroutine.routine.Current;
            // Any other yielded value waits only for the next frame's Update pass; in Unity,
            // WaitForEndOfFrame instead resumes at the end of the same frame.
            coroutine.resumeFrame = frame + 1;
            coroutine.resumeTime = yielded is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
            coroutine.waitsForFixedStep = yielded is WaitForFixedUpdate;
            coroutine.waitsFor = yielded as Coroutine;
            if (yielded is IEnumerator nested)
                coroutine.waitsFor = StartCoroutine(coroutine.owner, nested);
        }

        private static void ResumeCoroutines(bool fixedStep)
        {
            foreach (var coroutine in coroutines.ToArray())
            {
                if (coroutine.done)
                    continue;
                var ready = fixedStep
                    ? coroutine.waitsForFixedStep
                    : !coroutine.waitsForFixedStep && frame >= coroutine.resumeFrame && Time.time >= coroutine.resumeTime
                        && (coroutine.waitsFor == null || coroutine.waitsFor.done);
                if (ready)
                    Advance(coroutine);
            }
            coroutines.RemoveAll(c => c.done);
        }

        private static void StopCoroutines(MonoBehaviour script)
        {
            foreach (var coroutine in coroutines)
                if (ReferenceEquals(coroutine.owner, script))
                    coroutine.done = true;
        }
    }
}
