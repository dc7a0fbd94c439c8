// Stand-in for the Unity engine's player loop, which is not Unity's API: the host (example/) names
// how each scene is built, then lets time pass frame by frame. A frame starts new components,
// runs Update, resumes coroutines, calls InvokeRepeating methods, loads a scene that
// LoadSceneAsync asked for and carries out Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        const float deltaTime = 0.02f;
        public static float time;
        internal static string sceneName;
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        internal class Routine { public MonoBehaviour owner; public IEnumerator body; public float resume; }
        internal class Invocation { public MonoBehaviour owner; public string method; public float next, rate; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(GameObject target, float at)> doomed = new List<(GameObject, float)>();
        internal static KeyCode heldKey;
        static string pendingScene;
        static AsyncOperation loading;

        /// <summary>The objects of the loaded scene that are active in the hierarchy.</summary>
        public static IEnumerable<GameObject> Live => objects.Where(o => o.activeInHierarchy);

        /// <summary>Takes a built object out of the scene, as a prefab asset that only Instantiate uses.</summary>
        public static void Prefab(GameObject prefab)
        {
            objects.Remove(prefab);
            foreach (Transform child in prefab.transform) Prefab(child.gameObject);
        }

        public static void Hold(KeyCode key) => heldKey = key;

        /// <summary>Calls the method on each component of the target that has it; false when none has.</summary>
        public static bool Call(GameObject target, string method, object value = null)
        {
            bool found = false;
            foreach (Component c in target.components.ToList()) found |= Send(c, method, value);
            return found;
        }

        static bool Send(Component c, string method, object value)
        {
            MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return false;
            m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
            return true;
        }

        public static void Frame()
        {
            time += deltaTime;
            StartAll();
            foreach (MonoBehaviour b in Behaviours())
                if (b && b.enabled && b.gameObject.activeInHierarchy) Send(b, "Update", null);
            foreach (Routine r in routines.ToList())
                if (r.resume <= time && routines.Remove(r) && r.owner && r.owner.gameObject.activeInHierarchy) Run(r);
            foreach (Invocation i in invokes.ToList())
                while (i.next <= time && invokes.Contains(i) && i.owner)
                {
                    i.next += i.rate;
                    Send(i.owner, i.method, null);
                }
            heldKey = KeyCode.None;
            if (pendingScene != null) LoadNow();
            foreach (var d in doomed.Where(d => d.at <= time).ToList())
            {
                doomed.Remove(d);
                Kill(d.target);
            }
        }

        /// <summary>Clears the loaded scene and everything kept through loads, for a new start.</summary>
        public static void Reset()
        {
            foreach (GameObject o in objects.ToList()) Kill(o);
            routines.Clear();
            invokes.Clear();
            doomed.Clear();
            pendingScene = null;
            time = 0;
        }

        static List<MonoBehaviour> Behaviours() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();

        static void StartAll()
        {
            foreach (MonoBehaviour b in Behaviours())
                if (b.enabled && b.awoken && !b.started)
                {
                    b.started = true;
                    Send(b, "Start", null);
                }
        }

        /// <summary>Awake on first activation, then OnEnable, for the object and its active children.</summary>
        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy || !objects.Contains(go)) return;
            foreach (Component c in go.components.ToList())
            {
                if (!c.awoken)
                {
                    c.awoken = true;
                    Send(c, "Awake", null);
                }
                if (c is Behaviour b && b.enabled) Send(c, "OnEnable", null);
            }
            foreach (Transform child in go.transform.children.ToList()) Wake(child.gameObject);
        }

        /// <summary>Runs the coroutine up to its next yield: null waits a frame, WaitForSeconds its time.</summary>
        internal static void Run(Routine r)
        {
            if (!r.body.MoveNext()) return;
            r.resume = time + (r.body.Current is WaitForSeconds w ? w.seconds : 0f);
            routines.Add(r);
        }

        internal static GameObject Copy(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>();
            GameObject copy = Clone(original, parent, map);
            copy.name += "(Clone)";
            // References inside the original point at the copy's own parts, as in Unity.
            foreach (Component c in map.Values.OfType<Component>())
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.GetValue(c) is object v && map.TryGetValue(v, out object mapped)) f.SetValue(c, mapped);
            Wake(copy);
            return copy;
        }

        static GameObject Clone(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.parent = parent;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components.Skip(1)) copy.components.Add((Component)(map[c] = c.Clone(copy)));
            foreach (Transform child in original.transform) Clone(child.gameObject, copy.transform, map);
            return copy;
        }

        internal static void Destroy(GameObject target, float delay) => doomed.Add((target, time + delay));

        static void Kill(GameObject go)
        {
            if (go.destroyed) return;
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children.ToList()) Kill(child.gameObject);
            go.transform.parent = null;
        }

        internal static AsyncOperation Load(string name)
        {
            if (!scenes.ContainsKey(name)) throw new ArgumentException("no scene named " + name);
            pendingScene = name;
            return loading = new AsyncOperation();
        }

        static void LoadNow()
        {
            foreach (GameObject o in objects.Where(o => o.transform.parent == null && !o.keep).ToList()) Kill(o);
            sceneName = pendingScene;
            pendingScene = null;
            int kept = objects.Count;
            scenes[sceneName]();
            foreach (GameObject o in objects.Skip(kept).Where(o => o.transform.parent == null).ToList()) Wake(o);
            StartAll();
            loading.isDone = true;
        }
    }
}
