// Stand-in only: the host's part of the Unity engine. A Unity game never calls this class; the
// example and the tests use it to do what the engine does for a game: run frames, load a scene,
// quit, and start every test from a clean engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Queue<string[]> nativeMessages = new Queue<string[]>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        static bool inFrame;
        static int cloning;
        static int frameCount;
        static double time;

        /// <summary>Every Debug line, as "[Log] text", "[Warning] text" or "[Error] text".</summary>
        public static readonly List<string> Logs = new List<string>();

        /// <summary>The lines Gizmos.DrawLine drew, with their colour.</summary>
        public static readonly List<(Vector3 from, Vector3 to, Color color)> GizmoLines = new List<(Vector3, Vector3, Color)>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int afterFrame;
            public double until;
        }

        /// <summary>One frame: native messages, Start, Update, coroutines, LateUpdate, then destroys.</summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            // A frame here has no FixedUpdate, physics, rendering or OnGUI step, unlike a Unity
            // frame, and deltaTime is the caller's value rather than a measured one.
            inFrame = true;
            frameCount++;
            time += deltaTime;
            Time.deltaTime = deltaTime;
            for (int n = nativeMessages.Count; n > 0; --n)
            {
                string[] m = nativeMessages.Dequeue();
                GameObject target = GameObject.Find(m[0]);
                if (target == null) Debug.LogError("UnitySendMessage: object " + m[0] + " not found");
                else target.SendMessage(m[1], m[2]);
            }
            MonoBehaviour[] scripts = LiveScripts();
            foreach (MonoBehaviour mb in scripts)
            {
                if (Runs(mb) && !mb.started) { mb.started = true; Send(mb, "Start", null); }
            }
            foreach (MonoBehaviour mb in scripts)
            {
                if (Runs(mb) && mb.started) Send(mb, "Update", null);
            }
            foreach (Routine r in routines.ToArray())
            {
                if (!routines.Contains(r)) continue;
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (frameCount > r.afterFrame && time >= r.until) Step(r);
            }
            foreach (MonoBehaviour mb in scripts)
            {
                if (Runs(mb) && mb.started) Send(mb, "LateUpdate", null);
            }
            inFrame = false;
            foreach (Object o in pendingDestroy.ToArray()) DestroyNow(o);
            pendingDestroy.Clear();
        }

        public static void Frames(int count, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < count; ++i) Frame(deltaTime);
        }

        /// <summary>Loads a new, empty scene: every root not kept by DontDestroyOnLoad is destroyed.</summary>
        public static void LoadScene()
        {
            foreach (GameObject go in objects.ToArray())
            {
                // The old objects go at once and the new scene is always empty, whereas Unity's
                // LoadScene completes on the next frame and brings in the scene's own objects.
                if (go.transform.parent == null && !go.isAsset && !go.keepOnLoad) DestroyNow(go);
            }
        }

        /// <summary>OnApplicationQuit to all, then the objects go (still playing, as in a player), then Application.isPlaying is false.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in LiveScripts())
            {
                if (mb.awoken && mb.gameObject.activeInHierarchy) Send(mb, "OnApplicationQuit", null);
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null) DestroyNow(go);
            }
            Application.isPlaying = false;
        }

        /// <summary>Forgets every object, message and setting, and resets the plugin stand-ins.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            pendingDestroy.Clear();
            routines.Clear();
            nativeMessages.Clear();
            Logs.Clear();
            GizmoLines.Clear();
            inFrame = false;
            frameCount = 0;
            time = 0;
            Time.deltaTime = 0;
            Application.isPlaying = true;
            Application.platform = RuntimePlatform.Android;
            SetScreen(640, 1136);
            Gizmos.color = Color.white;
            foreach (Type t in typeof(EngineHost).Assembly.GetTypes())
            {
                t.GetMethod("ResetStandIn", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)?.Invoke(null, null);
            }
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetPlatform(RuntimePlatform platform) { Application.platform = platform; }

        /// <summary>A prefab: an asset outside the scene whose copies are the live objects.</summary>
        public static GameObject NewPrefab(string name)
        {
            var go = new GameObject(name, false);
            go.isAsset = true;
            return go;
        }

        internal static void QueueUnitySendMessage(string gameObjectName, string methodName, string message)
        {
            nativeMessages.Enqueue(new[] { gameObjectName, methodName, message });
        }

        internal static void Log(string level, object message)
        {
            string line = "[" + level + "] " + message;
            Logs.Add(line);
            Console.Error.WriteLine(line);
        }

        static MonoBehaviour[] LiveScripts()
        {
            return objects.SelectMany(go => go.components).OfType<MonoBehaviour>().ToArray();
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.messagesActive;
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.Children.ToArray())
            {
                foreach (GameObject g in Subtree(child.gameObject)) yield return g;
            }
        }

        /// <summary>Sends Awake / OnEnable / OnDisable where an object's activity in the scene changed.</summary>
        internal static void RefreshActive(GameObject root)
        {
            if (cloning > 0) return;
            foreach (GameObject go in Subtree(root).ToArray())
            {
                bool now = go.activeInHierarchy;
                if (now == go.messagesActive) continue;
                go.messagesActive = now;
                if (!now) routines.RemoveAll(r => r.owner.gameObject == go);
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (now && go.messagesActive) Wake(mb);
                    else if (!now && mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable", null); }
                }
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake", null); }
            if (mb.enabled && !mb.enableSent && !mb.destroyed && mb.gameObject.messagesActive)
            {
                mb.enableSent = true;
                Send(mb, "OnEnable", null);
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.awoken || !mb.gameObject.messagesActive) return;
            if (mb.enabled && !mb.enableSent) { mb.enableSent = true; Send(mb, "OnEnable", null); }
            else if (!mb.enabled && mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable", null); }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in req.types)
                {
                    if (needed != null && go.GetComponent(needed) == null) AddComponent(go, needed);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = go;
            go.components.Add(c);
            Serializer.FillDefaults(c);
            if (c is MonoBehaviour mb && go.messagesActive) Wake(mb);
            return c;
        }

        /// <summary>Calls a message method (public or not) with the value, or with nothing when it takes none.</summary>
        internal static bool Send(MonoBehaviour mb, string methodName, object value)
        {
            MethodInfo[] methods;
            if (!methodCache.TryGetValue((mb.GetType(), methodName), out methods))
            {
                var found = new List<MethodInfo>();
                for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                                    .Where(m => m.Name == methodName && m.GetParameters().Length <= 1));
                }
                methods = found.ToArray();
                methodCache[(mb.GetType(), methodName)] = methods;
            }
            MethodInfo call = methods.FirstOrDefault(m => m.GetParameters().Length == 1 &&
                (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
            if (call == null) return false;
            try
            {
                object result = call.Invoke(mb, call.GetParameters().Length == 0 ? null : new[] { value });
                if (result is IEnumerator routine && methodName == "Start") StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        static void Step(Routine r)
        {
            bool more;
            try
            {
                more = r.body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more) { routines.Remove(r); return; }
            r.afterFrame = frameCount;
            // Only WaitForSeconds holds a routine back by time. Any other yield, whether null,
            // WaitForEndOfFrame, WaitForFixedUpdate or a nested coroutine, resumes on the next
            // frame after Update. Unity instead resumes WaitForEndOfFrame at the end of the same
            // frame and waits for a yielded coroutine to finish.
            r.until = r.body.Current is WaitForSeconds w ? time + w.seconds - 1e-6 : double.MinValue;
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null) return;
            // Outside Frame the object goes at once, while Unity's Destroy always waits until the
            // current Update loop is over.
            if (inFrame) pendingDestroy.Add(obj);
            else DestroyNow(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                GameObject[] tree = Subtree(go).ToArray();
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray()) Teardown(c);
                }
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                    objects.Remove(g);
                }
                Transform parent = go.transform.parent;
                if (parent != null) parent.Children.Remove(go.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                Teardown(c);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        static void Teardown(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            routines.RemoveAll(r => r.owner == mb);
            if (mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable", null); }
            if (mb.awoken) Send(mb, "OnDestroy", null);
            mb.destroyed = true;
        }

        /// <summary>Copies a GameObject hierarchy (or a component's), references inside it pointing at the copies.</summary>
        internal static T Clone<T>(T original, Action<Transform> place) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            cloning++;
            GameObject copy = CloneTree(source, map);
            cloning--;
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (pair.Key is Component from) Serializer.Copy(from, (Component)pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            place?.Invoke(copy.transform);
            RefreshActive(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false);
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.rotation = source.transform.rotation;
            foreach (Component c in source.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.owner = copy;
                copy.components.Add(cc);
                if (c is Behaviour b) ((Behaviour)cc).enabled = b.enabled;
                if (c is Collider col) ((Collider)cc).enabled = col.enabled;
                map[c] = cc;
            }
            foreach (Transform child in source.transform.Children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parent = copy.transform;
            }
            return copy;
        }
    }
}
