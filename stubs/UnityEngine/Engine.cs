// Stand-in for the rest of the UnityEngine namespace that the scripts call: values, JSON, logging,
// the application, input, time, legacy animation, the clipboard, the Android device and WWW.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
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

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }
        public int height { get; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are ignored in this stub, and the sprite keeps only the texture;
            // Unity uses them to set the sprite's area and pivot.
            return new Sprite { texture = texture };
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11
    }

    public static class Application
    {
        /// <summary>
        /// The platform is always Android in this stub, whereas Unity reports the platform the
        /// player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static string persistentDataPath { get { return Host.PersistentDataPath; } }

        public static void Quit()
        {
            // Here Quit only sets a flag for the host to read; Unity's Quit closes the running
            // player.
            Host.QuitRequested = true;
        }

        /// <summary>No browser or store here: the URL is logged and kept for the host.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
            Host.OpenedUrls.Add(url);
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>Public fields by exact name; unknown keys ignored; null or empty text gives null.</summary>
        public static T FromJson<T>(string json)
        {
            return string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json, Options);
        }

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions { IncludeFields = true, WriteIndented = prettyPrint });
        }
    }

    public static class Random
    {
        private static readonly System.Random Generator = new System.Random();

        /// <summary>The maximum is excluded, as with Unity's integer Range.</summary>
        public static int Range(int min, int max)
        {
            return min < max ? Generator.Next(min, max) : min;
        }

        public static float RandomRange(float min, float max)
        {
            return min + (max - min) * (float)Generator.NextDouble();
        }
    }

    public static class Mathf
    {
        public static float Floor(float f)
        {
            return (float)Math.Floor(f);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }
    }

    public static class Time
    {
        public static float deltaTime { get { return Host.DeltaTime; } }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Host.KeyDown(key);
        }
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }
    }

    public class AnimationClip : Object
    {
        public bool legacy { get; set; }
        public readonly List<(string path, Type type, string property, AnimationCurve curve)> curves = new List<(string, Type, string, AnimationCurve)>();

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            curves.Add((relativePath, type, propertyName, curve));
        }
    }

    /// <summary>Legacy animation: plays nothing on screen; the names played are kept for the host.</summary>
    public class Animation : Behaviour
    {
        [NonSerialized] private readonly Dictionary<string, AnimationClip> _clips = new Dictionary<string, AnimationClip>();
        [NonSerialized] public readonly List<string> played = new List<string>();

        public void AddClip(AnimationClip clip, string newName)
        {
            _clips[newName] = clip;
        }

        public bool Play(string animation)
        {
            if (!_clips.ContainsKey(animation))
            {
                return false;
            }
            played.Add(animation);
            return true;
        }
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = string.Empty;
    }

    public class TextEditor
    {
        private bool _selected;

        public string text { get; set; } = string.Empty;

        public void SelectAll()
        {
            _selected = true;
        }

        public void Copy()
        {
            if (_selected)
            {
                GUIUtility.systemCopyBuffer = text;
            }
        }
    }

    /// <summary>
    /// A plain Android device: the activity, its content resolver and package manager, a launch
    /// intent for the packages in Host.InstalledPackages and Settings.Secure's android_id.
    /// </summary>
    public class AndroidJavaObject
    {
        protected readonly string _className;

        public AndroidJavaObject(string className, params object[] args)
        {
            // The constructor arguments are ignored here, whereas Unity passes them to the Java
            // constructor.
            _className = className;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "getContentResolver":
                    return (T)(object)new AndroidJavaObject("android.content.ContentResolver");
                case "getPackageManager":
                    return (T)(object)new AndroidJavaObject("android.content.pm.PackageManager");
                case "getLaunchIntentForPackage":
                    return Host.InstalledPackages.Contains((string)args[0]) ? (T)(object)new AndroidJavaObject("android.content.Intent") : default;
            }
            throw new InvalidOperationException("The device stand-in has no " + _className + "." + methodName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            if (_className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                return (T)(object)new AndroidJavaObject("android.app.Activity");
            }
            throw new InvalidOperationException("The device stand-in has no " + _className + "." + fieldName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (_className == "android.provider.Settings$Secure" && methodName == "getString" && (string)args[1] == "android_id")
            {
                return (T)(object)Host.AndroidId;
            }
            throw new InvalidOperationException("The device stand-in has no " + _className + "." + methodName);
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    /// <summary>A real GET; the texture's size is read from the downloaded PNG's header.</summary>
    public class WWW : CustomYieldInstruction
    {
        private volatile bool _isDone;
        private byte[] _bytes = new byte[0];

        public WWW(string url)
        {
            Host.RequestStarted();
            Task.Run(async () =>
            {
                try
                {
                    _bytes = await Networking.UnityWebRequest.Client.GetByteArrayAsync(Networking.UnityWebRequest.WithScheme(url));
                }
                catch (Exception)
                {
                    // Unity's texture for a failed download is 8 x 8.
                }
                _isDone = true;
                Host.RequestEnded();
            });
        }

        public override bool keepWaiting { get { return !_isDone; } }

        /// <summary>Nothing native is held here to release.</summary>
        public void Dispose()
        {
        }

        public Texture2D texture
        {
            get
            {
                bool png = _bytes.Length >= 24 && _bytes.Take(4).SequenceEqual(new byte[] { 0x89, 0x50, 0x4E, 0x47 });
                return png ? new Texture2D(BigEndian(16), BigEndian(20)) : new Texture2D(8, 8);
            }
        }

        private int BigEndian(int offset)
        {
            return (_bytes[offset] << 24) | (_bytes[offset + 1] << 16) | (_bytes[offset + 2] << 8) | _bytes[offset + 3];
        }
    }
}
