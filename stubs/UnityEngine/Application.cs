// Stand-in for the Unity engine (UnityEngine.dll): application, logging, preferences, resources and the small value types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static LogCallback logCallback;
        static LogCallback logCallbackThreaded;

        /// <summary>Set by the host driver; the editor on Windows unless it says otherwise.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;

        public static bool isEditor
        {
            get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor; }
        }

        public static string temporaryCachePath
        {
            get { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "UnityTemporaryCache")).FullName; }
        }

        public static void Quit()
        {
            // Unity ignores Quit in the editor, but this stub ends the host's run whatever
            // platform says, so the program ends even as WindowsEditor.
            Host.Quit();
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            logCallback = handler;
        }

        public static void RegisterLogCallbackThreaded(LogCallback handler)
        {
            logCallbackThreaded = handler;
        }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            Console.WriteLine(type == LogType.Log ? condition : type + ": " + condition);
            // Unity calls the main-thread callback only on the main thread, while this stub calls
            // both callbacks at once on whichever thread logged.
            logCallback?.Invoke(condition, stackTrace, type);
            logCallbackThreaded?.Invoke(condition, stackTrace, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Application.Log(message?.ToString(), "", LogType.Log);
        }

        public static void LogWarning(object message)
        {
            Application.Log(message?.ToString(), "", LogType.Warning);
        }

        public static void LogError(object message)
        {
            Application.Log(message?.ToString(), Environment.StackTrace, LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }

        // The editor pauses; here there is nothing to pause.
        public static void Break()
        {
            Console.WriteLine("Debug.Break");
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// The values live only in memory and are gone when the process ends, while Unity's
        /// PlayerPrefs are saved to disk between runs.
        /// </summary>
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue)
        {
            lock (values)
                return values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            lock (values)
                values[key] = value ?? "";
        }

        public static void DeleteKey(string key)
        {
            lock (values)
                values.Remove(key);
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(bytes); }
        }
    }

    public static class Resources
    {
        /// <summary>Reads Assets/Resources/&lt;path&gt;.* under the current directory, as the editor does.</summary>
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine("Assets", "Resources", path);
            var found = Directory.Exists(Path.GetDirectoryName(file))
                ? Directory.GetFiles(Path.GetDirectoryName(file), Path.GetFileName(file) + ".*").FirstOrDefault()
                : null;
            // Any type other than TextAsset gives null here, while Unity also loads other kinds of
            // asset.
            if (found == null || typeof(T) != typeof(TextAsset))
                return null;
            return (T)(Object)new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(found) };
        }
    }

    public static class SystemInfo
    {
        public static string deviceName
        {
            get { return Environment.MachineName; }
        }

        public static string deviceUniqueIdentifier
        {
            get { return "device-" + Environment.MachineName.ToLowerInvariant(); }
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            lock (random)
                return random.Next(min, max);
        }
    }

    public static class Screen
    {
        public static int width
        {
            // The size is fixed at 1280 by 720 in this stub, while Unity reports the size of the
            // real screen or window.
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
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
    }
}
