// Stand-in for the Unity player: the frame loop, scenes, coroutines, a plain physics step, input, the
// immediate-mode GUI, time, the screen, PlayerPrefs and Application. The game's start drives it through
// Engine: it registers the scene builders, feeds the input, runs the frames and reads what each one shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const int FramesPerSecond = 60;
        const float Gravity = -9.81f;

        sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int resume;
        }

        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(GameObject obj, int frame)> doomed = new List<(GameObject, int)>();
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
        static int colliders;
        internal static string levelToLoad;
        static int frame;

        public static string level { get; private set; }
        public static bool quit { get; internal set; }
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        // Sounds played, levels loaded and Game Center calls, as they happen.
        public static Action<string> Reported;

        // The input of the coming frame, as the start feeds it: keys held, keys pressed this frame,
        // a click and a touch in the GUI's 960 x 640 space (top left origin), the device's tilt.
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        public static Vector2? click, touch;
        public static Vector3 tilt;

        // What the last frame showed, and in which scene: GUI labels, buttons and textures, then shown
        // GUITextures and GUITexts.
        public static readonly List<string> shown = new List<string>();
        public static string shownLevel { get; private set; }

        public static void Reset()
        {
            builders.Clear();
            scene.Clear();
            routines.Clear();
            doomed.Clear();
            touching.Clear();
            keys.Clear();
            keysDown.Clear();
            shown.Clear();
            levelToLoad = level = null;
            frame = 0;
            quit = false;
            platform = RuntimePlatform.LinuxPlayer;
            click = touch = null;
            tilt = Vector3.zero;
            GUI.color = Color.white;
            Random.source = new System.Random(1);
        }

        public static void AddScene(string name, Action build) { builders[name] = build; }

        // Takes a template out of the scene: it is found by no search and plays no part until instantiated.
        public static GameObject Prefab(GameObject template)
        {
            scene.Remove(template);
            return template;
        }

        internal static void Report(string text) { Reported?.Invoke(text); }

        // Ends the current scene (its objects and their coroutines) and builds the named one.
        public static void Load(string name)
        {
            foreach (var obj in scene.ToArray()) Remove(obj);
            doomed.Clear();
            touching.Clear();
            level = name;
            Report("load " + name);
            builders[name]();
            foreach (var obj in scene.ToArray()) Awake(obj);
        }

        /// <summary>
        /// Runs Start, Update, the due coroutines, the physics step with its OnCollisionEnter and
        /// OnTriggerEnter, then OnGUI once. Unity steps physics before Update and may call OnGUI
        /// several times a frame.
        /// </summary>
        public static void Frame()
        {
            frame++;
            var behaviours = scene.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in behaviours)
            {
                if (behaviour.started) continue;
                behaviour.started = true;
                Call(behaviour, "Start", null);
            }
            foreach (var behaviour in behaviours) Call(behaviour, "Update", null);
            foreach (var routine in routines.ToArray())
                if (routine.resume <= frame && routines.Contains(routine)) Step(routine);
            Physics();
            shown.Clear();
            shownLevel = level;
            foreach (var behaviour in behaviours) Call(behaviour, "OnGUI", null);
            foreach (var obj in scene)
            {
                var guiTexture = obj.GetComponent<GUITexture>();
                if (guiTexture != null && guiTexture.texture != null) shown.Add("image " + guiTexture.texture.name);
                if (obj.guiText != null) shown.Add("text " + obj.guiText.text);
            }
            keysDown.Clear();
            click = touch = null;
            foreach (var due in doomed.ToArray())
            {
                if (due.frame > frame) continue;
                doomed.Remove(due);
                Remove(due.obj);
            }
            if (levelToLoad == null) return;
            string next = levelToLoad;
            levelToLoad = null;
            Load(next);
        }

        // Calls a message method of a script if it has one; one that returns IEnumerator runs as a coroutine.
        internal static void Call(MonoBehaviour behaviour, string name, object value)
        {
            var key = (behaviour.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo method))
                methods[key] = method = key.Item1.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return;
            object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
            if (method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator routine)
                StartCoroutine(behaviour, routine);
        }

        static void Awake(GameObject obj)
        {
            foreach (var behaviour in obj.components.OfType<MonoBehaviour>().ToArray()) Call(behaviour, "Awake", null);
        }

        internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            foreach (var component in original.components)
            {
                if (component is Transform) continue;
                var copied = component.Copy();
                copied.gameObject = copy;
                copy.components.Add(copied);
            }
            copy.transform.localScale = original.transform.localScale;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Awake(copy);
            return copy;
        }

        internal static void Destroy(GameObject obj, float t) { doomed.Add((obj, frame + Frames(t))); }

        internal static bool Going(GameObject obj) { return doomed.Exists(due => due.obj == obj && due.frame <= frame); }

        static void Remove(GameObject obj)
        {
            scene.Remove(obj);
            routines.RemoveAll(r => r.owner.gameObject == obj);
        }

        static int Frames(float seconds) { return (int)Math.Ceiling(seconds * FramesPerSecond - 0.001); }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) { Step(new Routine { owner = owner, body = body }); }

        // Runs a coroutine to its next yield: null waits a frame, WaitForSeconds its time.
        static void Step(Routine routine)
        {
            routines.Remove(routine);
            if (!routine.body.MoveNext()) return;
            var wait = routine.body.Current as WaitForSeconds;
            routine.resume = frame + (wait == null ? 1 : Math.Max(1, Frames(wait.seconds)));
            routines.Add(routine);
        }

        // Moves the bodies by their velocity under gravity, stopping a move that would overlap a solid box,
        // and sends OnCollisionEnter or OnTriggerEnter once for each pair of boxes that begins to touch.
        static void Physics()
        {
            var boxes = scene.Select(o => o.GetComponent<BoxCollider>()).Where(b => b != null).ToList();
            var inScene = new HashSet<BoxCollider>(boxes);
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            foreach (var obj in scene.ToArray())
            {
                var body = obj.rigidbody;
                if (body == null || body.isKinematic) continue;
                body.velocity.y += Gravity * Time.deltaTime;
                Vector3 target = obj.transform.position + body.velocity * Time.deltaTime;
                var box = obj.GetComponent<BoxCollider>();
                var hits = box == null || box.isTrigger ? new List<BoxCollider>()
                    : boxes.FindAll(other => other != box && !other.isTrigger && box.Overlaps(target, other));
                if (hits.Count == 0) obj.transform.position = target;
                else body.velocity = Vector3.zero;
                foreach (var hit in hits) now.Add(Pair(box, hit));
            }
            foreach (var box in boxes)
            {
                Vector3 center = box.transform.position, size = box.Extent;
                if (center.Equals(box.seenCenter) && size.Equals(box.seenSize)) continue;
                box.seenCenter = center;
                box.seenSize = size;
                foreach (var other in boxes)
                    if (other != box && box.Overlaps(center, other)) now.Add(Pair(box, other));
            }
            // a body that rests on a box stays in touch with it while it settles
            foreach (var pair in touching)
                if (inScene.Contains(pair.Item1) && inScene.Contains(pair.Item2) && pair.Item1.Overlaps(pair.Item1.transform.position, pair.Item2, 1)) now.Add(pair);
            foreach (var pair in now)
                if (!touching.Contains(pair)) Contact(pair.Item1, pair.Item2);
            touching = now;
        }

        static (BoxCollider, BoxCollider) Pair(BoxCollider a, BoxCollider b)
        {
            if (a.id == 0) a.id = ++colliders;
            if (b.id == 0) b.id = ++colliders;
            return a.id < b.id ? (a, b) : (b, a);
        }

        static void Contact(BoxCollider a, BoxCollider b)
        {
            if (a.isTrigger || b.isTrigger)
            {
                a.gameObject.SendMessage("OnTriggerEnter", b);
                b.gameObject.SendMessage("OnTriggerEnter", a);
                return;
            }
            a.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = b.gameObject });
            b.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = a.gameObject });
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at a sixtieth of a second, where Unity gives the length of the last frame.
        /// </summary>
        public static float deltaTime { get { return 1f / Engine.FramesPerSecond; } }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 960 x 640 screen, where Unity gives the size of the window or display.
        /// </summary>
        public static int width { get { return 960; } }
        public static int height { get { return 640; } }
    }

    public enum RuntimePlatform
    {
        OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer, WindowsEditor,
        IPhonePlayer, XBOX360, PS3, Android, NaCl, LinuxPlayer, FlashPlayer, WiiPlayer
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return Engine.platform; } }

        // The scene ends at the end of this frame and the named one is built.
        public static void LoadLevel(string name) { Engine.levelToLoad = name; }

        public static void Quit()
        {
            Engine.quit = true;
            Engine.Report("quit");
        }
    }

    public enum KeyCode { Space, Escape, UpArrow, DownArrow, LeftArrow, RightArrow }

    public enum TouchPhase { Began }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        public static Vector3 acceleration { get { return Engine.tilt; } }
        /// <summary>
        /// At most one touch, where Unity counts every finger on the screen.
        /// </summary>
        public static int touchCount { get { return Engine.touch == null ? 0 : 1; } }

        public static bool GetKey(KeyCode key) { return Engine.keys.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }

        /// <summary>
        /// Only "Jump", bound to Space, is ever down here. Unity reads any button set up in its
        /// input settings.
        /// </summary>
        public static bool GetButtonDown(string buttonName) { return buttonName == "Jump" && GetKeyDown(KeyCode.Space); }

        // Touches are in screen space, whose origin is the bottom left.
        public static Touch GetTouch(int index)
        {
            Vector2 at = Engine.touch.Value;
            return new Touch { phase = TouchPhase.Began, position = new Vector2(at.x, Screen.height - at.y) };
        }
    }

    public static class GUI
    {
        public static Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, 1));
        public static Color color = Color.white;

        public static void Label(Rect position, string text, GUIStyle style) { Engine.shown.Add("label " + text); }

        public static void DrawTexture(Rect position, Texture2D image) { Engine.shown.Add("texture " + image.name); }

        public static bool Button(Rect position, Texture2D image, GUIStyle style) { return Button(position, image.name, style); }

        // True when this frame's click, in screen space, falls inside the rect scaled by the GUI matrix.
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Engine.shown.Add(("button " + text).TrimEnd());
            if (Engine.click == null) return false;
            float x = Engine.click.Value.x / matrix.scale.x, y = Engine.click.Value.y / matrix.scale.y;
            return x >= position.x && x < position.x + position.width && y >= position.y && y < position.y + position.height;
        }
    }

    // Kept in a plain text file, one "key=value" a line: PLAYERPREFS_PATH names it, else the user's
    // application data folder holds it. Read at each call, so that a new run finds what the last one saved.
    public static class PlayerPrefs
    {
        static string FilePath
        {
            get
            {
                return Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "PlayerPrefs.txt");
            }
        }

        static Dictionary<string, int> Read()
        {
            if (!File.Exists(FilePath)) return new Dictionary<string, int>();
            return File.ReadLines(FilePath).Select(line => line.Split('='))
                .ToDictionary(pair => pair[0], pair => int.Parse(pair[1]));
        }

        public static int GetInt(string key) { return Read().TryGetValue(key, out int value) ? value : 0; }

        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, prefs.Select(pair => pair.Key + "=" + pair.Value));
        }
    }
}
