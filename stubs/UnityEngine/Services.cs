// Stand-in for the Unity engine's services: Time, Input, Screen, Application, PlayerPrefs,
// Resources, Debug, RenderSettings and the Android bridge, written from the calls the game's
// scripts make. The host program sets the input and the PlayerPrefs file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public static class Time
    {
        public static float deltaTime => Engine.inFixedStep ? Engine.FixedTime : Engine.FrameTime;
        /// <summary>
        /// The raw frame time is returned here, while Unity's smoothDeltaTime is a smoothed average
        /// of recent frames.
        /// </summary>
        public static float smoothDeltaTime => Engine.FrameTime;
    }

    public enum KeyCode { None, Escape, LeftArrow, RightArrow }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> heldLastFrame = new HashSet<KeyCode>();
        public static Vector3 acceleration;
        public static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition;
        public static bool mouseButton;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldLastFrame.Contains(key);
        /// <summary>
        /// Only the left button (0) can be down here, and any other index gives false.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseButton;

        /// <summary>The host holds or releases a key.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) held.Add(key);
            else held.Remove(key);
        }

        internal static void EndFrame()
        {
            heldLastFrame.Clear();
            heldLastFrame.UnionWith(held);
        }

        internal static void Reset()
        {
            held.Clear();
            heldLastFrame.Clear();
            acceleration = Vector3.zero;
            touches = new Touch[0];
            mousePosition = Vector3.zero;
            mouseButton = false;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1280 by 720, unlike Unity, which reports the real screen or window.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public enum SystemLanguage { English, German, French, Spanish, Portuguese, Italian, Unknown }

    public static class Application
    {
        public static int targetFrameRate;

        /// <summary>The English name of the machine's UI language, Unknown where none fits.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                var culture = CultureInfo.CurrentUICulture;
                while (!culture.IsNeutralCulture && culture.Parent != culture) culture = culture.Parent;
                return Enum.TryParse(culture.EnglishName, out SystemLanguage l) ? l : SystemLanguage.Unknown;
            }
        }

        public static void Quit() => Engine.QuitRequested = true;
    }

    /// <summary>There is no Java here: every call fails, as it does off Android.</summary>
    public class AndroidJavaObject
    {
        public T Call<T>(string method, params object[] args) => throw new InvalidOperationException("No Java runtime");
        public T CallStatic<T>(string method, params object[] args) => throw new InvalidOperationException("No Java runtime");
        public T GetStatic<T>(string field) => throw new InvalidOperationException("No Java runtime");
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) => throw new InvalidOperationException("No Java runtime");
    }

    public static class RenderSettings
    {
        public static bool fog;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Kept in memory; with a file set by the host, read from it and written as it changes.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;
        static bool dirty;

        public static void Open(string path)
        {
            values.Clear();
            file = path;
            if (!File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
            }
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));

        static void Set(string key, string value)
        {
            values[key] = value;
            dirty = true;
        }

        public static void Flush()
        {
            if (!dirty || file == null) return;
            File.WriteAllLines(file, values.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + "=" + p.Value));
            dirty = false;
        }

        internal static void Reset()
        {
            values.Clear();
            file = null;
            dirty = false;
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes;
    }

    public static class Resources
    {
        /// <summary>Reads Resources/&lt;path&gt;.xml beside the build output.</summary>
        public static Object Load(string path)
        {
            // Only an .xml file under Resources beside the program is found, and always as a
            // TextAsset; Unity loads any asset type from Resources folders in the build.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".xml");
            return File.Exists(file) ? new TextAsset { name = path, bytes = File.ReadAllBytes(file) } : null;
        }
    }
}
