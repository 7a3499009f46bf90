// Stand-in for the game engine (UnityEngine): time, input, camera, application, assets, scenes,
// sound and sprites, and the Android device (nothing installed unless a test installs it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode { None, Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch { public Vector2 position; public TouchPhase phase; }

    /// <summary>The input of the coming frame: set by the example, cleared after the frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseDown, mouseUp;
        public static KeyCode key;
        public static Touch? touch;

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static bool GetKeyDown(KeyCode k) => k != KeyCode.None && k == key;
        public static int touchCount => touch == null ? 0 : 1;
        /// <summary>
        /// The index is ignored here: any index gives the one touch, and with no touch reading
        /// Value throws. Unity throws for an index past touchCount.
        /// </summary>
        public static Touch GetTouch(int index) => touch.Value;
        internal static void Clear() { mouseDown = mouseUp = false; key = KeyCode.None; touch = null; }
    }

    public static class Screen
    {
        /// <summary>
        /// These are plain fields that stay 0 until set, whereas Unity reports the window's size.
        /// At 0, ScreenToWorldPoint divides by zero.
        /// </summary>
        public static int width, height;
    }

    /// <summary>An orthographic camera; Camera.main is the active one tagged MainCamera.</summary>
    public class Camera : Component
    {
        public float orthographicSize = 5;
        public static Camera main => Engine.Objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x * 2 / Screen.width - 1) * w, c.y + (position.y * 2 / Screen.height - 1) * h, c.z + position.z);
        }
    }

    public static class Application
    {
        public static string version = "1.0";
        public static string persistentDataPath => Path.GetTempPath();
        public static void Quit() { Engine.Quit = true; }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + Environment.UserName))).ToLowerInvariant();
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
        /// <summary>Nothing is drawn: there is no renderer here.</summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Engine.Assets.TryGetValue(path, out Object asset) ? asset as T : null;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute { public string menuName; }
    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    public class AudioClip : Object { }
    public class Sprite : Object { }
    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
    /// <summary>No sound device here: a clip played is not heard.</summary>
    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) { }
    }

    /// <summary>The device's Java side: currentActivity, its package manager and startActivity.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public static readonly HashSet<string> Installed = new HashSet<string>();
        public static readonly List<string> Started = new List<string>();
        readonly string package;

        internal AndroidJavaObject(string package) { this.package = package; }
        public T Call<T>(string methodName, params object[] args) => (T)Invoke(methodName, args);
        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
        public void Dispose() { }

        object Invoke(string methodName, object[] args)
        {
            string name = args.FirstOrDefault() as string;
            switch (methodName)
            {
                case "getPackageManager": return new AndroidJavaObject(null);
                case "getPackageInfo":
                    // This throws a plain Exception that names the Java exception in its message.
                    // Unity throws AndroidJavaException here.
                    if (!Installed.Contains(name)) throw new Exception("NameNotFoundException: " + name);
                    return new AndroidJavaObject(name);
                case "getLaunchIntentForPackage": return Installed.Contains(name) ? new AndroidJavaObject(name) : null;
                case "startActivity": Started.Add(((AndroidJavaObject)args[0]).package); return null;
            }
            throw new Exception("AndroidJavaException: no method " + methodName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(null) { }
        /// <summary>
        /// The class name and the field name are both ignored, and a fresh object comes back. Unity
        /// reads the named static field of that Java class.
        /// </summary>
        public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject(null);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is loaded at the end of the frame, as in the engine.</summary>
        public static void LoadScene(string sceneName) { Engine.NextScene = sceneName; }
    }
}
