// Stand-in for the Unity engine, written for this project: the plain object model, life cycle,
// coroutines, frames, scenes, PlayerPrefs, camera, maths and textures that the game's scripts use.
// It renders nothing; audio only records what plays. Host holds the part the Unity player plays.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using StbImageSharp;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    /// <summary>The host's part: the scenes it lists by name, prefab assets and the frame loop.</summary>
    public static class Host
    {
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static int frameCount;
        static List<GameObject> loading;

        internal static bool Loading => loading != null;

        /// <summary>A prefab: an asset outside the scene, copied into it by Instantiate.</summary>
        public static GameObject Prefab()
        {
            GameObject prefab = new GameObject();
            scene.Remove(prefab);
            return prefab;
        }

        internal static void Created(GameObject gameObject)
        {
            scene.Add(gameObject);
            loading?.Add(gameObject);
        }

        /// <summary>Builds the named scene, then wakes its active objects, as a scene load does.</summary>
        internal static void Build(string sceneName)
        {
            loading = new List<GameObject>();
            Scenes[sceneName]();
            List<GameObject> built = loading;
            loading = null;
            foreach (GameObject gameObject in built.Where(g => g.activeInHierarchy))
                gameObject.Enable();
        }

        /// <summary>Runs one frame: Start where due, Update, then the coroutines.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            frameCount++;
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (!behaviour.started && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (behaviour.gameObject.activeInHierarchy)
                    behaviour.Send("Update");
            }
            foreach (Routine routine in routines.ToArray())
            {
                if (!routines.Contains(routine) || routine.frame == frameCount)
                    continue;
                routine.wait -= deltaTime;
                if (routine.wait <= 1e-4f)
                    routine.Step();
            }
        }
    }

    internal class Routine
    {
        internal GameObject owner;
        internal IEnumerator body;
        internal float wait;
        internal int frame;

        internal void Step()
        {
            frame = Host.frameCount;
            if (!body.MoveNext())
            {
                Host.routines.Remove(this);
                return;
            }
            wait = body.Current is WaitForSeconds seconds ? seconds.seconds : 0f;
        }
    }

    public class Object
    {
        internal bool destroyed;

        public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;

        /// <summary>
        /// The rotation argument is ignored, and the copy is always active and woken, unlike Unity,
        /// which applies the rotation and gives the copy the original's active state.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject();
            copy.transform.position = position;
            foreach (Component component in original.components.Skip(1))
                copy.Attach(component.Copy());
            copy.Enable();
            return copy;
        }

        /// <summary>
        /// Only OnDestroy is sent here, unlike Unity, which sends OnDisable to enabled scripts
        /// first.
        /// </summary>
        public static void DestroyImmediate(GameObject obj)
        {
            foreach (MonoBehaviour behaviour in obj.Behaviours.Where(b => b.awoken))
                behaviour.Send("OnDestroy");
            Host.routines.RemoveAll(r => r.owner == obj);
            Host.scene.Remove(obj);
            obj.destroyed = true;
        }

        /// <summary>The components of type T on active scene objects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Component =>
            Host.scene.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject()
        {
            transform = (Transform)Attach(new Transform());
            Host.Created(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && Host.scene.Contains(this);
        internal MonoBehaviour[] Behaviours => components.OfType<MonoBehaviour>().ToArray();

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal void Enable()
        {
            foreach (MonoBehaviour behaviour in Behaviours)
                behaviour.Enable();
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = (T)Attach(new T());
            if (component is MonoBehaviour behaviour && activeInHierarchy && !Host.Loading)
                behaviour.Enable();
            return component;
        }

        /// <summary>
        /// Turning an object off stops its coroutines but sends no OnDisable, unlike Unity, which
        /// calls OnDisable on its enabled scripts.
        /// </summary>
        public void SetActive(bool value)
        {
            if (value == activeSelf)
                return;
            activeSelf = value;
            if (!Host.scene.Contains(this) || Host.Loading)
                return;
            if (value)
                Enable();
            else
                Host.routines.RemoveAll(r => r.owner == this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>A field-by-field copy, as Instantiate makes it.</summary>
        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        internal override Component Copy()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Copy();
            copy.awoken = copy.started = false;
            return copy;
        }

        internal void Enable()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            Send("OnEnable");
        }

        /// <summary>Calls a life-cycle method by name, where the script has one.</summary>
        internal void Send(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

        /// <summary>Runs the routine to its first yield now, the rest in later frames.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Routine running = new Routine { owner = gameObject, body = routine };
            Host.routines.Add(running);
            running.Step();
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// A fixed folder beside the program, unlike Unity, which uses a per-platform user data
        /// folder.
        /// </summary>
        public static string persistentDataPath => Path.Combine(AppContext.BaseDirectory, "persistent");
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size, unlike Unity, which reports the real screen or window.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    /// <summary>Saved in a file under persistentDataPath, so a later start sees the values.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Prefs => prefs ??= File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;
        public static string GetString(string key) => Prefs.TryGetValue(key, out string value) ? value : "";
        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        /// <summary>
        /// Each set is written to the file at once, unlike Unity, which keeps changes in memory
        /// until Save or quitting.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
            Save();
        }

        static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Prefs.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public class Camera : Component
    {
        public Color backgroundColor;
        const float orthographicSize = 5f;

        /// <summary>
        /// Returns the first camera on an active object whatever its tag, unlike Unity, which looks
        /// for an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault();

        /// <summary>Orthographic: the viewport spans twice the size in height, times the aspect in width.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 point)
        {
            float height = 2f * orthographicSize, width = height * Screen.width / Screen.height;
            Vector3 origin = transform.position;
            return new Vector3(origin.x + (point.x - 0.5f) * width, origin.y + (point.y - 0.5f) * height, origin.z + point.z);
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0f, 0f);
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? new Vector2(x / magnitude, y / magnitude) : zero;

        public static float Distance(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y).magnitude;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(float d, Vector2 a) => new Vector2(d * a.x, d * a.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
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
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static int Abs(int value) => Math.Abs(value);
    }

    public static class Random
    {
        static System.Random source = new System.Random();

        public static float value => (float)source.NextDouble();
        public static void InitState(int seed) => source = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => source.Next(minInclusive, maxExclusive);
        /// <summary>
        /// The maximum is never returned, because NextDouble stays below 1, unlike Unity, whose
        /// float Range includes the maximum.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)source.NextDouble() * (maxInclusive - minInclusive);
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { ARGB32 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Decodes PNG or JPG bytes and takes the image's size; false when they aren't an image.</summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                // Only the size is kept and no pixels are stored, unlike Unity, which loads the
                // image into the texture.
                ImageResult image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
                width = image.Width;
                height = image.Height;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public class AudioClip : Object { }

    /// <summary>Audio is a device: the source only records what it plays.</summary>
    public class AudioSource : Component
    {
        public readonly List<AudioClip> played = new List<AudioClip>();
        public AudioClip clip;
        public bool loop;

        /// <summary>
        /// Stays true until Stop, even for a clip that does not loop, unlike Unity, where it turns
        /// false when the clip ends.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            played.Add(clip);
        }

        public void Stop() => isPlaying = false;
        /// <summary>
        /// The volume scale is ignored, and the clip is only recorded.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) => played.Add(clip);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Additive }

    /// <summary>Scenes are the builders that the host lists in Host.Scenes.</summary>
    public static class SceneManager
    {
        /// <summary>
        /// Loads at once and destroys every object first, unlike Unity, which finishes a LoadScene
        /// in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject gameObject in Host.scene.ToArray())
                Object.DestroyImmediate(gameObject);
            Host.Build(sceneName);
        }

        /// <summary>Builds the scene beside the loaded ones; the load is done when it returns.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // The mode is ignored and the build is finished before the call returns, unlike Unity,
            // which loads asynchronously over later frames.
            Host.Build(sceneName);
            return new AsyncOperation { isDone = true };
        }
    }
}
