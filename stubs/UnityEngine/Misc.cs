// Stand-in for the rest of UnityEngine the game calls: Debug, Application, Screen, Camera,
// PlayerPrefs (a JSON file), Resources (shipped PNGs), JsonUtility (System.Text.Json),
// renderers, colliders, audio and canvases. Plain replacements, not Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("ERROR: " + message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogException(Exception e) { LogError(e); }
        /// <summary>
        /// This only logs a line, whereas Unity's Debug.Break pauses the editor.
        /// </summary>
        public static void Break() { Log("Debug.Break"); }
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        /// <summary>Settable here; the default is a device build.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool quitRequested { get; private set; }
        /// <summary>
        /// This only records the request and the process keeps running, whereas Unity's Quit ends
        /// the player.
        /// </summary>
        public static void Quit() { quitRequested = true; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() { return Environment.StackTrace; }
    }

    public class Sprite : Object { }

    public static class Resources
    {
        /// <summary>A Sprite named after the file when Resources/path.png ships beside the build.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            // Any type but Sprite gives null here, whereas Unity's Resources.Load returns an asset
            // of any type.
            if (typeof(T) != typeof(Sprite) || !File.Exists(file)) return null;
            return (T)(Object)new Sprite { name = Path.GetFileName(path) };
        }
    }

    public static class JsonUtility
    {
        static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
    }

    /// <summary>Kept in a JSON file that survives runs; FilePath can point elsewhere.</summary>
    public static class PlayerPrefs
    {
        public static string FilePath = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".cpb-playerprefs.json");

        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string storePath;

        /// <summary>The file is read once for each place it is kept in.</summary>
        static Store Read()
        {
            if (storePath != FilePath)
            {
                store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                storePath = FilePath;
            }
            return store;
        }

        static void Write(Action<Store> change)
        {
            change(Read());
            File.WriteAllText(FilePath, JsonSerializer.Serialize(store));
        }

        public static int GetInt(string key, int defaultValue = 0) { return Read().ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return Read().floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Read().strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Write(s => s.ints[key] = value); }
        public static void SetFloat(string key, float value) { Write(s => s.floats[key] = value); }
        public static void SetString(string key, string value) { Write(s => s.strings[key] = value); }
        public static void DeleteAll()
        {
            if (File.Exists(FilePath)) File.Delete(FilePath);
            storePath = null;
        }
        /// <summary>
        /// This has nothing to do because every Set call has already rewritten the file. Unity
        /// writes preferences to disk on Save or on quit.
        /// </summary>
        public static void Save() { }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Unity returns the first enabled camera tagged MainCamera, but this stub does not check
        /// that the Camera component is enabled.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineLoop.objects)
                    if (go.tag == "MainCamera" && go.activeInHierarchy && !go.isDestroyed && go.GetComponent<Camera>() != null) return go.GetComponent<Camera>();
                return null;
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool isPlaying;
        public int playCount;

        public void Play()
        {
            isPlaying = true;
            playCount++;
            Debug.Log("Sound " + name + " at volume " + volume);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
    }

    public class BoxCollider2D : Behaviour { }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasRenderer : Component
    {
        public void SetAlpha(float alpha) { }
    }

    public class AsyncOperation
    {
        public virtual bool isDone { get; }
    }
}
