// Stand-in for the game engine's objects, components and frame loop: only what src/ calls, plus
// the Engine class that the start uses to register scenes, run frames and keep prefabs out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Only a null reference is false here; Unity's bool conversion is also false for an object
        /// that has been destroyed.
        /// </summary>
        public static implicit operator bool(Object o) => o is not null;

        /// <summary>
        /// Only GameObjects can be copied here and any other object fails the cast; Unity also
        /// accepts a component, copying its GameObject and returning the copy's matching component.
        /// </summary>
        public static Object Instantiate(Object original) => Engine.Clone((GameObject)original, null, "(Clone)");

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var copy = Engine.Clone((GameObject)original, null, "(Clone)");
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Removal is immediate and only for GameObjects, anything else being ignored; Unity waits
        /// until the end of the frame and destroys a passed component or asset as well.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is not GameObject) return; // a texture holds no native memory here
            var t = ((GameObject)o).transform;
            Engine.Remove(t);
            t.parent = null;
        }

        public static void DontDestroyOnLoad(Object o)
        {
            var t = (o as Component)?.transform ?? ((GameObject)o).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.kept = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool activeSelf = true, kept;
        public string tag = "Untagged";
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public Renderer renderer => GetComponent<Renderer>();
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive children are searched here too, while Unity's call without arguments skips
        /// components on inactive objects.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        public Component AddComponent(Type type)
        {
            // A new MonoBehaviour is not awoken here until the next Engine.Frame, whereas Unity
            // calls Awake inside AddComponent when the object is active.
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public AudioSource audio => GetComponent<AudioSource>();
        public Animation animation => GetComponent<Animation>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Camera camera => GetComponent<Camera>();
        public Collider collider => GetComponent<Collider>();

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public static void print(object message) => Console.WriteLine("[log] " + message);

        public void StartCoroutine(string methodName)
        {
            var routine = new Engine.Routine { owner = this, steps = (IEnumerator)Engine.Send(this, methodName) };
            Engine.routines.Add(routine);
            Engine.Step(routine);
        }

        public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.owner == this);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new();
        internal Vector3 localPosition;
        Transform parentTransform;

        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public Vector3 up => rotation * new Vector3(0, 1, 0);

        public Vector3 position
        {
            // Only the parent's position is added here; Unity also applies the parent's rotation
            // and scale to the local position.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                var world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public Transform GetChild(int index) => children[index];

        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position, new Vector3(0, 1, 0));
    }

    /// <summary>The engine's part that the start drives: scenes, frames, prefabs and messages.</summary>
    public static class Engine
    {
        const float FrameSeconds = 0.02f;
        public static readonly List<GameObject> objects = new();
        internal static readonly List<Routine> routines = new();
        static readonly Dictionary<string, Action> scenes = new();
        internal static string pendingLevel;
        static double clock, fixedTime;

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public double until;
        }

        /// <summary>A fresh start: no objects, no saved values, normal time.</summary>
        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            PlayerPrefs.values.Clear();
            Time.timeScale = 1;
            Input.acceleration = Vector3.zero;
        }

        public static void Register(string level, Action build) => scenes[level] = build;

        /// <summary>Takes an object out of the scene: it stays a prefab until Instantiate copies it.</summary>
        public static GameObject Prefab(GameObject go)
        {
            Remove(go.transform);
            return go;
        }

        public static object Send(object target, string message, params object[] args) =>
            target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);

        static List<MonoBehaviour> Live() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static void Each(string message)
        {
            foreach (var b in Live())
                if (b.started && b.enabled && b.gameObject.activeInHierarchy && objects.Contains(b.gameObject)) Send(b, message);
        }

        public static void Frame()
        {
            if (pendingLevel != null) LoadNow();
            foreach (var b in Live().Where(b => !b.awoken)) { b.awoken = true; Send(b, "Awake"); }
            foreach (var b in Live().Where(b => b.enabled && !b.started)) { b.started = true; Send(b, "Start"); }
            Time.deltaTime = FrameSeconds * Time.timeScale;
            for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime - 1e-6; fixedTime -= Time.fixedDeltaTime)
            {
                Each("FixedUpdate");
                foreach (var body in objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody>()).Where(r => r != null))
                    body.Integrate(Time.fixedDeltaTime);
            }
            Each("Update");
            clock += Time.deltaTime;
            foreach (var r in routines.ToList())
                if (routines.Contains(r) && r.owner.gameObject.activeInHierarchy && clock >= r.until - 1e-6) Step(r);
            Each("LateUpdate");
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameSeconds); i++) Frame();
        }

        internal static void Step(Routine r)
        {
            if (!r.steps.MoveNext()) { routines.Remove(r); return; }
            r.until = r.steps.Current is WaitForSeconds wait ? clock + wait.seconds : clock + FrameSeconds / 2;
        }

        static void LoadNow()
        {
            var level = pendingLevel;
            pendingLevel = null;
            foreach (var o in objects.Where(o => o.transform.parent == null && !o.kept).ToList()) Remove(o.transform);
            routines.RemoveAll(r => !objects.Contains(r.owner.gameObject));
            Console.WriteLine($"[scene] {level}");
            scenes[level]();
        }

        internal static void Remove(Transform t)
        {
            foreach (var c in t.children.ToList()) Remove(c);
            objects.Remove(t.gameObject);
        }

        internal static GameObject Clone(GameObject original, Transform parent, string suffix)
        {
            var copy = new GameObject(original.name + suffix) { tag = original.tag, activeSelf = original.activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.rotation = original.transform.rotation;
            foreach (var c in original.components.Where(c => c is not Transform))
            {
                var part = c.Copy();
                part.gameObject = copy;
                if (part is MonoBehaviour b) b.awoken = b.started = false;
                copy.components.Add(part);
            }
            foreach (var child in original.transform.children) Clone(child.gameObject, copy.transform, "");
            return copy;
        }
    }
}
