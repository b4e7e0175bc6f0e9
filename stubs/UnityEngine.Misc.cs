// Stand-in for the Unity engine's leaf components and settings: cameras (pinhole model), lights,
// renderers and materials (colours kept), text meshes, sound sources (silent, timed by clip length),
// particle emission, animators (last call recorded), reflection probes, screen/quality/render settings,
// PlayerPrefs (JSON file under persistentDataPath), Debug (lines to Engine.Out), inspector attributes,
// WWW (local files only), Social with a local sign-in, the Android network bridge of a device, and the
// sun shafts image effect.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;

        public RequireComponent(Type requiredComponent, Type requiredComponent2 = null, Type requiredComponent3 = null)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
            m_Type2 = requiredComponent3;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Out.WriteLine(message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            Log("Error: " + message);
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;                 // vertical, degrees
        public bool orthographic;
        public float orthographicSize = 5f;

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        // The first enabled camera tagged MainCamera on an active object.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Objects)
                {
                    if (go == null || !go.activeInHierarchy || go.tag != "MainCamera") continue;
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        // x and y from 0 to 1 across the view, z the distance in front of the camera.
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = orthographic ? orthographicSize : position.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Transform t = transform;
            return t.position + t.forward * position.z + t.right * ((position.x - 0.5f) * 2f * h * aspect)
                + t.up * ((position.y - 0.5f) * 2f * h);
        }

        // The reverse of ViewportToWorldPoint.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = orthographic ? orthographicSize : p.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(p.x / (2f * h * aspect) + 0.5f, p.y / (2f * h) + 0.5f, p.z);
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public class Shader : Object
    {
    }

    public class Sprite : Object
    {
    }

    // Colours by property name; "_Color" is the main colour.
    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        Material own;

        // As in Unity, reading it gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (own == null)
                {
                    own = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
                    sharedMaterial = own;
                }
                return own;
            }
            set { own = sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public class AudioClip : Object
    {
        public float length = 1f;                       // seconds; set by the host
    }

    // Nothing is heard: a source is playing for its clip's length after Play.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        float until = float.NegativeInfinity;

        public void Play()
        {
            if (clip != null) until = Time.unscaledTime + clip.length;
        }

        // As Unity does: a temporary object with a source that is destroyed when the clip ends.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            if (clip == null) return;
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
            Object.Destroy(go, clip.length * Math.Max(Time.timeScale, 0.01f));
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public class ParticleSystem : Component
    {
        public float emissionRate = 10f;
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public string LastCall;                         // host side: the last call made, e.g. "Play FlagAnimatedUi -1 0.5"

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            LastCall = "Play " + stateName + " " + layer + " " + normalizedTime;
        }
    }

    public class ReflectionProbe : Behaviour
    {
        public int renderCount;                         // host side: how many renders were asked for

        public int RenderProbe()
        {
            return ++renderCount;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
        public static bool fullScreen = true;
        public static int sleepTimeout = SleepTimeout.SystemSetting;

        static Screen()
        {
            Engine.Resetting += () =>
            {
                width = 1920;
                height = 1080;
                fullScreen = true;
                sleepTimeout = SleepTimeout.SystemSetting;
            };
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        static int level = 5;

        static QualitySettings()
        {
            Engine.Resetting += () => level = 5;
        }

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            level = Mathf.Clamp(index, 0, names.Length - 1);
        }
    }

    public static class RenderSettings
    {
        public static Color fogColor;
        public static float fogEndDistance;
        public static float ambientIntensity;
        public static Color ambientSkyColor;
        public static Material skybox;

        static RenderSettings()
        {
            Engine.Resetting += Clear;
            Clear();
        }

        static void Clear()
        {
            fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            fogEndDistance = 300f;
            ambientIntensity = 1f;
            ambientSkyColor = new Color(0.212f, 0.227f, 0.259f, 1f);
            skybox = null;
        }
    }

    // Kept in memory, loaded on first use from PlayerPrefs.json under persistentDataPath, written by Save.
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;

        static PlayerPrefs()
        {
            Engine.Resetting += () => values = null;
        }

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, int>();
                return values;
            }
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    // Reads a local file (a path or file:// URL) at once; there is no network here.
    public class WWW : IDisposable
    {
        public readonly byte[] bytes;
        public readonly string error;

        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (File.Exists(path))
            {
                bytes = File.ReadAllBytes(path);
            }
            else
            {
                bytes = new byte[0];
                error = "Couldn't open file " + path;
            }
        }

        public void Dispose()
        {
        }
    }

    // Sign-in stand-in: the local user signs in at once as "Player"; reports are written to Engine.Out.
    public static class Social
    {
        static readonly SocialPlatforms.LocalUser user = new SocialPlatforms.LocalUser();

        static Social()
        {
            Engine.Resetting += () => user.authenticated = false;
        }

        public static SocialPlatforms.ILocalUser localUser
        {
            get { return user; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Engine.Out.WriteLine("[Social] ReportScore " + board + " " + score + (user.authenticated ? string.Empty : " refused: not signed in"));
            if (callback != null) callback(user.authenticated);
        }
    }

    public static class AndroidJNI
    {
        public static int AttachCurrentThread()
        {
            return 0;
        }
    }

    // Device stand-in: the network check bridge answers from NetworkAvailable (the host's --no-network);
    // every other call is logged and answers the default value.
    public class AndroidJavaObject
    {
        public static bool NetworkAvailable = true;     // host side
        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            if (className.EndsWith(".Bridge") && methodName == "isNetworkAvailable" && typeof(T) == typeof(bool))
                return (T)(object)NetworkAvailable;
            Engine.Out.WriteLine("[Android] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
            return default(T);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
    }

    public class LocalUser : ILocalUser
    {
        public bool authenticated { get; internal set; }

        public string userName
        {
            get { return authenticated ? "Player" : string.Empty; }
        }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Engine.Out.WriteLine("[Social] signed in as " + userName);
            if (callback != null) callback(true);
        }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class SunShafts : UnityEngine.MonoBehaviour
    {
        public UnityEngine.Transform sunTransform;
    }
}
