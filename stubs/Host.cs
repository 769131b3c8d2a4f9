// Stand-in for the Unity player loop: the stand-in's own class through which the example loads a
// scene, presses a key, clicks at a point and runs frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Builds scene N; the example sets it.</summary>
        public static Action<int> BuildScene;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Object> Doomed = new List<Object>();
        internal static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        internal static Vector3 MousePosition;
        internal static bool Clicked;
        internal static int Frame;
        internal static int PendingScene = -1;
        private static bool loading;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Drops every object, builds scene N, then wakes its active objects.</summary>
        public static void Load(int index)
        {
            PendingScene = -1;
            foreach (GameObject g in Objects) g.destroyed = true;
            Objects.Clear();
            loading = true;
            BuildScene(index);
            loading = false;
            foreach (GameObject g in Objects.Where(g => g.transform.parent is null && g.activeSelf).ToList()) Activated(g);
        }

        /// <summary>The key counts as pressed in the next frame.</summary>
        public static void Press(KeyCode key) => Keys.Add(key);

        /// <summary>The left button goes down at this screen point in the next frame.</summary>
        public static void Click(Vector3 screenPoint)
        {
            MousePosition = screenPoint;
            Clicked = true;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--) RunFrame();
        }

        /// <summary>Start where due, Update, coroutines, then destruction and a requested scene load.</summary>
        public static void RunFrame()
        {
            foreach (MonoBehaviour b in Live()) if (!b.Started && Running(b)) { b.Started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in Live()) if (b.Started && Running(b)) Call(b, "Update");
            foreach (MonoBehaviour b in Live())
            {
                foreach (Routine r in b.Routines.ToList())
                {
                    if (!b.gameObject.activeInHierarchy) break;
                    if (r.Due && !r.Step()) b.Routines.Remove(r);
                }
            }
            Frame++;
            Keys.Clear();
            Clicked = false;
            foreach (Object o in Doomed)
            {
                o.destroyed = true;
                if (!(o is GameObject g)) continue;
                g.transform.parent = null;
                foreach (GameObject d in Subtree(g)) { d.destroyed = true; Objects.Remove(d); }
            }
            Doomed.Clear();
            if (PendingScene >= 0) Load(PendingScene);
        }

        static bool Running(MonoBehaviour b) => b.enabled && b.gameObject.activeInHierarchy;

        static List<MonoBehaviour> Live() => ActiveComponents(Objects).OfType<MonoBehaviour>().ToList();

        internal static IEnumerable<Component> ActiveComponents(IEnumerable<GameObject> objects) =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.Components);

        internal static IEnumerable<GameObject> Subtree(GameObject g) =>
            new[] { g }.Concat(g.transform.Children.ToList().SelectMany(c => Subtree(c.gameObject)));

        /// <summary>Wakes the behaviours that the object's activation made active.</summary>
        internal static void Activated(GameObject g)
        {
            foreach (MonoBehaviour b in g.transform.GetComponentsInChildren<MonoBehaviour>()) Wake(b);
        }

        /// <summary>Awake on its first activation, then OnEnable; scene loads wake all at the end.</summary>
        internal static void Wake(MonoBehaviour b)
        {
            if (loading) return;
            if (!b.Awoken) { b.Awoken = true; Call(b, "Awake"); }
            if (Running(b)) Call(b, "OnEnable");
        }

        /// <summary>Coroutines stop when their object goes inactive.</summary>
        internal static void Deactivated(GameObject g)
        {
            foreach (MonoBehaviour b in Subtree(g).SelectMany(o => o.Components).OfType<MonoBehaviour>()) b.Routines.Clear();
        }

        internal static void Call(MonoBehaviour b, string method)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo info))
                methods[(type, method)] = info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            info?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static GameObject Copy(GameObject original, Transform parent, string name)
        {
            bool was = loading;
            loading = true;
            GameObject copy = new GameObject(name) { tag = original.tag, layer = original.layer };
            copy.SetActive(original.activeSelf);
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.eulerAngles = original.transform.eulerAngles;
            foreach (Component c in original.Components.Skip(1))
            {
                Component k = c.Copy();
                k.gameObject = copy;
                copy.Components.Add(k);
            }
            foreach (Transform child in original.transform.Children.ToList()) Copy(child.gameObject, copy.transform, child.name);
            loading = was;
            return copy;
        }
    }
}
