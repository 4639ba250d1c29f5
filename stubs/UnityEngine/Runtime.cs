// Stand-in for the Unity player loop. Not a Unity API: the start program and the tests drive the
// engine through it (build a scene, run frames, reset between tests).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Runtime
    {
        public const float FrameTime = 0.02f;

        /// <summary>Builds a scene by name; answers false for a scene it does not know.</summary>
        public static Func<string, bool> SceneBuilder;
        public static readonly List<string> Log = new List<string>();
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool QuitRequested;

        internal static string pendingLevel;
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static int deferDepth;
        private static int templateDepth;
        private static int frame;

        private class Invocation { public MonoBehaviour owner; public string method; public float due; }
        private class Routine { public MonoBehaviour owner; public IEnumerator body; public int frame; }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null)
                    DestroyNow(go);
            objects.Clear(); pendingAwake.Clear(); destroyQueue.Clear(); invokes.Clear(); routines.Clear();
            deferDepth = 0; templateDepth = 0; frame = 0;
            pendingLevel = null; QuitRequested = false;
            Log.Clear(); Errors.Clear();
            PlayerPrefs.DeleteAll();
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            Application.loadedLevelName = string.Empty;
            RRPlugin.RRPlugins.Reset();
            Prime31.EtceteraAndroid.Reset();
        }

        /// <summary>Builds a scene through SceneBuilder; Awake and OnEnable run once it is whole.</summary>
        public static void LoadScene(string name)
        {
            Application.loadedLevelName = name;
            deferDepth++;
            bool known = false;
            try { known = SceneBuilder != null && SceneBuilder(name); }
            finally { FlushDeferred(); }
            Debug.Log("Loaded level " + name + (known ? string.Empty : " (unknown scene, left empty)"));
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f && !QuitRequested; t += FrameTime)
                Step();
        }

        /// <summary>
        /// Each Step is one frame of fixed length FrameTime with exactly one FixedUpdate and one
        /// physics step, whereas Unity runs FixedUpdate zero or more times per frame to keep up
        /// with elapsed time.
        /// </summary>
        public static void Step()
        {
            frame++;
            Time.Advance(FrameTime);
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (Component c in LiveComponents(typeof(MonoBehaviour)))
                live.Add((MonoBehaviour)c);
            foreach (MonoBehaviour mb in live)
                if (mb.live && !mb.started) { mb.started = true; Call(mb, "Start"); }
            if (Time.timeScale > 0)
            {
                foreach (MonoBehaviour mb in live)
                    if (mb.live && mb.started) Call(mb, "FixedUpdate");
                Physics.Step(Time.deltaTime);
            }
            foreach (MonoBehaviour mb in live)
                if (mb.live && mb.started) Call(mb, "Update");
            RunInvokes();
            RunRoutines();
            foreach (MonoBehaviour mb in live)
                if (mb.live && mb.started) Call(mb, "LateUpdate");
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
            Input.EndFrame();
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                foreach (GameObject go in objects.ToArray())
                    if (go.transform.parent == null && !go.keepOnLoad)
                        DestroyNow(go);
                LoadScene(level);
            }
        }

        internal static void Register(GameObject go)
        {
            if (templateDepth > 0)
                go.template = true;
            else
                objects.Add(go);
        }

        internal static IEnumerable<GameObject> Objects()
        {
            return objects.ToArray();
        }

        internal static IEnumerable<Component> LiveComponents(Type type)
        {
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (!c.destroyed && type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled))
                            yield return c;
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.template)
                return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (deferDepth > 0)
            {
                if (mb != null) { mb.pending = true; pendingAwake.Add(mb); }
                return;
            }
            if (mb != null)
                Refresh(mb);
            if (c.gameObject.activeInHierarchy)
                c.OnActivated();
        }

        private static void FlushDeferred()
        {
            if (--deferDepth > 0)
                return;
            List<MonoBehaviour> list = new List<MonoBehaviour>(pendingAwake);
            pendingAwake.Clear();
            foreach (MonoBehaviour mb in list)
                mb.pending = false;
            foreach (MonoBehaviour mb in list)
                Refresh(mb);
        }

        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.pending || mb.gameObject.template)
                return;
            bool active = mb.gameObject.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            bool live = active && mb.enabled && !mb.destroyed;
            if (live && !mb.live)
            {
                mb.live = true;
                Call(mb, "OnEnable");
            }
            else if (!live && mb.live)
            {
                mb.live = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                    Refresh(mb);
                if (go.activeInHierarchy)
                    c.OnActivated();
            }
            foreach (Transform child in go.transform)
                RefreshTree(child.gameObject);
        }

        internal static GameObject Clone(GameObject original)
        {
            deferDepth++;
            try
            {
                GameObject copy = CloneTree(original, null);
                // The clone's root is always activated, whereas Unity's Instantiate keeps an
                // inactive original's state; inactive children stay inactive here too.
                copy.SetActive(true);
                return copy;
            }
            finally
            {
                FlushDeferred();
            }
        }

        private static GameObject CloneTree(GameObject source, Transform parent)
        {
            // The copy keeps the source name, whereas Unity appends (Clone) to the name of the
            // cloned root.
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (parent != null)
                copy.transform.parent = parent;
            if (!source.activeSelf)
                copy.SetActive(false);
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                Component added = copy.AddComponent(c.GetType());
                // Only public instance fields are copied, and references into the original tree
                // still point there, unlike Unity, which also copies serialized private fields and
                // remaps such references to the new copies.
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                    f.SetValue(added, f.GetValue(c));
                if (c is Behaviour b)
                    ((Behaviour)added).enabled = b.enabled;
            }
            foreach (Transform child in source.transform)
                CloneTree(child.gameObject, copy.transform);
            return copy;
        }

        /// <summary>Builds a GameObject tree that is not part of the scene (a prefab asset).</summary>
        internal static GameObject BuildTemplate(Func<GameObject> build)
        {
            templateDepth++;
            try { return build(); }
            finally { templateDepth--; }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj && !destroyQueue.Contains(obj))
                destroyQueue.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (!obj)
                return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform)
                    DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray())
                    DestroyComponent(c);
                go.destroyed = true;
                go.transform.Detach();
                objects.Remove(go);
            }
            else if (obj is Transform t)
            {
                // Destroying a Transform removes its whole GameObject here, whereas Unity refuses
                // to destroy a Transform component.
                DestroyNow(t.gameObject);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb.live)
            {
                mb.live = false;
                Call(mb, "OnDisable");
            }
            if (c is MonoBehaviour mb2 && mb2.awoken)
                Call(mb2, "OnDestroy");
            c.destroyed = true;
        }

        /// <summary>Calls a message method by name, private ones included, as Unity does.</summary>
        internal static bool Call(Component target, string name, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name, args.Length);
            if (m == null)
                return false;
            try
            {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException);
                Console.WriteLine("Exception in " + target.GetType().Name + "." + name + ": " + e.InnerException);
            }
            return true;
        }

        private static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + ":" + name + ":" + argCount;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
                return found;
            MethodInfo fallback = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name)
                        continue;
                    int count = m.GetParameters().Length;
                    if (count == argCount) { found = m; break; }
                    if (count == 0 && fallback == null) fallback = m;
                }
            found = found ?? fallback;
            methods[key] = found;
            return found;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && i.method == method);
        }

        private static void RunInvokes()
        {
            List<Invocation> due = invokes.FindAll(i => i.due <= Time.time + 1e-5f);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (Invocation i in due)
            {
                if (!invokes.Remove(i))
                    continue;
                if (i.owner)
                    Call(i.owner, i.method);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body, frame = frame };
            if (Advance(r))
                routines.Add(r);
            return new Coroutine();
        }

        private static void RunRoutines()
        {
            foreach (Routine r in routines.ToArray())
            {
                if (!r.owner || !r.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(r);
                    continue;
                }
                if (r.frame == frame)
                    continue;
                // Whatever a coroutine yields is ignored, so a yielded WaitForSeconds or nested
                // coroutine resumes one frame later, unlike Unity.
                if (!Advance(r))
                    routines.Remove(r);
            }
        }

        private static bool Advance(Routine r)
        {
            bool more;
            try
            {
                more = r.body.MoveNext();
            }
            catch (Exception e)
            {
                Errors.Add(e);
                Console.WriteLine("Exception in coroutine of " + r.owner.GetType().Name + ": " + e);
                return false;
            }
            return more;
        }
    }
}
