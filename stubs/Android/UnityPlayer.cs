// Stand-ins for the Java classes the plugins' callers touch besides the plugins:
// com.unity3d.player.UnityPlayer (the current activity, and UnitySendMessage, queued by the
// engine stand-in and delivered at the start of the next frame), java.util.HashMap and
// java.lang.String.
using System.Collections.Generic;
using UnityEngine;

namespace Android
{
    /// <summary>The game's Android activity; the plugins only hold on to it.</summary>
    internal sealed class Activity
    {
    }

    [JavaClass("com.unity3d.player.UnityPlayer")]
    internal static class UnityPlayer
    {
        public static readonly Activity currentActivity = new Activity();

        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            EngineHost.QueueUnitySendMessage(gameObjectName, methodName, message);
        }
    }

    [JavaClass("java.util.HashMap")]
    internal sealed class HashMap
    {
        public readonly Dictionary<string, string> entries = new Dictionary<string, string>();

        public object put(object key, object value)
        {
            string k = key.ToString();
            string old;
            entries.TryGetValue(k, out old);
            entries[k] = value?.ToString();
            return old == null ? null : new JavaString(old);
        }
    }

    [JavaClass("java.lang.String")]
    internal sealed class JavaString
    {
        readonly string value;

        public JavaString(string value) { this.value = value; }

        public override string ToString() { return value; }
    }
}
