using UnityEngine;

namespace QuaviNex
{
    /// <summary>
    /// Log output of the payment SDK.
    /// </summary>
    public class GGLLog
    {
        /// <summary>
        /// Debug log
        /// </summary>
        public static void d(string message)
        {
            Debug.Log(message);
        }

        /// <summary>
        /// Error log
        /// </summary>
        public static void e(string message)
        {
            Debug.LogError(message);
        }
    }
}
