/*
 * Passes error messages, with the Unity object they concern, straight to Debug.LogError.
 */
using UnityEngine;

namespace ZenriTo
{
    /// <summary>
    /// ログ出力
    /// </summary>
    public static class Logger
    {
        public static void LogError(object message, Object context)
        {
            Debug.LogError(message, context);
        }
    }
}
