// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, Resources, Input, Camera, Screen, Application, Debug, assets, audio, particles, WWW.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    // Ints and strings in one JSON file named by SOLITAIRE_PREFS (default ~/.solitaire/playerprefs.json), written on each change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string file;

        static Dictionary<string, object> Data
        {
            get
            {
                if (data == null)
                {
                    file = Environment.GetEnvironmentVariable("SOLITAIRE_PREFS");
                    if (string.IsNullOrEmpty(file))
                    {
                        file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".solitaire", "playerprefs.json");
                    }
                    data = new Dictionary<string, object>();
                    if (File.Exists(file))
                    {
                        foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject())
                        {
                            data[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : (object)p.Value.GetString();
                        }
                    }
                }
                return data;
            }
        }

        internal static void Drop()
        {
            data = null;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Data.TryGetValue(key, out v) && v is int i ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return Data.TryGetValue(key, out v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Data[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Data[key] = value;
            Save();
        }

        public static bool HasKey(string key)
        {
            return Data.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Data.Remove(key);
            Save();
        }

        public static void Save()
        {
            string json = JsonSerializer.Serialize(Data);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllText(file, json);
        }
    }

    // Files under <program folder>/Resources; sprites and clips are blank placeholders named by their path.
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        static Object Load(string path, Type type)
        {
            // Any path gives a sprite or clip here, even one with no file behind it, where Unity
            // returns null for an asset it cannot find.
            if (type == typeof(Sprite))
            {
                return new Sprite(path);
            }
            if (type == typeof(AudioClip))
            {
                return new AudioClip(path);
            }
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
            string found = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == stem) : null;
            return found == null ? null : new TextAsset(found) { name = stem };
        }
    }

    public sealed class TextAsset : Object
    {
        readonly string file;

        internal TextAsset(string file)
        {
            this.file = file;
        }

        public string text
        {
            get { return File.ReadAllText(file); }
        }

        public byte[] bytes
        {
            get { return File.ReadAllBytes(file); }
        }
    }

    public sealed class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public sealed class Material : Object
    {
        public Color color = Color.white;
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        static bool mouseDown;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled { get; set; } = true;

        /// <summary>
        /// Only button 0 can read as pressed; Unity also reports the right and middle buttons (1
        /// and 2).
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        // Stand-in: the start sets the pointer; a press counts for the next Step only.
        public static void SetMouse(Vector3 screenPos, bool buttonDownThisFrame)
        {
            mousePosition = screenPos;
            mouseDown = buttonDownThisFrame;
        }

        public static void PressKey(KeyCode k)
        {
            keys.Add(k);
        }

        internal static void EndFrame()
        {
            mouseDown = false;
            keys.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280 pixels whatever the window, where Unity reports the current screen
        /// or window size.
        /// </summary>
        public static int width
        {
            get { return 720; }
        }

        public static int height
        {
            get { return 1280; }
        }
    }

    // Orthographic camera at the origin, size 6.4: 100 screen pixels to a world unit, screen centre at world 0.
    public sealed class Camera : Behaviour
    {
        static Camera mainCamera;
        const float PixelsPerUnit = 1280 / (2 * 6.4f);

        Camera()
        {
        }

        public static Camera main
        {
            // Always gives a camera, made on first use, where Unity's Camera.main is null when no
            // enabled camera is tagged MainCamera.
            get { return mainCamera ?? (mainCamera = new Camera()); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return new Vector3((position.x - Screen.width / 2f) / PixelsPerUnit, (position.y - Screen.height / 2f) / PixelsPerUnit, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * PixelsPerUnit + Screen.width / 2f, position.y * PixelsPerUnit + Screen.height / 2f, position.z);
        }
    }

    public enum SystemLanguage
    {
        Chinese,
        English,
        ChineseSimplified,
        ChineseTraditional
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        // Stand-in: the store id, settable; by default the name of the program.
        public static string identifier { get; set; } = Assembly.GetEntryAssembly()?.GetName().Name ?? "";

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                // Every language other than Chinese reports English, where Unity returns the
                // device's own language, such as French or German.
                if (c.TwoLetterISOLanguageName != "zh")
                {
                    return SystemLanguage.English;
                }
                return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") || c.Name.EndsWith("MO") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
            }
        }

        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // Only logged and nothing is opened, unlike Unity, which hands the link to the system
            // browser.
            EngineLoop.Log.Add("OpenURL " + url);
        }
    }

    public static class SystemInfo
    {
        // No battery to read: -1, as Unity reports when the level is unknown.
        public static float batteryLevel
        {
            get { return -1f; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            EngineLoop.Log.Add(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            Log(message);
        }

        public static void LogError(object message)
        {
            Log(message);
            Console.Error.WriteLine(message);
        }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip(string name)
        {
            this.name = name;
        }
    }

    // No sound device: what would be heard is recorded in Played (clip names, in order).
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public readonly List<string> Played = new List<string>();

        public void Play()
        {
            if (clip != null)
            {
                Played.Add(clip.name);
            }
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
            {
                Played.Add(clip.name);
            }
        }

        /// <summary>
        /// Does nothing and leaves Played as it is; Unity's Stop halts a playing clip.
        /// </summary>
        public void Stop()
        {
        }
    }

    public sealed class Animation : Behaviour
    {
        // No clips in the stand-in: nothing plays.
        public bool Play()
        {
            return false;
        }
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    // No emitter is simulated: the particles are only those set with SetParticles.
    public sealed class ParticleSystem : Component
    {
        Particle[] particles = new Particle[0];

        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
            public float remainingLifetime;
            public float startLifetime;
        }

        public int particleCount
        {
            get { return particles.Length; }
        }

        public void Play()
        {
        }

        public int GetParticles(Particle[] buffer)
        {
            int n = Math.Min(buffer.Length, particles.Length);
            Array.Copy(particles, buffer, n);
            return n;
        }

        public void SetParticles(Particle[] buffer, int size)
        {
            particles = buffer.Take(size).Where(p => p.remainingLifetime > 0).ToArray();
        }
    }

    // A plain HTTP GET.
    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<string> request;

        public WWW(string url)
        {
            request = client.GetStringAsync(url);
        }

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        public string text
        {
            get { return request.IsCompletedSuccessfully ? request.Result : ""; }
        }

        public string error
        {
            get { return request.IsFaulted ? request.Exception.InnerException.Message : null; }
        }
    }
}
