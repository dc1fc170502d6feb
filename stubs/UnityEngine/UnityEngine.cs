// A plain stand-in for the Unity engine, which can't run here: only the members that src/, the example and the tests
// call, doing the engine's work in memory, and the frame loop (Engine). No renderer, no audio device: AudioSource.Play
// writes one line.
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

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null && b.destroyed) || (b is null && a.destroyed);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object o) => Engine.doomed.Add(o);
        public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).kept = true;

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();

        /// <summary>
        /// The rotation is never applied, and components are shallow copies whose reference fields
        /// still point where the original's did, unlike Unity, which rotates the clone and remaps
        /// references inside the copied hierarchy.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var clone = new GameObject(original.name + "(Clone)") { activeSelf = original.activeSelf };
            clone.transform.position = position;
            clone.transform.localScale = original.transform.localScale;
            foreach (var c in original.components.Skip(1)) // all but the Transform
            {
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = clone;
                copy.awoke = copy.started = false;
                clone.components.Add(copy);
            }
            foreach (var child in original.transform.children)
            {
                Instantiate(child.gameObject, child.position, rotation).transform.parent = clone.transform;
            }
            return clone;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool kept;
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake waits for the start of the next Engine.Frame, unlike Unity, where AddComponent
            // or Instantiate on an active object calls Awake at once.
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive children are searched too, unlike Unity, whose GetComponentInChildren skips
        /// inactive objects by default.
        /// </summary>
        public T GetComponentInChildren<T>() =>
            GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
    }

    public class Component : Object
    {
        internal bool awoke, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInParent<T>() =>
            gameObject.components.OfType<T>().Concat(transform.parent?.GetComponentsInParent<T>() ?? new T[0]).ToArray();
    }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new();
        /// <summary>
        /// A plain world position: moving a parent does not move its children, unlike Unity.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform parent
        {
            get => _parent;
            set
            {
                _parent?.children.Remove(this);
                _parent = value;
                _parent?.children.Add(this);
            }
        }
    }

    public class Behaviour : Component { public bool enabled = true; }

    public class MonoBehaviour : Behaviour
    {
        // Awake, Start, Update, OnMouseDown and invoked methods are found by name at any access level, as in Unity.
        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);

        /// <summary>
        /// A coroutine here ends only when finished, stopped or when its owner is destroyed; Unity
        /// also stops it when the object is deactivated.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine c) => c.done = true;
        public void StopAllCoroutines() => Engine.coroutines.Where(c => c.owner == this).ToList().ForEach(StopCoroutine);
        public void Invoke(string method, float time) => Engine.invokes.Add((this, method, Engine.now + time));
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int frame;
        internal double wakeAt;

        internal void Step()
        {
            frame = Engine.frame;
            done = !routine.MoveNext();
            wakeAt = routine.Current is WaitForSeconds w ? Engine.now + w.seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var distance = Distance(current, target);
            return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
        }
    }

    public struct Quaternion { public static Quaternion identity; }

    public struct Color
    {
        public float r, g, b;
        public static Color red => new Color { r = 1 };
        public static Color green => new Color { g = 1 };
        public static Color white => new Color { r = 1, g = 1, b = 1 };
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public static float Sign(float f) => f >= 0 ? 1 : -1;
        public static int Min(int a, int b) => Math.Min(a, b);
    }

    public static class Random
    {
        static readonly System.Random random = new();
        public static int Range(int min, int max) => random.Next(min, max);
        /// <summary>
        /// Max is never returned here, while Unity's float Range can return it.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode { Space = 32 }

    public static class Input
    {
        // The host sets these for one frame: the mouse position, and the keys and mouse buttons (ints) that went down.
        public static Vector3 mousePosition;
        public static readonly HashSet<object> down = new();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => down.Contains(button);
    }

    public class Camera : Behaviour
    {
        // One plain orthographic mapping: a 1600 x 900 pixel screen, 90 pixels a unit, centred on the camera.
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault();
        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            new Vector3((p.x - 800) / 90 + transform.position.x, (p.y - 450) / 90 + transform.position.y, p.z + transform.position.z);
        public Vector3 WorldToScreenPoint(Vector3 p) =>
            new Vector3((p.x - transform.position.x) * 90 + 800, (p.y - transform.position.y) * 90 + 450, p.z - transform.position.z);
    }

    public class Animator : Behaviour
    {
        public string trigger; // the last one set
        public void SetTrigger(string name) => trigger = name;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public float volume = 1, pitch = 1;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine($"sound {clip?.name} volume {volume:0.###} pitch {pitch:0.###}");
        }
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector3 size = new Vector3(1, 1, 0);
        internal bool Holds(Vector3 p) => Math.Abs(p.x - transform.position.x) <= size.x / 2 && Math.Abs(p.y - transform.position.y) <= size.y / 2;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Log(message);
    }

    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class HideInInspectorAttribute : Attribute { }
    public class SerializeFieldAttribute : Attribute { }

    // The engine's part: the host registers the scene builders by build index and runs the frames.
    public static class Engine
    {
        public static readonly Dictionary<int, Action> scenes = new();
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<Coroutine> coroutines = new();
        internal static readonly List<(MonoBehaviour owner, string method, double time)> invokes = new();
        internal static readonly List<Object> doomed = new();
        internal static int frame, scene, sceneToLoad = -1;
        // Game time is summed in double, so that 60 steps of 1/60 s make one second.
        internal static double now;

        static List<MonoBehaviour> Behaviours() => Object.FindObjectsOfType<MonoBehaviour>().Where(b => !b.destroyed).ToList();

        public static void Frame(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time = (float)(now += deltaTime);
            List<MonoBehaviour> fresh;
            while ((fresh = Behaviours().Where(b => !b.awoke).ToList()).Count > 0)
            {
                fresh.ForEach(b => { b.awoke = true; b.Call("Awake"); });
            }
            foreach (var b in Behaviours().Where(b => !b.started && b.enabled))
            {
                b.started = true;
                b.Call("Start");
            }
            if (Input.GetMouseButtonDown(0) && Camera.main != null)
            {
                var point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // The newest object, drawn on top, takes the click.
                var hit = objects.LastOrDefault(o => o.activeInHierarchy && o.GetComponent<BoxCollider2D>()?.Holds(point) == true);
                hit?.components.OfType<MonoBehaviour>().Where(b => b.started && b.enabled).ToList().ForEach(b => b.Call("OnMouseDown"));
            }
            foreach (var b in Behaviours().Where(b => b.started && b.enabled))
            {
                b.Call("Update");
            }
            foreach (var c in coroutines.ToList().Where(c => !c.done && !c.owner.destroyed && c.frame < frame && now >= c.wakeAt - 1e-9))
            {
                c.Step();
            }
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            foreach (var i in invokes.Where(i => now >= i.time - 1e-9).ToList())
            {
                invokes.Remove(i);
                if (!i.owner.destroyed) i.owner.Call(i.method);
            }
            doomed.ForEach(Kill);
            doomed.Clear();
            Input.down.Clear();
            if (sceneToLoad >= 0)
            {
                objects.Where(o => !Root(o).kept).ToList().ForEach(Kill);
                scene = sceneToLoad;
                sceneToLoad = -1;
                scenes[scene]();
            }
        }

        // Empties the engine, as a new start of the program would.
        public static void Reset()
        {
            objects.ToList().ForEach(Kill);
            coroutines.Clear();
            invokes.Clear();
            doomed.Clear();
            Input.down.Clear();
            Time.time = frame = 0;
            now = 0;
            sceneToLoad = -1;
        }

        static GameObject Root(GameObject o) => o.transform.parent == null ? o : Root(o.transform.parent.gameObject);

        static void Kill(Object o)
        {
            o.destroyed = true;
            if (o is GameObject g)
            {
                g.components.ForEach(c => c.destroyed = true);
                g.transform.children.ToList().ForEach(c => Kill(c.gameObject));
                objects.Remove(g);
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
            }
        }
    }
}

namespace UnityEngine.Audio { public class AudioMixerGroup : Object { } }

namespace UnityEngine.SceneManagement
{
    public struct Scene { public int buildIndex; }

    public static class SceneManager
    {
        // The scene loads at the end of the frame.
        public static void LoadScene(int buildIndex) => Engine.sceneToLoad = buildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.scene };
    }
}

namespace UnityEngine.UI { public class Image : Behaviour { public Color color = Color.white; } }

namespace TMPro { public class TextMeshProUGUI : UnityEngine.Behaviour { public string text; } }
