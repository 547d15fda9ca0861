// Stand-in for the Unity engine, which can't be had here. It holds only the members that the scripts in
// src/ call, written from those calls, and a small host side (Engine) with which the example builds
// scenes, runs frames and passes on the player's input. It is not Unity and renders nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Host side: the scene's objects, the frame loop and what a player sees or hears.</summary>
    public static class Engine
    {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static readonly Dictionary<string, int> Prefs = new Dictionary<string, int>();
        public static readonly List<string> Said = new List<string>();
        /// <summary>Builds the objects of the scene with this build index; set by the host.</summary>
        public static Action<int> BuildScene;
        public static int Scene;
        public static bool Quit;
        internal static double time;
        internal static readonly List<(MonoBehaviour behaviour, string method, double due)> timers = new List<(MonoBehaviour, string, double)>();

        public static void Say(string line)
        {
            Said.Add(line);
            Console.WriteLine(line);
        }

        public static GameObject Find(string name) => Objects.FirstOrDefault(o => o.name == name);

        internal static List<T> Active<T>() =>
            Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        /// <summary>One frame of 1/60 s: Start, Update, due Invokes, agents, then trigger contacts.</summary>
        public static void Frame()
        {
            // Fixed 1/60 s of real time per frame, scaled by timeScale, whereas Unity measures
            // each frame. A timeScale of 0 makes deltaTime 0, which stops agents and Invoke
            // timers.
            Time.deltaTime = Time.timeScale / 60f;
            time += Time.deltaTime;
            var behaviours = Active<MonoBehaviour>();
            foreach (var b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                if (b != null) b.Send("Start");
            }
            foreach (var b in behaviours)
            {
                if (b != null) b.Send("Update");
            }
            foreach (var t in timers.Where(t => t.due <= time + 1e-6).ToList())
            {
                timers.Remove(t);
                if (t.behaviour != null) t.behaviour.Send(t.method);
            }
            foreach (var agent in Active<AI.NavMeshAgent>()) agent.Move();
            var colliders = Active<Collider>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    if (a == null || b == null) continue;
                    if (!a.Overlaps(b)) Physics.touching.Remove((a, b));
                    else if (Physics.touching.Add((a, b)))
                    {
                        // Every overlapping pair gets OnTriggerEnter here, with no Rigidbody or
                        // isTrigger needed, unlike Unity, which requires a trigger collider and a
                        // Rigidbody on one side.
                        a.gameObject.Send("OnTriggerEnter", b);
                        b.gameObject.Send("OnTriggerEnter", a);
                    }
                }
            }
            Input.mouseReleased = false;
            Input.keyReleased = null;
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Alive(Object o) => (object)o != null && !o.destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !Alive(a) && !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Destroys at once, unlike Unity, which defers Destroy to the end of the frame. Find
        /// returns null straight after the call.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) Destroy(child.gameObject);
                go.components.ForEach(c => c.destroyed = true);
                go.transform.parent = null;
                Engine.Objects.Remove(go);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        bool active = true;
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            // A collider taken out of the scene loses its contacts, so it enters again when it is back.
            Physics.touching.RemoveWhere(p => !p.Item1.gameObject.activeInHierarchy || !p.Item2.gameObject.activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Sends no Awake, unlike Unity, which runs Awake during AddComponent. Here Start waits
            // for the next Frame.
            var component = new T { gameObject = this, name = name };
            components.Add(component);
            return component;
        }

        // As in Unity, a destroyed object can't be used any more.
        public T GetComponent<T>() =>
            destroyed ? throw new InvalidOperationException(name + " has been destroyed") : components.OfType<T>().FirstOrDefault();

        internal void Send(string method, params object[] args)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
            {
                if (b != null) b.Send(method, args);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        /// <summary>World position; a parent's move does not carry its children.</summary>
        public Vector3 position;
        internal readonly List<Transform> children = new List<Transform>();
        Transform up;

        public Transform parent
        {
            get => up;
            set
            {
                up?.children.Remove(this);
                up = value;
                up?.children.Add(this);
            }
        }

        public Transform GetChild(int index) => children[index];
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void Invoke(string methodName, float time) => Engine.timers.Add((this, methodName, Engine.time + time));

        // Unity finds its messages by name, private ones too.
        internal void Send(string method, params object[] args) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        /// <summary>Set by the host for the one frame in which the player released them.</summary>
        public static Vector3 mousePosition;
        public static bool mouseReleased;
        public static KeyCode? keyReleased;

        public static bool GetMouseButtonUp(int button) => button == 0 && mouseReleased;
        public static bool GetKeyUp(KeyCode key) => keyReleased == key;
    }

    /// <summary>A cube of side 1 around its object.</summary>
    public class Collider : Component
    {
        internal bool Overlaps(Collider other)
        {
            var d = transform.position - other.transform.position;
            return Math.Abs(d.x) < 1 && Math.Abs(d.y) < 1 && Math.Abs(d.z) < 1;
        }
    }

    /// <summary>Always a ray straight down from its origin.</summary>
    public struct Ray
    {
        public Vector3 origin;
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var hit = Engine.Active<Collider>()
                .Where(c => (layerMask >> c.gameObject.layer & 1) == 1)
                .Where(c => Math.Abs(c.transform.position.x - ray.origin.x) <= 0.5f && Math.Abs(c.transform.position.z - ray.origin.z) <= 0.5f)
                .Where(c => ray.origin.y - c.transform.position.y - 0.5f is var d && d >= 0 && d <= maxDistance)
                .OrderByDescending(c => c.transform.position.y).FirstOrDefault();
            hitInfo = new RaycastHit { transform = hit?.transform };
            return hit != null;
        }
    }

    public class Camera : Component
    {
        public static Camera main =>
            Engine.Objects.FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera>();

        /// <summary>The camera looks straight down: screen x and y are world x and z.</summary>
        public Ray ScreenPointToRay(Vector3 position) => new Ray { origin = new Vector3(position.x, transform.position.y, position.y) };
    }

    public class Animator : Component
    {
        public float speed = 1;
        public readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var value) && value;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Engine.Say("sound " + clip?.name);
        public void Play() => Engine.Say("music on");
        public void Stop() => Engine.Say("music off");
    }

    public static class PlayerPrefs
    {
        public static int GetInt(string key) => Engine.Prefs.TryGetValue(key, out var value) ? value : 0;
        public static void SetInt(string key, int value) => Engine.Prefs[key] = value;
    }

    public static class Application
    {
        /// <summary>
        /// Only prints the URL, where Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Engine.Say("open url " + url);

        public static void Quit()
        {
            Engine.Quit = true;
            Engine.Say("quit");
        }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.Scene };

        /// <summary>Destroys the current scene's objects and has the host build the new one's.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            // Builds the new scene at once, unlike Unity, whose LoadScene finishes on the next
            // frame.
            Engine.Objects.ToList().ForEach(Object.Destroy);
            Engine.timers.Clear();
            Physics.touching.Clear();
            Engine.Scene = sceneBuildIndex;
            Engine.Say("scene " + sceneBuildIndex);
            Engine.BuildScene?.Invoke(sceneBuildIndex);
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Moves its object straight toward the destination; there is no navigation mesh.</summary>
    public class NavMeshAgent : Component
    {
        public float speed = 3.5f, stoppingDistance;
        Vector3? target;

        public Vector3 destination { get => target ?? transform.position; set => target = value; }
        public float remainingDistance => (destination - transform.position).magnitude;

        /// <summary>
        /// Goes straight at full speed and ignores stoppingDistance, unlike Unity's agent, which
        /// accelerates and stops short by stoppingDistance.
        /// </summary>
        internal void Move()
        {
            var way = destination - transform.position;
            float step = speed * Time.deltaTime, left = way.magnitude;
            transform.position = step >= left ? destination : transform.position + way * (step / left);
        }
    }
}
