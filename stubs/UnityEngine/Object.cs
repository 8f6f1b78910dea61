// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component and
// the built-in components src/ uses). It is not Unity: it keeps a plain scene in memory and
// sends Unity's messages at Unity's moments, driven by EngineHost. Transforms compose position
// and scale; rotation is carried as a value and not composed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastInstanceId;
        readonly int instanceId = ++lastInstanceId;
        string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public int GetInstanceID() { return instanceId; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return instanceId; }

        public static void Destroy(Object obj) { EngineHost.Destroy(obj); }

        public static T Instantiate<T>(T original) where T : Object { return EngineHost.Clone(original, null); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return EngineHost.Clone(original, t => { t.position = position; t.rotation = rotation; });
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            Transform root = go.transform;
            while (root.parent != null) root = root.parent;
            root.gameObject.keepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in EngineHost.objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                // Only components are checked, so asking for typeof(GameObject) gives null in this
                // stub, while Unity returns an active GameObject.
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c)) return c;
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        internal bool isAsset;
        internal bool keepOnLoad;
        /// <summary>Whether the components last got OnEnable for this object being active.</summary>
        internal bool messagesActive;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            var t = new Transform();
            t.owner = this;
            components.Add(t);
            messagesActive = inScene;
            EngineHost.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !active) return false;
                Transform parent = transform.parent;
                return parent == null ? !isAsset : parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            EngineHost.RefreshActive(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type) { return EngineHost.AddComponent(this, type); }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found) return found;
            }
            return default(T);
        }

        internal Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            Collect(transform, includeInactive, result);
            return result.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            result.AddRange(t.gameObject.components.OfType<T>());
            for (int i = 0; i < t.childCount; ++i) Collect(t.GetChild(i), includeInactive, result);
        }

        /// <summary>Calls the method on every script of this object that has it; an error when none has.</summary>
        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed && EngineHost.Send(mb, methodName, value)) received = true;
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            // A name containing '/' is compared whole in this stub, whereas Unity reads it as a
            // path through the hierarchy.
            return EngineHost.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner.transform; } }

        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }

        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }

        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; } = Quaternion.identity;

        /// <summary>Setting the parent keeps the local values.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                // Unity's parent setter keeps the world position and recomputes the local values
                // instead; here localPosition stays as it was, so the world position moves with
                // the new parent.
                parentTransform = value;
                if (value != null) value.children.Add(this);
                EngineHost.RefreshActive(gameObject);
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        internal List<Transform> Children { get { return children; } }

        Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScale;
                return parentTransform == null ? s : Scale(parentTransform.lossyScale, s);
            }
        }

        static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        public Vector3 position
        {
            get
            {
                if (parentTransform == null) return localPosition;
                return parentTransform.position + Scale(parentTransform.lossyScale, localPosition);
            }
            set
            {
                if (parentTransform == null) { localPosition = value; return; }
                Vector3 s = parentTransform.lossyScale;
                Vector3 d = value - parentTransform.position;
                localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            }
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb) EngineHost.EnabledChanged(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool enableSent;

        /// <summary>Runs at once to the first yield, then on after Update of later frames.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Camera : Behaviour
    {
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public float orthographicSize { get; set; } = 5f;

        /// <summary>The first enabled camera of the scene.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.objects)
                {
                    Camera cam = go.activeInHierarchy ? go.GetComponent<Camera>() : null;
                    // No MainCamera tag is checked here; Unity's Camera.main returns only an
                    // enabled camera tagged MainCamera.
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        /// <summary>An orthographic projection of the camera's view onto the whole screen.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // The camera's rotation, rect and projection mode are ignored here, while Unity
            // applies them.
            float pixelsPerUnit = Screen.height / 2f / orthographicSize;
            Vector3 c = transform.position;
            return new Vector3(Screen.width / 2f + (position.x - c.x) * pixelsPerUnit,
                               Screen.height / 2f + (position.y - c.y) * pixelsPerUnit,
                               position.z - c.z);
        }
    }
}
