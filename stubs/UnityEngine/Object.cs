// Stand-in for the Unity engine's object model: Object (destroyed objects compare == null),
// GameObject, Component, Behaviour, MonoBehaviour (lifecycle driven by Engine), Transform and
// RectTransform (every GameObject's transform is a RectTransform).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed, dying;
        string objName = "";

        public virtual string name { get => objName; set => objName = value; }
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        // Destroys now: OnDisable/OnDestroy run, then the object (with its children) is gone.
        public static void Destroy(Object obj, float t = 0)
        {
            if (Dead(obj)) return;
            // With no delay, the object and its behaviours are gone before Destroy returns, so it
            // compares == null at once. Unity's Destroy without a delay only takes effect after
            // the current Update loop, so code later in the same frame still sees the object alive
            // in Unity.
            if (t > 0) Engine.delayed.Add(new KeyValuePair<Object, double>(obj, Engine.time + t));
            else if (obj is GameObject go) go.Kill();
            else if (obj is Component c) c.Kill();
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        public static T Instantiate<T>(T original, Transform parent = null, bool instantiateInWorldSpace = false) where T : Object =>
            (T)Clone(original, parent, instantiateInWorldSpace);

        // Deep copy of original's whole hierarchy; references into it are pointed at the copies.
        static Object Clone(Object original, Transform parent, bool worldStays)
        {
            var rootGo = original as GameObject ?? (original as Component)?.gameObject;
            if (rootGo == null) return (Object)original.MemberwiseClone();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var gos = new List<GameObject>();
            rootGo.Collect(gos, true);
            foreach (var g in gos)
            {
                map[g] = g.MemberwiseClone();
                // MemberwiseClone copies every field, private and non-serialized ones too, and
                // Engine.FixRefs then points references at the copies. Unity's Instantiate copies
                // only serialized fields, so in Unity the clone's other fields start from their
                // initial values.
                foreach (var c in g.comps) map[c] = c.MemberwiseClone();
            }
            foreach (var o in new List<object>(map.Values)) Engine.FixRefs(o, map);
            foreach (var g in gos)
            {
                var cg = (GameObject)map[g];
                cg.prefab = cg.dontDestroy = false;
                Engine.objects.Add(cg);
                foreach (var c in cg.comps)
                    if (c is MonoBehaviour b) b.awoken = b.started = b.live = false;
            }
            var root = (GameObject)map[rootGo];
            root.name = rootGo.name + "(Clone)";
            root.transform.parentT = null;
            root.transform.Link(parent, worldStays);
            Engine.RefreshTree(root);
            return (Object)map[original];
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal bool act = true, prefab, dontDestroy;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            comps.Add(new RectTransform { gameObject = this });
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)comps[0];
        public bool activeSelf => act;
        public bool activeInHierarchy =>
            !dying && act && (transform.parentT != null ? transform.parentT.gameObject.activeInHierarchy : !prefab);

        public void SetActive(bool value)
        {
            if (act == value) return;
            act = value;
            Engine.RefreshTree(this);
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps)
                if (c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            foreach (var c in comps)
                if (c is T t) r.Add(t);
            return r.ToArray();
        }

        // go and its descendants, parents first (inactive ones only if asked).
        internal void Collect(List<GameObject> into, bool inactiveToo)
        {
            if (!inactiveToo && !activeInHierarchy) return;
            into.Add(this);
            foreach (var c in transform.children) c.gameObject.Collect(into, inactiveToo);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        // Outside a scene builder, an active object's new behaviour gets Awake and OnEnable now.
        // A Transform/RectTransform asked for is the one the object has.
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            comps.Add(c);
            Engine.Refresh(this);
            return c;
        }

        // Finds an active object by name, or by a path "a/b" (a leading '/' means from a root).
        public static GameObject Find(string name)
        {
            var parts = name.TrimStart('/').Split('/');
            foreach (var go in Engine.objects)
            {
                if (!go.activeInHierarchy) continue;
                var t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.name == parts[i]) { t = t.parentT; i--; }
                if (i < 0 && (t == null || !name.StartsWith("/"))) return go;
            }
            return null;
        }

        internal void Kill()
        {
            if (dying) return;
            var gos = new List<GameObject>();
            Collect(gos, true);
            foreach (var g in gos) g.dying = true;
            foreach (var g in gos) Engine.Refresh(g);
            foreach (var g in gos)
                foreach (var c in g.comps.ToArray())
                    if (c is MonoBehaviour b && b.awoken) Engine.Send(b, "OnDestroy");
            transform.Link(null, false);
            foreach (var g in gos)
            {
                g.destroyed = true;
                foreach (var c in g.comps) c.destroyed = true;
                Engine.objects.Remove(g);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        internal void Kill()
        {
            // Destroying a Transform silently does nothing here. Unity refuses it with a logged
            // error and expects the GameObject to be destroyed instead.
            if (this is Transform || dying) return;
            dying = true;
            if (this is MonoBehaviour b)
            {
                Engine.Refresh(gameObject);
                if (b.awoken) Engine.Send(b, "OnDestroy");
                foreach (var c in Engine.coroutines)
                    if (ReferenceEquals(c.owner, b)) c.done = true;
            }
            gameObject.comps.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (gameObject != null) Engine.Refresh(gameObject);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        // Runs routine to its first yield now; the Engine resumes it each frame.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentT; set => SetParent(value); }
        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.position + parentT.rotation * Vector3.Scale(parentT.lossyScale, localPosition);
            set => localPosition = parentT == null ? value : Div(Quaternion.Inverse(parentT.rotation) * (value - parentT.position), parentT.lossyScale);
        }
        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        static Vector3 Div(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? a.x : a.x / b.x, b.y == 0 ? a.y : a.y / b.y, b.z == 0 ? a.z : a.z / b.z);

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Link(p, worldPositionStays);
            Engine.RefreshTree(gameObject);
        }

        internal void Link(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            localScale = p == null ? scale : Div(scale, p.lossyScale);
        }

        // A direct child by name (inactive ones too), or a path "a/b".
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
    }
}
