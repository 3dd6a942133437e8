// A plain stand-in for the Unity engine, written from what src/ calls: the frames, scene loads,
// coroutines and saved preferences. Engine itself is not Unity's: it is what the start (play/)
// drives, the part of the engine that no script calls.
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
        public const float Step = 0.02f;
        // Fixed steps in each frame: more than one when frames come slower than the physics rate.
        public static int StepsPerFrame = 1;
        public static TextWriter Out = Console.Out;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static (string name, Action build)[] scenes;
        internal static int level;
        static readonly List<(MonoBehaviour owner, IEnumerator routine, double until, int frame)> routines = new();
        static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly Dictionary<(Type, string), (MethodInfo method, bool takesArgument)> messages = new();
        static int pendingLevel = -1, frame;
        static double time;
        static bool building;

        // Starts afresh at the first scene of the build order.
        public static void Begin(params (string name, Action build)[] buildOrder)
        {
            foreach (var g in objects) g.destroyed = true;
            objects.Clear();
            routines.Clear();
            doomed.Clear();
            keys.Clear();
            Physics2D.touching.Clear();
            Time.timeScale = 1;
            StepsPerFrame = 1;
            time = frame = 0;
            scenes = buildOrder;
            Load(0);
        }

        // A prefab stays out of the scene: never found, updated or woken; only its clones live.
        public static GameObject Prefab(GameObject root)
        {
            foreach (var g in Tree(root)) objects.Remove(g);
            return root;
        }

        public static IEnumerable<GameObject> Live() => objects.Where(g => g.activeInHierarchy);

        public static void Press(KeyCode key, bool held)
        {
            if (held) keys.Add(key);
            else keys.Remove(key);
        }

        public static void Frame()
        {
            frame++;
            foreach (var b in Scripts(false))
            {
                b.started = true;
                if (Send(b, "Start") is IEnumerator routine) Run(b, routine);
            }
            var dt = Step * Time.timeScale;
            for (var step = 0; dt > 0 && step < StepsPerFrame; step++)
            {
                foreach (var b in Scripts(true)) Send(b, "FixedUpdate");
                Physics2D.Simulate();
            }
            foreach (var b in Scripts(true)) Send(b, "Update");
            time += dt * StepsPerFrame;
            foreach (var r in routines.ToList())
                if (r.frame < frame && time >= r.until - 1e-6)
                {
                    routines.Remove(r);
                    Run(r.owner, r.routine);
                }
            foreach (var g in doomed.SelectMany(Tree).ToList())
            {
                g.destroyed = true;
                objects.Remove(g);
            }
            foreach (var g in doomed) g.transform.Attach(null);
            doomed.Clear();
            if (pendingLevel >= 0) Load(pendingLevel);
            routines.RemoveAll(r => !r.owner);
        }

        internal static void LoadLater(int index) => pendingLevel = index;

        static void Load(int index)
        {
            pendingLevel = -1;
            foreach (var g in objects.Where(g => !Root(g).kept).ToList())
            {
                g.destroyed = true;
                objects.Remove(g);
            }
            level = index;
            building = true;
            scenes[index].build();
            building = false;
            // Every object of the scene exists before the first Awake.
            foreach (var g in objects.ToList()) Wake(g);
        }

        // Scripts that are live, woken and enabled: started ones, or those still waiting for Start.
        static List<MonoBehaviour> Scripts(bool started) =>
            Live().SelectMany(g => g.components.OfType<MonoBehaviour>())
                .Where(b => b.awoken && b.enabled && b.started == started).ToList();

        internal static void Wake(GameObject root)
        {
            if (building || !objects.Contains(root)) return;
            foreach (var g in Tree(root).Where(g => g.activeInHierarchy))
                foreach (var b in g.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
        }

        internal static IEnumerable<GameObject> Tree(GameObject root) =>
            new[] { root }.Concat(root.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        internal static GameObject ObjectOf(Object obj) => obj as GameObject ?? ((Component)obj).gameObject;

        internal static GameObject Root(GameObject g) => g.transform.parent is null ? g : Root(g.transform.parent.gameObject);

        // Calls a script's message by name, if it has it; an error in it is printed and the frame goes on.
        internal static object Send(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out var found))
            {
                var method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                messages[key] = found = (method, method?.GetParameters().Length > 0);
            }
            try
            {
                return found.method?.Invoke(b, found.takesArgument ? args : null);
            }
            catch (TargetInvocationException e)
            {
                Out.WriteLine("error in " + b.GetType().Name + "." + message + ": " + e.InnerException.Message);
                return null;
            }
        }

        // Runs a coroutine up to its next yield, then waits: WaitForSeconds in scaled game time,
        // anything else until the next frame. It ends with its object.
        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            try
            {
                if (!routine.MoveNext()) return;
            }
            catch (Exception e)
            {
                Out.WriteLine("error in " + owner.GetType().Name + " coroutine: " + e.Message);
                return;
            }
            // A yielded IEnumerator or any other value waits one frame here and is not run as a
            // nested coroutine, unlike Unity, which runs a yielded IEnumerator and resumes after
            // it ends.
            var wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
            routines.Add((owner, routine, time + wait, frame));
        }

        internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(ObjectOf(original), null, map);
            copy.name += "(Clone)";
            copy.transform.localPosition = position;
            copy.transform.eulerAngles = rotation.euler;
            // A field that points inside the original's tree points at the same part of the clone.
            foreach (var script in map.Values.OfType<MonoBehaviour>())
                for (var t = script.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = field.GetValue(script);
                        if (value is Object obj && map.TryGetValue(obj, out var mapped)) field.SetValue(script, mapped);
                        else if (value is Object[] array)
                        {
                            var copied = (Object[])array.Clone();
                            for (var i = 0; i < copied.Length; i++)
                                if (!(copied[i] is null) && map.TryGetValue(copied[i], out var item)) copied[i] = item;
                            field.SetValue(script, copied);
                        }
                    }
            Wake(copy);
            return map[original];
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
            copy.transform.Attach(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.eulerAngles = original.transform.eulerAngles;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                // Components are copied field by field, so an array or list of plain values, such
                // as a float[], stays shared between original and clone, unlike Unity's
                // Instantiate, which gives the clone its own copy.
                var part = component.Copy();
                part.gameObject = copy;
                if (part is MonoBehaviour script) script.awoken = script.started = false;
                copy.components.Add(part);
                map[component] = part;
            }
            foreach (var child in original.transform.children) Copy(child.gameObject, copy.transform, map);
            return copy;
        }

        internal static void Destroy(Object obj) => doomed.Add(ObjectOf(obj));
    }

    public static class Time
    {
        /// <summary>
        /// Only timeScale exists here; Unity's Time also gives deltaTime, time and more.
        /// </summary>
        public static float timeScale = 1;
    }

    /// <summary>
    /// Only C is defined here, unlike Unity's KeyCode, which names every key and button.
    /// </summary>
    public enum KeyCode { C }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.keys.Contains(key);
    }

    public static class Application
    {
        public static string loadedLevelName => Engine.scenes[Engine.level].name;
        public static int loadedLevel => Engine.level;

        // The load happens at the end of the frame.
        public static void LoadLevel(string name)
        {
            var index = Array.FindIndex(Engine.scenes, s => s.name == name);
            if (index < 0) Engine.Out.WriteLine("error: no scene named \"" + name + "\"");
            else Engine.LoadLater(index);
        }

        public static void LoadLevel(int index) => Engine.LoadLater(index);

        // There is no browser here: the address is printed.
        public static void OpenURL(string url) => Engine.Out.WriteLine("open " + url);
    }

    // Kept in PlayerPrefs.txt in the working directory, read back at the next run.
    public static class PlayerPrefs
    {
        const string File = "PlayerPrefs.txt";
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        static readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        static PlayerPrefs()
        {
            if (!System.IO.File.Exists(File)) return;
            foreach (var line in System.IO.File.ReadAllLines(File).Select(l => l.Split('\t')).Where(l => l.Length == 3))
                if (line[0] == "int") ints[line[1]] = int.Parse(line[2], CultureInfo.InvariantCulture);
                else strings[line[1]] = line[2];
        }

        public static int GetInt(string key) => ints.TryGetValue(key, out var value) ? value : 0;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static string GetString(string key) => strings.TryGetValue(key, out var value) ? value : "";
        public static void SetString(string key, string value) => strings[key] = value;

        public static void DeleteAll()
        {
            ints.Clear();
            strings.Clear();
        }

        /// <summary>
        /// Nothing is saved on quit here, unlike Unity, which writes PlayerPrefs when the
        /// application quits; Program.Main calls Save once the input ends.
        /// </summary>
        public static void Save() => System.IO.File.WriteAllLines(File,
            ints.Select(p => "int\t" + p.Key + "\t" + p.Value.ToString(CultureInfo.InvariantCulture))
                .Concat(strings.Select(p => "string\t" + p.Key + "\t" + p.Value)));
    }
}
