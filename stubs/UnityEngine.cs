// Stand-in for the Unity engine's UnityEngine objects and components: only the members that the
// game's scripts and the example call. Host (Host.cs) runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }
        internal virtual bool Gone => destroyed;

        static bool IsNull(Object o) => o is null || o.Gone;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Destroyed at the end of the frame, with its children.</summary>
        public static void Destroy(Object obj) => Host.Doomed.Add(obj);

        /// <summary>The first component of type T on an active object, enabled or not.</summary>
        public static T FindObjectOfType<T>() where T : Object =>
            Host.ActiveComponents(Host.Objects).OfType<T>().FirstOrDefault();

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = Host.Copy(original, parent, original.name + "(Clone)");
            if (copy.activeInHierarchy) Host.Activated(copy);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        private bool isActive = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Host.Objects.Add(this);
        }

        public Transform transform => (Transform)Components[0];
        public bool activeSelf => isActive;
        public bool active => isActive;
        public bool activeInHierarchy => isActive && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            isActive = value;
            if (!was && activeInHierarchy) Host.Activated(this);
            if (was && !activeInHierarchy) Host.Deactivated(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            Components.Add(component);
            if (component is MonoBehaviour b && activeInHierarchy) Host.Wake(b);
            return component;
        }

        public T GetComponent<T>() where T : Component => Components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool Gone => destroyed || gameObject.destroyed;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;

        /// <summary>This object's and its active descendants' components of type T.</summary>
        public T[] GetComponentsInChildren<T>() where T : Component =>
            Host.ActiveComponents(Host.Subtree(gameObject)).OfType<T>().ToArray();

        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                bool was = isEnabled;
                isEnabled = value;
                if (!was && value && this is MonoBehaviour m && m.Awoken && gameObject.activeInHierarchy) Host.Call(m, "OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken, Started;
        internal List<Routine> Routines = new List<Routine>();

        /// <summary>Runs the routine to its first yield now, the rest after each frame's Updates.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Routine r = new Routine(routine);
            Routines.Add(r);
            if (!r.Step()) Routines.Remove(r);
        }

        internal override Component Copy()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Copy();
            copy.Awoken = copy.Started = false;
            copy.Routines = new List<Routine>();
            return copy;
        }
    }

    internal class Routine
    {
        private readonly IEnumerator steps;
        private int resumeFrame;
        private float resumeTime;

        public Routine(IEnumerator steps) { this.steps = steps; }
        public bool Due => Host.Frame >= resumeFrame && Time.time >= resumeTime;

        public bool Step()
        {
            if (!steps.MoveNext()) return false;
            resumeFrame = Host.Frame + 1;
            if (steps.Current is WaitForSeconds wait) resumeTime = Time.time + wait.Seconds;
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> Children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.Children.Remove(this);
                parentTransform = value;
                value?.Children.Add(this);
            }
        }

        /// <summary>The parent's position plus localPosition (parents neither turn nor scale).</summary>
        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }

        public void Rotate(float x, float y, float z)
        {
            Vector3 e = eulerAngles + new Vector3(x, y, z);
            eulerAngles = new Vector3(Turn(e.x), Turn(e.y), Turn(e.z));
        }

        static float Turn(float degrees) => (degrees % 360 + 360) % 360;

        /// <summary>
        /// Matches only a direct child's exact name; Unity's Transform.Find also follows paths such
        /// as "a/b", which give null here.
        /// </summary>
        public Transform Find(string name) => Children.FirstOrDefault(c => c.name == name);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts a fixed 0.02 seconds here, unlike Unity, where deltaTime varies from
        /// frame to frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time => Host.Frame * deltaTime;
    }

    /// <summary>
    /// Only four keys exist here, unlike Unity's full KeyCode set, so Program rejects any other key
    /// name.
    /// </summary>
    public enum KeyCode { Escape, Alpha1, Alpha2, Alpha3 }

    public static class Input
    {
        public static Vector3 mousePosition => Host.MousePosition;
        public static bool GetKeyDown(KeyCode key) => Host.Keys.Contains(key);
        /// <summary>
        /// Only the left button (0) can be down here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Host.Clicked;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Takes the first Camera on any active object, ignoring tags, while Unity's Camera.main
        /// looks for an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();

        /// <summary>A ray from the screen point's x and y at the camera's depth, straight ahead.</summary>
        public Ray ScreenPointToRay(Vector3 point) => new Ray(new Vector3(point.x, point.y, transform.position.z), new Vector3(0, 0, 1));
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    /// <summary>A box of the object's scale round its position.</summary>
    public class Collider : Component { }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        /// <summary>The nearest collider on an active object of a masked layer. Rays go straight ahead
        /// along z, the only way Camera.ScreenPointToRay casts them here.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            float nearest = maxDistance;
            foreach (Collider c in Host.Objects.Where(g => g.activeInHierarchy && (layerMask & 1 << g.layer) != 0).SelectMany(g => g.Components).OfType<Collider>())
            {
                Vector3 p = c.transform.position, half = c.transform.localScale * 0.5f;
                float distance = p.z - half.z - ray.origin.z;
                if (Math.Abs(ray.origin.x - p.x) <= half.x && Math.Abs(ray.origin.y - p.y) <= half.y && distance >= 0 && distance <= nearest)
                {
                    nearest = distance;
                    hit.transform = c.transform;
                }
            }
            return hit.transform != null;
        }
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        public static int Range(int min, int max) => generator.Next(min, max);
        /// <summary>
        /// The float range here never reaches max, unlike Unity, whose float Random.Range can
        /// return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }

    public static class Mathf
    {
        public static float PingPong(float t, float length) => length - Math.Abs(t % (2 * length) - length);
    }

    /// <summary>Kept in PlayerPrefs.txt in the working folder, so progress survives a restart.</summary>
    public static class PlayerPrefs
    {
        private const string FilePath = "PlayerPrefs.txt";
        private static Dictionary<string, int> values;

        private static Dictionary<string, int> Values => values ??= File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Values.TryGetValue(key, out int value) ? value : 0;
        /// <summary>
        /// Each SetInt writes the file at once, while Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        private static void Save() => File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Play and Stop do nothing here, while Unity's start and stop the system's emission.
        /// </summary>
        public void Play() { }
        public void Stop() { }
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class MeshRenderer : Component
    {
        private Material[] slots = new Material[0];

        /// <summary>Hands out a copy: editing it changes nothing until it is assigned back.</summary>
        public Material[] materials { get => (Material[])slots.Clone(); set => slots = (Material[])value.Clone(); }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Component
    {
        /// <summary>
        /// Prints the clip's name instead of playing the audio as Unity does.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound: " + clip.name);
    }

    public static class Application
    {
        /// <summary>
        /// Prints the address instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("open url: " + url);
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
