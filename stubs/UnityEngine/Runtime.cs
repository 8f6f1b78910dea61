// Stand-in for Unity's runtime services (Time, Screen, Application, Debug, Gizmos, coroutine
// yields) and its script attributes. Values are the ones EngineHost sets; Debug writes to
// standard error and to EngineHost.Logs.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 640;
        public static int height { get; internal set; } = 1136;
    }

    public enum RuntimePlatform
    {
        OSXEditor,
        WindowsEditor,
        IPhonePlayer,
        Android,
        LinuxPlayer
    }

    public static class Application
    {
        public static bool isPlaying { get; internal set; } = true;
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
    }

    public static class Debug
    {
        /// <summary>
        /// Fixed at true in this stub; Unity gives false in player builds that are not development
        /// builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { EngineHost.Log("Log", message); }

        public static void LogWarning(object message) { EngineHost.Log("Warning", message); }

        public static void LogError(object message) { EngineHost.Log("Error", message); }

        /// <summary>
        /// The context argument is ignored here; Unity uses it to link the console entry to that
        /// object.
        /// </summary>
        public static void LogError(object message, Object context) { EngineHost.Log("Error", message); }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { EngineHost.GizmoLines.Add((from, to, color)); }
    }

    public sealed class Coroutine
    {
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;

        public RequireComponent(Type requiredComponent) { types = new[] { requiredComponent }; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {
    }
}
