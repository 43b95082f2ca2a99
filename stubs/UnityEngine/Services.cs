// Stand-in for the Unity engine: time, input, logging, the application, saved settings,
// resources and coroutine yields.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using StbImageSharp;

namespace UnityEngine
{
    /// <summary>One fixed step of 0.02 s a frame keeps runs repeatable.</summary>
    public static class Time
    {
        public static float deltaTime
        {
            get { return 0.02f; }
        }

        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>A press, a release or a key counts in the frame that follows it.</summary>
    public static class Input
    {
        internal static Vector3 mouse;
        internal static bool pressed;
        internal static bool released;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static Touch[] touchList = new Touch[0];

        internal static void EndFrame()
        {
            pressed = false;
            released = false;
            keys.Clear();
        }

        public static Vector3 mousePosition
        {
            get { return mouse; }
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 is tracked, so buttons 1 and 2 always give false, unlike Unity, which
            // reports the right and middle buttons too.
            return button == 0 && pressed;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && released;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static int touchCount
        {
            get { return touchList.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])touchList.Clone(); }
        }

        public static Touch GetTouch(int index)
        {
            return touchList[index];
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild
        {
            // Always true here, while Unity gives true only in the editor or a development build.
            get { return true; }
        }

        public static void Log(object message)
        {
            // Writes to standard output instead of Unity's log and console window.
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("[Error] " + message);
        }
    }

    public static class Application
    {
        public static string version
        {
            get
            {
                var assembly = Assembly.GetEntryAssembly();
                var informational = assembly?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
                // Takes the entry assembly's informational version with anything after '+'
                // dropped, else its assembly version, else "0"; Unity instead returns the version
                // set in the player settings.
                return informational?.Split('+')[0] ?? assembly?.GetName().Version?.ToString() ?? "0";
            }
        }

        public static void Quit()
        {
            // Only sets a flag on Host, where Unity shuts the player down.
            Host.QuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width
        {
            // Fixed at 1280 by 720, while Unity reports the real window or screen size.
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }
    }

    /// <summary>Kept in a file beside the running program.</summary>
    public static class PlayerPrefs
    {
        static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (File.Exists(path))
                    {
                        foreach (var parts in File.ReadAllLines(path).Select(line => line.Split('\t')).Where(parts => parts.Length == 2))
                        {
                            values[parts[0]] = int.Parse(parts[1]);
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            File.WriteAllLines(path, Values.Select(pair => pair.Key + "\t" + pair.Value));
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class Texture2D : Object
    {
        readonly Color[] pixels;

        internal Texture2D(ImageResult image)
        {
            width = image.Width;
            height = image.Height;
            pixels = new Color[width * height];
            // Row 0 is the image's bottom row.
            for (var row = 0; row < height; row++)
            {
                for (var col = 0; col < width; col++)
                {
                    var i = ((height - 1 - row) * width + col) * 4;
                    var d = image.Data;
                    pixels[row * width + col] = new Color(d[i] / 255f, d[i + 1] / 255f, d[i + 2] / 255f, d[i + 3] / 255f);
                }
            }
        }

        public int width { get; }
        public int height { get; }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }
    }

    /// <summary>Reads name.txt or name.png from the Resources folder beside the running program.</summary>
    public static class Resources
    {
        public static Object Load(string name)
        {
            var basePath = Path.Combine(AppContext.BaseDirectory, "Resources", name);
            if (File.Exists(basePath + ".txt"))
            {
                return new TextAsset(File.ReadAllText(basePath + ".txt")) { name = name };
            }
            if (File.Exists(basePath + ".png"))
            {
                return new Texture2D(ImageResult.FromMemory(File.ReadAllBytes(basePath + ".png"), ColorComponents.RedGreenBlueAlpha)) { name = name };
            }
            return null;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
        internal Coroutine awaited;
        internal int readyFrame;
        internal float readyTime;
        internal bool done;
        internal int doneFrame;
    }
}
