// Stand-in for the Unity engine (UnityEngine): not the engine, only the members the scripts call,
// plus the frame call that the example and the tests make in place of the engine's loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; } = new Transform();
        readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform.gameObject = this;
        }

        public GameObject gameObject => this;

        /// <summary>Shown: this object and every parent are active.</summary>
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);

        /// <summary>Calls the named method, public or private, on every component that has it.</summary>
        public void SendMessage(string methodName)
        {
            // A message that no component can receive is silently ignored here, while Unity, by
            // default, logs an error that the message has no receiver.
            foreach (Component component in components.ToArray())
                component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(component, null);
        }
    }

    public class Transform
    {
        public GameObject gameObject { get; internal set; }
        public Transform parent { get; private set; }

        public void SetParent(Transform p) => parent = p;
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
    }

    public class MonoBehaviour : Component
    {
        class Routine
        {
            public IEnumerator body;
            public DateTime due;
            public int frame;
        }

        static readonly List<Routine> routines = new List<Routine>();
        static int frameCount;

        /// <summary>Runs the routine at once up to its first yield, as the engine does.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Advance(new Routine { body = routine });
        }

        /// <summary>One frame: resumes every routine whose wait is over.</summary>
        public static void RunFrame()
        {
            frameCount++;
            foreach (Routine routine in routines.ToArray())
            {
                if (routine.frame < frameCount && routine.due <= DateTime.UtcNow)
                {
                    routines.Remove(routine);
                    Advance(routine);
                }
            }
        }

        static void Advance(Routine routine)
        {
            if (!routine.body.MoveNext())
                return;
            WaitForSeconds wait = routine.body.Current as WaitForSeconds;
            // The wait is measured in wall-clock time, while Unity's WaitForSeconds counts scaled
            // game time.
            routine.due = wait == null ? DateTime.MinValue : DateTime.UtcNow.AddSeconds(wait.seconds);
            routine.frame = frameCount;
            routines.Add(routine);
        }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }

        public static Color green => new Color(0, 1, 0);
        public static Color red => new Color(1, 0, 0);
    }

    public class AudioClip
    {
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static int seed
        {
            set { generator = new System.Random(value); }
        }

        /// <summary>
        /// The result lies in [0, 1), never 1, while Unity's Random.value can also return 1.
        /// </summary>
        public static float value => (float)generator.NextDouble();

        public static int Range(int min, int max) => generator.Next(min, max);
    }

    public static class Mathf
    {
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    }

    public static class WWW
    {
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
    }

    public enum RuntimePlatform
    {
        LinuxPlayer
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        /// <summary>
        /// The value is fixed in this stub, while Unity returns the version set in the project's
        /// player settings.
        /// </summary>
        public static string version => "1.0";
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        /// <summary>The setting UNITY_PERSISTENT_DATA_PATH moves it.</summary>
        public static string persistentDataPath =>
            Directory.CreateDirectory(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ricercare")).FullName;

        /// <summary>
        /// This is a writable field so that the example's offline and online commands can set it;
        /// in Unity the property is read-only.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void Quit() => Environment.Exit(0);
    }

    /// <summary>Kept as key=value lines in a file in persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Load()
        {
            Dictionary<string, string> prefs = new Dictionary<string, string>();
            if (File.Exists(FilePath))
                foreach (string line in File.ReadAllLines(FilePath))
                    prefs[Uri.UnescapeDataString(line.Substring(0, line.IndexOf('=')))] = Uri.UnescapeDataString(line.Substring(line.IndexOf('=') + 1));
            return prefs;
        }

        public static bool HasKey(string key) => Load().ContainsKey(key);

        public static string GetString(string key) => Load().TryGetValue(key, out string value) ? value : string.Empty;

        /// <summary>
        /// Every call rewrites the file at once, while Unity keeps changes in memory until Save is
        /// called or the application quits.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Load();
            prefs[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in prefs)
                lines.Add(Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value));
            File.WriteAllLines(FilePath, lines);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = string.Empty;
    }

    public class InputField : Component
    {
        public string text = string.Empty;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }

    public class Image : Component
    {
        public Color color = new Color(1, 1, 1);
    }
}
