// Stand-in for the Unity engine's platform services: Application, Debug (both write to Engine.Log),
// PlayerPrefs (a JSON file in the persistent folder), SystemInfo, Social (a sign-in stand-in),
// Resources/TextAsset/ScriptableObject (assets read from Resources/ beside the program), WWW (local
// files only). Settings: TILES_DATA_DIR, TILES_DEVICE_ID (see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// Always false in this stub, unlike Unity, which returns true when the game runs inside
        /// the Editor.
        /// </summary>
        public static bool isEditor => false;

        public static string persistentDataPath
        {
            get
            {
                var d = Environment.GetEnvironmentVariable("TILES_DATA_DIR");
                if (string.IsNullOrEmpty(d))
                    d = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".music-tiles");
                Directory.CreateDirectory(d);
                return d;
            }
        }

        /// <summary>
        /// Only logs the url in this stub, while Unity opens it in the system's browser or matching
        /// app.
        /// </summary>
        public static void OpenURL(string url) => Engine.Log.Add("OpenURL: " + url);

        public static void Quit()
        {
            Engine.Log.Add("Quit");
            // Only logs and raises this flag in this stub, while Unity closes the running player
            // itself.
            Engine.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log.Add(message == null ? "Null" : message.ToString());
        /// <summary>
        /// Warnings and errors go into the same log as plain messages in this stub, with no
        /// severity kept, unlike Unity, which records each with its own log type.
        /// </summary>
        public static void LogWarning(object message) => Log(message);
        public static void LogError(object message) => Log(message);
        public static void LogException(Exception e) => Log(e.ToString());
    }

    // Values live in <persistent folder>/PlayerPrefs.json, read at first use (again after
    // Engine.Reset) and written on every change, so a second launch finds them.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;

        static readonly JsonSerializerOptions plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Forget() => prefs = null;

        static Dictionary<string, object> P
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return prefs;
                using var doc = JsonDocument.Parse(File.ReadAllText(FilePath));
                foreach (var p in doc.RootElement.EnumerateObject())
                    prefs[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetInt32();
                return prefs;
            }
        }

        static void Set(string key, object value)
        {
            P[key] = value;
            Save();
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => P.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => P.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => P.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            P.Remove(key);
            Save();
        }

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(P, plain));
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                var id = Environment.GetEnvironmentVariable("TILES_DEVICE_ID");
                if (string.IsNullOrEmpty(id))
                    try { id = File.ReadAllText("/etc/machine-id").Trim(); } catch (Exception) { }
                return string.IsNullOrEmpty(id) ? Environment.MachineName : id;
            }
        }
    }

    // Sign-in stand-in for the platform's game service: Authenticate always succeeds.
    public static class Social
    {
        static bool signedIn;

        public static ILocalUser localUser => new LocalUser();
        public static void ShowLeaderboardUI() => Engine.Log.Add("Leaderboard shown");

        class LocalUser : ILocalUser
        {
            public bool authenticated => signedIn;

            public void Authenticate(Action<bool> callback)
            {
                signedIn = true;
                callback?.Invoke(true);
            }
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; bytes = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { this.bytes = bytes; text = Encoding.UTF8.GetString(bytes); }
        public string text { get; }
        public byte[] bytes { get; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    // Assets under <program folder>/Resources: a TextAsset from <path>.json/.txt/.bytes, a
    // ScriptableObject subclass filled (public fields) from <path>.json. Loaded once per path.
    public static class Resources
    {
        static Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            var key = typeof(T).FullName + ":" + path;
            if (cache.TryGetValue(key, out var found)) return (T)found;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            Object r = null;
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (var ext in new[] { ".json", ".txt", ".bytes" })
                    if (File.Exists(file + ext)) { r = new TextAsset(File.ReadAllBytes(file + ext)); break; }
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)) && File.Exists(file + ".json"))
            {
                var options = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };
                r = (Object)JsonSerializer.Deserialize(File.ReadAllText(file + ".json"), typeof(T), options);
            }
            if (r == null) return null;
            r.name = Path.GetFileName(path);
            cache[key] = r;
            return (T)r;
        }
    }

    // Loads file:// urls and local paths at once; any other url fails with an error.
    public class WWW
    {
        public string url, text = "", error;
        public byte[] bytes = new byte[0];
        public bool isDone = true;
        public float progress = 1;

        public WWW(string url)
        {
            this.url = url;
            try
            {
                if (!url.StartsWith("file:") && url.Contains("://")) throw new IOException("Cannot resolve destination host");
                bytes = File.ReadAllBytes(url.StartsWith("file:") ? new Uri(url).LocalPath : url);
                text = Encoding.UTF8.GetString(bytes);
            }
            catch (Exception e) { error = e.Message; }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }
}
