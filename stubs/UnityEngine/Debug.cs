// Stand-in for UnityEngine.Debug: log lines go to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Every line logged (a test can read them); the host also prints them.</summary>
        public static event Action<string> logged;

        public static void Log(object message)
        {
            Write(message == null ? "Null" : message.ToString());
        }

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(string.Format(format, args));
        }

        /// <summary>
        /// Warnings are written as plain log lines in this stub, with no warning level, unlike
        /// Unity, which marks them as warnings.
        /// </summary>
        public static void LogWarning(object message)
        {
            Log(message);
        }

        public static void LogWarning(object message, Object context)
        {
            Log(message);
        }

        public static void LogError(object message)
        {
            Write("Error: " + message);
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Engine.LogException(exception);
        }

        /// <summary>
        /// Draws nothing in this stub; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f)
        {
        }

        public static void Assert(bool condition, object message = null)
        {
            if (!condition)
            {
                LogError("Assertion failed " + message);
            }
        }

        static void Write(string line)
        {
            Console.WriteLine(line);
            logged?.Invoke(line);
        }
    }
}
