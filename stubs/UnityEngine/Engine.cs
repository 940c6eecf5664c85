// Stand-in for the Unity engine: objects, the frame loop, input, time, scenes and quitting.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        /// <summary>
        /// Copies the components other than the transform member by member and copies no children,
        /// unlike Unity's Instantiate, which clones the whole hierarchy.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            copy.transform.position = original.transform.position;
            copy.transform.parent = parent;
            foreach (var component in original.components.Skip(1))
                copy.Attach(component.Copy());
            return copy;
        }

        // Takes the object out of the scene at the frame's end.
        public static void Destroy(Object obj)
        {
            // Only GameObjects can be destroyed here: a component passed in fails the cast, unlike
            // Unity, which removes just that component.
            Engine.destroyed.Add((GameObject)obj);
        }

        public static T FindObjectOfType<T>() where T : Object => Engine.Active<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public int layer;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// Sets only the flag: no OnEnable or OnDisable is sent, and because Active checks each
        /// object's own flag, an inactive parent does not hide its children as it does in Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;
        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        private readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;

        public Vector3 forward => rotation * Vector3.forward;
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];

        public Transform parent
        {
            get => _parent;
            set
            {
                _parent?._children.Remove(this);
                _parent = value;
                _parent?._children.Add(this);
            }
        }

        public void LookAt(Transform target)
        {
            var d = target.position - position;
            var degrees = 180 / MathF.PI;
            rotation = Quaternion.Euler(-MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)) * degrees, MathF.Atan2(d.x, d.z) * degrees, 0);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Every frame is a fixed 0.02 s with one FixedUpdate, unlike Unity, where deltaTime
        /// varies.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    public enum KeyCode { A, D, E, Space }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> _last = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !_last.Contains(key);

        internal static void Next(Vector3 mouse, KeyCode[] keys)
        {
            _last = held;
            held = new HashSet<KeyCode>(keys);
            mousePosition = mouse;
        }
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>
        /// Only raises quitting and the process goes on, unlike a built Unity player, which closes.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    // The host's side: a fresh scene, and the frame loop that sends the scripts their messages.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        private static readonly HashSet<MonoBehaviour> _started = new HashSet<MonoBehaviour>();

        public static void NewScene(string name)
        {
            Load(name);
            Time.time = 0;
            Input.held = new HashSet<KeyCode>();
        }

        public static void Frame(Vector3 mousePosition, params KeyCode[] keys)
        {
            Input.Next(mousePosition, keys);
            var behaviours = Active<MonoBehaviour>().ToList();
            foreach (var behaviour in behaviours.Where(_started.Add).ToList())
                Send(behaviour, "Start");
            foreach (var behaviour in behaviours)
                Send(behaviour, "FixedUpdate");
            Physics.Step();
            foreach (var behaviour in behaviours)
                Send(behaviour, "Update");

            foreach (var gameObject in destroyed)
            {
                gameObject.transform.parent = null;
                objects.Remove(gameObject);
            }
            destroyed.Clear();
            if (SceneManager.loading != null)
                Load(SceneManager.loading);
            Time.time += Time.deltaTime;
        }

        internal static IEnumerable<T> Active<T>() => objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>();

        internal static void Send(GameObject target, string message, params object[] arguments)
        {
            foreach (var behaviour in target.components.OfType<MonoBehaviour>())
                Send(behaviour, message, arguments);
        }

        private static void Send(MonoBehaviour behaviour, string message, params object[] arguments)
        {
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, arguments);
        }

        private static void Load(string name)
        {
            objects.Clear();
            _started.Clear();
            SceneManager.loading = null;
            SceneManager.active = name;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;

        public GameObject[] GetRootGameObjects() => Engine.objects.Where(o => o.transform.parent == null).ToArray();
    }

    public static class SceneManager
    {
        internal static string loading;
        internal static string active;

        // At the frame's end; scene files are not written, so the new scene is empty.
        public static void LoadScene(string sceneName) => loading = sceneName;
        public static Scene GetActiveScene() => new Scene { name = active };
    }
}
