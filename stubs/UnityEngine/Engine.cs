// Stand-in for the engine's own loop, which Unity runs and the game's scripts never call: the
// host (the example) builds scenes, registers assets, moves the mouse and runs frames through it.
// Also Unity's SceneManager and Resources, which read from it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<GameObject, double> destroys = new Dictionary<GameObject, double>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static int building;
        static string pendingScene;
        internal static string activeScene = "";
        internal static double time;
        internal static int frame;
        internal static Vector3? mouse;
        internal static bool mouseHeld, mouseDown, mouseUp;
        static bool? nextMouse;

        /// <summary>Builds the named scene's objects; set by the host.</summary>
        public static Action<string> BuildScene;

        /// <summary>The objects in the scene, active or not, in the order they were made.</summary>
        public static IReadOnlyList<GameObject> Scene => scene;

        /// <summary>True while no coroutine runs and no start or scene load waits.</summary>
        public static bool Idle => coroutines.Count == 0 && pendingScene == null && !Pending().Any();

        public static void AddResource(string path, Object asset)
        {
            if (asset is GameObject go)
                Remove(go);
            resources[path] = asset;
        }

        /// <summary>Runs build with the objects it makes held asleep, then awakes them.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            foreach (var go in scene.ToList())
                if (go.activeInHierarchy)
                    AwakeAll(go);
        }

        public static void Press(Vector3 position)
        {
            mouse = position;
            nextMouse = true;
        }

        public static void Release() => nextMouse = false;

        public static void Run(float seconds)
        {
            var end = time + seconds - 1e-9;
            while (time < end)
                Frame();
        }

        /// <summary>
        /// One frame: pending Starts, OnMouseOver for the object under the mouse, Update,
        /// coroutines, then the destroys that are due and a pending scene load.
        /// </summary>
        public static void Frame()
        {
            frame++;
            time += Time.deltaTime;
            mouseDown = nextMouse == true && !mouseHeld;
            mouseUp = nextMouse == false && mouseHeld;
            mouseHeld = nextMouse ?? mouseHeld;
            nextMouse = null;

            foreach (var component in Pending().ToList())
            {
                component.started = true;
                if (Send(component, "Start") is IEnumerator routine)
                    StartCoroutine((MonoBehaviour)component, routine);
            }

            if (mouse is Vector3 m)
            {
                // Picks the first live component that has an OnMouseOver method and sits within
                // half a unit of the mouse on x and y; Unity instead needs a Collider hit by a ray
                // from the camera.
                var under = Live().Where(c => Message(c.GetType(), "OnMouseOver") != null)
                    .Where(c => Math.Abs(c.transform.position.x - m.x) < 0.5f && Math.Abs(c.transform.position.y - m.y) < 0.5f)
                    .FirstOrDefault();
                if (under != null)
                    Send(under, "OnMouseOver");
            }

            foreach (var component in Live().Where(c => c.started).ToList())
                if (component.Alive && component.gameObject.activeInHierarchy)
                    Send(component, "Update");

            foreach (var routine in coroutines.ToList())
                if (routine.frame < frame && routine.resumeAt <= time + 1e-9)
                    Step(routine);

            foreach (var go in destroys.Where(d => d.Value <= time + 1e-9).Select(d => d.Key).ToList())
            {
                destroys.Remove(go);
                var tree = Tree(go).ToList();
                Remove(go);
                tree.ForEach(each => each.destroyed = true);
            }

            if (pendingScene != null)
                LoadNow();
        }

        internal static void Quit()
        {
            foreach (var component in Live().ToList())
                Send(component, "OnApplicationQuit");
        }

        /// <summary>Forgets every object, asset, coroutine and timer, as a new run of the program.</summary>
        public static void Reset()
        {
            foreach (var go in scene.ToList())
                go.destroyed = true;
            scene.Clear();
            coroutines.Clear();
            destroys.Clear();
            resources.Clear();
            pendingScene = null;
            activeScene = "";
            time = 0;
            frame = 0;
            mouse = null;
            mouseHeld = mouseDown = mouseUp = false;
            nextMouse = null;
            PlayerPrefs.Forget();
        }

        internal static void LoadScene(string name) => pendingScene = name;

        static void LoadNow()
        {
            var name = pendingScene;
            pendingScene = null;
            foreach (var go in scene.Where(go => !Root(go).kept).ToList())
            {
                scene.Remove(go);
                go.destroyed = true;
                destroys.Remove(go);
            }
            coroutines.RemoveAll(c => c.owner == null);
            activeScene = name;
            Console.WriteLine("[scene] " + name);
            Build(() => BuildScene(name));
        }

        static GameObject Root(GameObject go)
        {
            while (go.transform.parent != null)
                go = go.transform.parent.gameObject;
            return go;
        }

        internal static void Keep(Object target) => Root(target as GameObject ?? ((Component)target).gameObject).kept = true;

        internal static void Place(GameObject go)
        {
            foreach (var each in Tree(go))
                if (!each.inScene)
                {
                    each.inScene = true;
                    scene.Add(each);
                }
            if (go.activeInHierarchy)
                AwakeAll(go);
        }

        static void Remove(GameObject go)
        {
            go.transform.parent = null;
            foreach (var each in Tree(go))
            {
                each.inScene = false;
                scene.Remove(each);
            }
        }

        static IEnumerable<GameObject> Tree(GameObject go)
            => new[] { go }.Concat(go.transform.children.SelectMany(child => Tree(child.gameObject)));

        internal static void Destroy(Object obj, float delay)
        {
            var go = obj as GameObject ?? ((Component)obj).gameObject;
            if (!destroys.ContainsKey(go))
                destroys[go] = time + delay;
            if (delay <= 0)
                foreach (var each in Tree(go))
                    each.dying = true;
        }

        internal static void AwakeAll(GameObject go)
        {
            if (building > 0 || !go.inScene)
                return;
            foreach (var component in go.components.ToList())
                if (!component.awoken)
                {
                    component.awoken = true;
                    Send(component, "Awake");
                }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.active)
                    AwakeAll(child.gameObject);
        }

        static IEnumerable<Component> Live()
            => scene.ToList().Where(go => go.activeInHierarchy).SelectMany(go => go.components.ToList());

        static IEnumerable<Component> Pending()
            => Live().Where(c => c.awoken && !c.started && !c.gameObject.dying);

        // Unity's serializer gives a null serializable field a new instance.
        internal static void FillSerialized(Component component)
        {
            if (!(component is MonoBehaviour))
                return;
            foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var type = field.FieldType;
                if (field.GetValue(component) == null && type.IsClass && !type.IsAbstract
                    && type.IsDefined(typeof(SerializableAttribute), false)
                    && !typeof(Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                    field.SetValue(component, Activator.CreateInstance(type));
            }
        }

        static MethodInfo Message(Type type, string name)
        {
            if (!messages.TryGetValue((type, name), out var method))
            {
                for (var t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, name)] = method;
            }
            return method;
        }

        /// <summary>Calls the named message on a script, as the engine does.</summary>
        internal static object Send(Component component, string name)
        {
            if (!(component is MonoBehaviour))
                return null;
            var method = Message(component.GetType(), name);
            try
            {
                return method?.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the script's own exception with its stack, so it stops the frame and
                // reaches the host; Unity logs an exception thrown from a message and goes on with
                // the frame.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        static void Step(Coroutine coroutine)
        {
            if (coroutine.owner == null || !coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            coroutine.frame = frame;
            // Only WaitForSeconds delays a coroutine here; any other yielded value, a nested
            // coroutine included, resumes it on the next frame, where Unity would wait for that
            // coroutine to finish.
            coroutine.resumeAt = coroutine.routine.Current is WaitForSeconds wait ? time + wait.seconds : time;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>
        /// The name is not checked here against the scenes in the build; an unknown one throws from
        /// Scenes.Build only when the load runs at the end of a frame.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => Engine.resources.TryGetValue(path, out var asset) ? asset : null;

        public static Object Load(string path, Type systemTypeInstance)
        {
            var asset = Load(path);
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
                return go.components.FirstOrDefault(systemTypeInstance.IsInstanceOfType);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
            => Engine.resources.Where(r => r.Key.StartsWith(path + "/")).Select(r => r.Value).OfType<T>().ToArray();
    }
}
