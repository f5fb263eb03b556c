// Stand-in for the rest of the Unity engine the game's scripts call: time, input, screen, camera,
// PlayerPrefs (kept in a file), scene loading, animator, audio, navigation agent, logging,
// textures, sprites, WWW downloads and the Inspector attributes. Nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, real;
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get; private set; }
        /// <summary>Scaled time since the start.</summary>
        public static float time => (float)now;
        public static float realtimeSinceStartup => (float)real;

        internal static void Advance(float step)
        {
            deltaTime = step * timeScale;
            now += deltaTime;
            real += step;
        }
    }

    public static class Input
    {
        /// <summary>Set by the host's pointer command.</summary>
        public static Vector3 mousePosition;
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public int cullingMask = -1;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.tag == "MainCamera");

        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360);
            float x = (position.x / Screen.width * 2 - 1) * tan * Screen.width / Screen.height;
            float y = (position.y / Screen.height * 2 - 1) * tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }
    }

    /// <summary>Kept in the file that PLAYERPREFS names (PlayerPrefs.txt by default), written on each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS") is string p && p.Length > 0 ? p : "PlayerPrefs.txt";

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null && loadedFrom == FilePath)
                    return values;
                loadedFrom = FilePath;
                values = new Dictionary<string, object>();
                if (File.Exists(loadedFrom))
                    foreach (string[] f in File.ReadAllLines(loadedFrom).Select(l => l.Split('\t')).Where(f => f.Length == 3))
                        values[f[0]] = f[1] == "int" ? int.Parse(f[2], CultureInfo.InvariantCulture)
                            : f[1] == "float" ? float.Parse(f[2], CultureInfo.InvariantCulture) : (object)f[2];
                return values;
            }
        }

        static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save() => File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value switch
        {
            int i => "int\t" + i.ToString(CultureInfo.InvariantCulture),
            float f => "float\t" + f.ToString("R", CultureInfo.InvariantCulture),
            _ => "string\t" + p.Value,
        }));

        /// <summary>Every key and value, a line each, for the host's prefs command.</summary>
        public static string Describe() => string.Join(Environment.NewLine, Values.OrderBy(p => p.Key).Select(p => p.Key + " = " + p.Value));
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public static class Application
    {
        /// <summary>
        /// Unity opens the address in the system's default browser, while this stub only logs it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public class Animator : Behaviour
    {
        /// <summary>Triggers, bools and layer weights as last set.</summary>
        public Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetLayerWeight(int layerIndex, float weight) => parameters["layer " + layerIndex] = weight;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        /// <summary>Every clip played, in order.</summary>
        public List<AudioClip> played = new List<AudioClip>();
        public void Play() => played.Add(clip);
        public void PlayOneShot(AudioClip oneShot) => played.Add(oneShot);
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        /// <summary>
        /// The pivot and pixelsPerUnit are dropped, while Unity's sprite keeps both and exposes
        /// them as properties.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, name = texture.name };
    }

    /// <summary>A real HTTP GET; yielding it waits until the download is done.</summary>
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly Task<byte[]> download;

        public WWW(string url)
        {
            download = client.GetByteArrayAsync(url);
        }

        public bool isDone => download.IsCompleted;
        // A simulated frame runs far faster than real time; while the download is pending, each
        // frame lasts at least its real length.
        public override bool keepWaiting => !((IAsyncResult)download).AsyncWaitHandle.WaitOne((int)(Engine.FrameStep * 1000));
        public byte[] bytes => download.IsCompletedSuccessfully ? download.Result : new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(bytes);

        /// <summary>Reads a PNG's size from its header; the picture itself is not decoded.</summary>
        public void LoadImageIntoTexture(Texture2D texture)
        {
            byte[] data = bytes;
            // Only PNG data is read, while Unity's LoadImageIntoTexture also decodes JPG, so a JPG
            // leaves the texture's size unchanged here.
            if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
                return;
            texture.width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            texture.height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
    /// <summary>
    /// Constructor arguments here and on the tooltip and header attributes are dropped, while
    /// Unity's attributes keep them in public fields such as min and max.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame, as Unity does.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
    }
}

namespace UnityEngine.AI
{
    /// <summary>
    /// Empty here, with no destination, path or movement members, while Unity's agent steers its
    /// object across the baked navigation mesh.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
    }
}
