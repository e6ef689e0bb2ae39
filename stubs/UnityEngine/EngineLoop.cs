// Stand-in for Unity's player loop: Awake, Start, Update, coroutines, animators, OnGUI and the
// end-of-frame Destroy, one frame per RunFrame call. Not Unity; a plain replacement for it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Object> toDestroy = new List<Object>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Runs one frame; Time.time advances by deltaTime first.</summary>
        public static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            foreach (MonoBehaviour mb in Live().Where(m => !m.started).ToList())
            {
                mb.started = true;
                Invoke(mb, "Start");
            }
            foreach (MonoBehaviour mb in Live().Where(m => m.started).ToList()) Invoke(mb, "Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
                // Only an unfinished AsyncOperation holds a coroutine back. Any other yielded
                // value resumes it on the next frame, whereas Unity waits out yield instructions
                // such as WaitForSeconds.
                if (c.waitingOn is AsyncOperation op && !op.isDone) continue;
                if (!Step(c)) coroutines.Remove(c);
            }
            foreach (Animator a in Live<Animator>().ToList()) Call(() => a.Tick());
            // OnGUI runs exactly once per frame here, whereas Unity may call it several times in a
            // frame, once for each GUI event.
            foreach (MonoBehaviour mb in Live().Where(m => m.started).ToList()) Invoke(mb, "OnGUI");
            DestroyMarked();
        }

        /// <summary>Destroys every object, as unloading the scene does.</summary>
        public static void UnloadScene()
        {
            foreach (GameObject go in objects.ToList()) go.isDestroyed = true;
            foreach (GameObject go in objects) foreach (Component c in go.components) c.isDestroyed = true;
            objects.Clear();
            coroutines.Clear();
            toDestroy.Clear();
        }

        /// <summary>Sends a message to every live script, as Unity sends OnApplicationFocus.</summary>
        public static void Broadcast(string methodName, object value)
        {
            foreach (MonoBehaviour mb in Live().ToList())
            {
                MethodInfo m = FindMethod(mb.GetType(), methodName);
                if (m != null) Call(() => m.Invoke(mb, new[] { value }));
            }
        }

        static IEnumerable<MonoBehaviour> Live() { return Live<MonoBehaviour>().Where(m => m.enabled); }

        static IEnumerable<T> Live<T>() where T : Component
        {
            foreach (GameObject go in objects.ToList())
            {
                if (go.isDestroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToList())
                    if (c is T t && !c.isDestroyed) yield return t;
            }
        }

        internal static void AwakeTree(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                if (c is MonoBehaviour mb && !mb.awakened && !mb.isDestroyed)
                {
                    mb.awakened = true;
                    Invoke(mb, "Awake");
                }
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) AwakeTree(child.gameObject);
        }

        internal static void MarkForDestroy(Object obj)
        {
            if (obj != null) toDestroy.Add(obj);
        }

        /// <summary>
        /// Neither here nor in UnloadScene is OnDisable or OnDestroy sent to the scripts being
        /// destroyed, unlike Unity, which calls them before the object goes.
        /// </summary>
        static void DestroyMarked()
        {
            foreach (Object obj in toDestroy.ToList())
            {
                if (obj is GameObject go) DestroyTree(go);
                else if (obj is Component c) { c.isDestroyed = true; c.gameObject.components.Remove(c); }
            }
            toDestroy.Clear();
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform) DestroyTree(child.gameObject);
            go.transform.SetParent(null, false);
            go.isDestroyed = true;
            foreach (Component c in go.components) c.isDestroyed = true;
            objects.Remove(go);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (found != null) break;
            }
            methods[(type, name)] = found;
            return found;
        }

        static void Invoke(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m != null && m.GetParameters().Length == 0) Call(() => m.Invoke(mb, null));
        }

        /// <summary>An exception in a callback is logged and the frame goes on, as in Unity.</summary>
        internal static void Call(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogException(e);
            }
        }

        internal static bool Step(Coroutine c)
        {
            bool more = false;
            Call(() => more = c.routine.MoveNext());
            c.waitingOn = more ? c.routine.Current : null;
            return more;
        }
    }

    public static class Time
    {
        static double now;
        public static float time { get { return (float)now; } }
        public static float deltaTime { get; private set; }

        internal static void Advance(float dt)
        {
            now += dt;
            deltaTime = dt;
        }
    }
}
