// Stand-in for the Unity engine's player loop, input, logging, application, OnGUI buttons and
// Resources (which reads the .obj models under dataPath/Resources). Engine is this stand-in's own
// small API for the Player (example/): running a frame, registering scenes and prefabs, setting
// the input for a frame and walking the scene. It is not a part of Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroying = new List<Object>();
        internal static string sceneToLoad;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        public static readonly bool[] MouseDown = new bool[3], MouseHeld = new bool[3];
        public static float Scroll;
        public static string Gui;
        public static bool Quit;
        public static int frameCount;
        public static string SceneName;

        // The objects of the scene, in creation order.
        public static IEnumerable<GameObject> Scene() => objects.Where(g => g.inScene);

        public static GameObject Prefab(string path, GameObject prefab)
        {
            prefab.prefab = true;
            Resources.loaded[path] = prefab;
            return prefab;
        }

        // Destroys every object of the scene and builds the scene of that name (empty if none).
        public static void Load(string scene)
        {
            foreach (var g in Scene().Where(g => g.transform.parent == null).ToList()) Remove(g);
            coroutines.Clear();
            SceneName = scene;
            if (Scenes.TryGetValue(scene, out var build)) build();
        }

        public static void Frame()
        {
            frameCount++;
            foreach (var b in behaviours.ToList())
                if (Runs(b) && !b.started)
                {
                    b.started = true;
                    Call(() => { if (Invoke(b, "Start") is IEnumerator routine) b.StartCoroutine(routine); });
                }
            foreach (var b in behaviours.ToList())
                if (Runs(b) && b.started) Call(() => Invoke(b, "Update"));
            coroutines.RemoveAll(c => c.owner.destroyed);
            foreach (var c in coroutines.ToList())
                if (c.owner.gameObject.activeInHierarchy && c.Ready) c.Step();
            coroutines.RemoveAll(c => c.done);
            foreach (var b in behaviours.ToList())
                if (Runs(b) && b.started) Call(() => Invoke(b, "LateUpdate"));
            foreach (var b in behaviours.ToList())
                if (Runs(b)) Call(() => Invoke(b, "OnGUI"));
            foreach (var o in destroying.ToList()) Remove(o);
            destroying.Clear();
            Keys.Clear();
            Array.Clear(MouseDown);
            Scroll = 0;
            Gui = null;
            if (sceneToLoad == null) return;
            var scene = sceneToLoad;
            sceneToLoad = null;
            Load(scene);
        }

        static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.inScene && b.gameObject.activeInHierarchy;

        internal static void Awake(MonoBehaviour b) => Call(() => Invoke(b, "Awake"));

        static object Invoke(MonoBehaviour b, string name)
        {
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            return m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        // Runs a call as Unity runs a script's: an exception is logged and the frame goes on.
        public static void Call(Action call)
        {
            try { call(); }
            catch (Exception e) { Log(e); }
        }

        internal static void Log(Exception e) =>
            Console.WriteLine($"{e.GetType().Name}: {e.Message}\n  {e.StackTrace?.Split('\n')[0].Trim()}");

        static void Remove(Object o)
        {
            if (o.destroyed) return;
            o.destroyed = true;
            if (o is MonoBehaviour b && behaviours.Remove(b)) Call(() => Invoke(b, "OnDestroy"));
            if (o is Component c && !(c is Transform)) c.gameObject.components.Remove(c);
            if (!(o is GameObject g)) return;
            objects.Remove(g);
            g.transform.destroyed = true;
            g.transform.parent?.children.Remove(g.transform);
            foreach (var child in g.transform.children.ToList()) Remove(child.gameObject);
            foreach (var x in g.components.Skip(1).ToList()) Remove(x);
        }

        // Reads an .obj model: a root named `name` with one child, named after the first o or g
        // line (else "default"), holding its mesh. Text that is not a model throws, and makes nothing.
        public static GameObject ReadObj(string name, string text)
        {
            var lines = text.Split('\n').Select(l => l.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(p => p.Length > 1).ToList();
            var vertices = lines.Where(p => p[0] == "v").Select(p => new Vector3(F(p[1]), F(p[2]), F(p[3]))).ToArray();
            var root = new GameObject(name);
            var child = new GameObject(lines.FirstOrDefault(p => p[0] == "o" || p[0] == "g")?[1] ?? "default");
            child.transform.SetParent(root.transform, false);
            child.AddComponent<MeshFilter>().mesh = new Mesh { vertices = vertices };
            child.AddComponent<MeshRenderer>();
            return root;
        }

        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

        // The prefab the Player registered under path, else the model Resources/path.obj.
        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out var prefab)) return prefab;
            var file = Path.Combine(Application.dataPath, "Resources", path + ".obj");
            return File.Exists(file) ? Engine.Prefab(path, Engine.ReadObj(Path.GetFileName(path), File.ReadAllText(file))) : null;
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance) =>
            Directory.GetFiles(Path.Combine(Application.dataPath, "Resources", path), "*.obj")
                .OrderBy(Path.GetFileName, StringComparer.Ordinal)
                .Select(f => Load(path + "/" + Path.GetFileNameWithoutExtension(f))).ToArray();
    }

    public enum KeyCode { Escape = 27, E = 101, Q = 113, W = 119 }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool GetKeyDown(KeyCode key) => Engine.Keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => Engine.MouseDown[button];
        public static bool GetMouseButton(int button) => Engine.MouseHeld[button];
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? Engine.Scroll : 0;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static void Quit() => Engine.Quit = true;
    }

    public static class GUILayout
    {
        // True in the frame the Player presses the button of that label.
        public static bool Button(string text) => Engine.Gui == text;
    }
}
