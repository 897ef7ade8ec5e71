// Stand-in for the Unity engine (plain): the console. Every message goes to
// Application.logMessageReceived; errors and exceptions are also written to standard error.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log);

        /// <summary>
        /// Like every overload that takes a context here, this one ignores context; Unity uses it
        /// to highlight that object when the message is selected in the Console.
        /// </summary>
        public static void Log(object message, Object context) => Write(message, LogType.Log);

        public static void LogWarning(object message) => Write(message, LogType.Warning);

        public static void LogWarning(object message, Object context) => Write(message, LogType.Warning);

        public static void LogError(object message) => Write(message, LogType.Error);

        public static void LogError(object message, Object context) => Write(message, LogType.Error);

        public static void LogException(Exception exception) => Write(exception, LogType.Exception);

        public static void LogException(Exception exception, Object context) => Write(exception, LogType.Exception);

        /// <summary>
        /// Draws nothing in this stub, and color and duration are ignored; Unity draws the ray as a
        /// line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f)
        {
        }

        private static void Write(object message, LogType type)
        {
            string text = message?.ToString() ?? "Null";
            if (type == LogType.Error || type == LogType.Exception)
            {
                Console.Error.WriteLine($"[{type}] {text}");
            }
            Application.Log(message is Exception e ? e.Message : text, message is Exception ex ? ex.StackTrace : "", type);
        }
    }
}
