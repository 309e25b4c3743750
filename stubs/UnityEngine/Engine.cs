// Stand-in for Unity's engine services: Time, Debug, PlayerPrefs, Input, Screen, Camera, Application, scenes, coroutine waits,
// attributes, Analytics (the analytics service is not rebuilt: events are printed) and the Assertions namespace.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static int frames, levelFrame;

        /// <summary>
        /// Time here is a count of frames at a fixed 0.02 s each, so 50 frames make one second and
        /// deltaTime never varies, unlike Unity, where deltaTime is the measured length of each
        /// frame.
        /// </summary>
        public static float time => (float)(frames * 0.02);
        public static float timeSinceLevelLoad => (float)((frames - levelFrame) * 0.02);
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
    }

    public class Logger
    {
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        public static Logger unityLogger { get; } = new Logger();

        public static void Log(object message)
        {
            if (unityLogger.logEnabled) Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            if (unityLogger.logEnabled) Console.WriteLine("Warning: " + message);
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, int> saved;

        private static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".thisisspace-playerprefs");

        private static Dictionary<string, int> Prefs
        {
            get
            {
                if (saved == null)
                    saved = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                        : new Dictionary<string, int>();
                return saved;
            }
        }

        internal static void Reload() => saved = null;

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Prefs[key] = value;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteAll() => Prefs.Clear();
        public static void Save() => File.WriteAllLines(FilePath, Prefs.Select(p => p.Key + "\t" + p.Value));
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        internal static void EndFrame() => pressed.Clear();

        public static bool GetKeyUp(KeyCode key) => pressed.Contains(key);

        // Unity's default "Cancel" axis is the Escape key.
        public static float GetAxis(string axisName) => axisName == "Cancel" && pressed.Contains(KeyCode.Escape) ? 1f : 0f;
    }

    public static class Screen
    {
        /// <summary>
        /// The size is a fixed 1920x1080 unless a caller sets it; in Unity these properties are
        /// read-only and give the window's actual size.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        public static Camera main => Host.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        private float HalfWidth => orthographicSize * Screen.width / Screen.height;

        /// <summary>
        /// Only an orthographic view is modelled: the camera's rotation is ignored and the point is
        /// offset from its position, so the screen centre (960, 540) maps to the camera's own x and
        /// y, while Unity also applies rotation and, when set, a perspective projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3(
            (p.x / Screen.width * 2 - 1) * HalfWidth, (p.y / Screen.height * 2 - 1) * orthographicSize, p.z);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var d = p - transform.position;
            return new Vector3((d.x / HalfWidth + 1) / 2 * Screen.width, (d.y / orthographicSize + 1) / 2 * Screen.height, d.z);
        }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        public static void Quit() => Host.Quit();

        /// <summary>
        /// The address is only printed, where Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public class AsyncOperation
    {
        internal string sceneName;
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public class Coroutine { internal object routine; }

    public class WaitForEndOfFrame { }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class SerializeField : Attribute { }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Host.RequestLoad(sceneBuildIndex);

        public static AsyncOperation LoadSceneAsync(string sceneName) => Host.RequestLoad(sceneName);
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Console.WriteLine("Analytics " + customEventName + ": " + string.Join(", ", eventData.Select(e => e.Key + "=" + e.Value)));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Assertions
{
    // Named by a using in GameState; none of its members is called.
    public static class Assert { }
}
