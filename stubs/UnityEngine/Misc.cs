// Stand-in for Unity's Time, Application, Debug, Input, Screen, SystemInfo and the script attributes.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static double _time, _unscaled;
        internal static float _dt = 0.02f;
        internal static bool _inFixed;
        public static float deltaTime => _inFixed ? fixedDeltaTime : _dt;
        /// <summary>
        /// Fixed at 0.02 here, unlike Unity, where it is the real duration of the last frame.
        /// </summary>
        public static float unscaledDeltaTime => 0.02f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time => (float)_time;
        public static float realtimeSinceStartup => (float)_unscaled;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        internal static void Reset()
        {
            _time = _unscaled = 0;
            _dt = fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; }
        public static bool isPlaying => true;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string identifier => "ir.FenreLor.RunDehghanRun";
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void OpenURL(string url) => Host.OpenedURLs.Add(url);
        public static void Quit() => Host.QuitCalled = true;
    }

    public static class Debug
    {
        /// <summary>
        /// Output goes to standard error only when Host.Verbose is set, unlike Unity, which always
        /// logs.
        /// </summary>
        static void Write(string kind, object message) { if (Host.Verbose) Console.Error.WriteLine(kind + message); }
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        public static Vector3 acceleration { get; set; }
        /// <summary>
        /// Always false here, unlike Unity, which reports a key pressed during this frame.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => false;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes here, whereas Unity gives the real screen's size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = "5f3c2b1a9e8d47c6b5a4f3e2d1c0b9a8";
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public sealed class SpaceAttribute : Attribute { }
    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    public sealed class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
