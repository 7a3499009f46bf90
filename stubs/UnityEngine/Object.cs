// Stand-in for the game engine (UnityEngine), written from the calls in src/: objects, components,
// MonoBehaviour messages, coroutines and scene loading. Engine holds the hooks the example uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only a GameObject original is copied here. Unity also takes a component and returns
            // the matching component of the copy.
            GameObject copy = Engine.Copy(original as GameObject, parent);
            Engine.WakeAll();
            return copy as T;
        }
        public static void Destroy(Object obj) { Engine.ToDestroy.Add(obj); }
        public static void DontDestroyOnLoad(Object target) { ((target as Component)?.gameObject ?? (GameObject)target).kept = true; }

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
            Engine.Objects.Add(this);
        }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) { active = value; Engine.WakeAll(); }
        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new() { T c = Attach(new T()); Engine.WakeAll(); return c; }
        internal T Attach<T>(T c) where T : Component { c.gameObject = this; components.Add(c); return c; }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    /// <summary>Positions are world positions; a child does not follow its parent.</summary>
    public class Transform : Component, IEnumerable
    {
        public Vector3 position;
        public Vector3 localScale = Vector3.one;
        internal float angle;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }
        public Vector3 eulerAngles => new Vector3(0, 0, (angle % 360 + 360) % 360);
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.gameObject.name == part)) == null) return null;
            return t;
        }
        /// <summary>
        /// Only the sign of axis.z counts here, so an axis lying in the x-y plane turns nothing.
        /// Unity rotates about any axis.
        /// </summary>
        public void RotateAround(Vector3 point, Vector3 axis, float degrees)
        {
            float turn = degrees * Math.Sign(axis.z);
            Vector2 p = (Vector2)point + Vector2.Rotate((Vector2)position - point, turn);
            position = new Vector3(p.x, p.y, position.z);
            angle += turn;
        }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        public void StartCoroutine(IEnumerator routine) { Engine.Step(new Engine.Routine { owner = this, body = routine }); }
        internal void Send(string message)
        {
            try { GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    /// <summary>Hooks for the example: scenes, assets, one frame of the loop.</summary>
    public static class Engine
    {
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static bool Quit;
        internal static readonly List<Object> ToDestroy = new List<Object>();
        internal static string NextScene;
        static readonly List<Routine> routines = new List<Routine>();
        static bool loading;

        internal class Routine { public MonoBehaviour owner; public IEnumerator body; public float resumeAt; }

        public static void Frame()
        {
            Time.deltaTime = 1f / 60;
            Time.time += Time.deltaTime;
            // Of the messages, only Awake, Start, Update and OnDestroy are ever sent here. Unity
            // also sends OnEnable, OnDisable, LateUpdate and others.
            foreach (MonoBehaviour b in Live().Where(b => !b.started)) { b.started = true; b.Send("Start"); }
            foreach (MonoBehaviour b in Live().Where(b => b.started)) if (Live(b)) b.Send("Update");
            // A routine started during this frame's Start or Update that yields null is stepped
            // again here in the same frame. Unity resumes it in the next frame.
            foreach (Routine r in routines.ToList()) if (Time.time >= r.resumeAt) { routines.Remove(r); Step(r); }
            while (ToDestroy.Count > 0) { Object o = ToDestroy[0]; ToDestroy.RemoveAt(0); DestroyNow(o); }
            if (NextScene != null) Load();
            Input.Clear();
        }

        /// <summary>Removes every object, kept ones too, so that a new game starts clean.</summary>
        public static void Reset()
        {
            foreach (GameObject o in Objects.ToList()) DestroyNow(o);
            routines.Clear(); ToDestroy.Clear(); NextScene = null; Quit = false; Input.Clear();
        }

        /// <summary>Takes a prefab out of the scene: it is kept as an asset and copied by Instantiate.</summary>
        public static GameObject Prefab(GameObject root)
        {
            foreach (Transform t in root.transform) Prefab(t.gameObject);
            Objects.Remove(root);
            return root;
        }

        static void Load()
        {
            string scene = NextScene;
            NextScene = null;
            foreach (GameObject o in Objects.Where(o => o.transform.parent == null && !o.kept).ToList()) DestroyNow(o);
            loading = true;
            try { if (Scenes.TryGetValue(scene, out Action build)) build(); }
            finally { loading = false; }
            WakeAll();
        }

        static List<MonoBehaviour> Live() => Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        static bool Live(MonoBehaviour b) => !b.destroyed && b.gameObject.activeInHierarchy;

        internal static void WakeAll()
        {
            if (loading) return;
            foreach (MonoBehaviour b in Live().Where(b => !b.awoken)) { b.awoken = true; b.Send("Awake"); }
        }

        internal static void Step(Routine r)
        {
            if (!Live(r.owner)) return;
            try { if (!r.body.MoveNext()) return; }
            catch (Exception e) { Debug.LogException(e); return; }
            r.resumeAt = Time.time + ((r.body.Current as WaitForSeconds)?.seconds ?? 0);
            routines.Add(r);
        }

        internal static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, active = original.active };
            copy.transform.position = original.transform.position;
            copy.transform.localScale = original.transform.localScale;
            // The rotation is not copied, and each component is a member-wise copy. A copy of a
            // behaviour that was already woken or started keeps those flags and gets no Awake or
            // Start. Unity copies the rotation and runs both on the copy.
            foreach (Component c in original.components.Where(c => !(c is Transform))) copy.Attach(c.Copy());
            foreach (Transform child in original.transform) Copy(child.gameObject, copy.transform);
            copy.transform.parent = parent;
            return copy;
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            // A component destroyed on its own gets no OnDestroy here, unlike in Unity.
            if (o is Component c) { c.gameObject.components.Remove(c); c.destroyed = true; return; }
            GameObject go = (GameObject)o;
            foreach (Transform child in go.transform) DestroyNow(child.gameObject);
            go.destroyed = true;
            foreach (Component comp in go.components) comp.destroyed = true;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().Where(b => b.awoken)) b.Send("OnDestroy");
            go.transform.parent = null;
            Objects.Remove(go);
        }
    }
}
