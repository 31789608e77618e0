// Stand-in for UnityEngine.Debug
using System;

namespace UnityEngine
{
    public class Debug
    {
        /// <summary>
        /// Every level becomes one line on standard output and any context object is ignored, while
        /// Unity's console links an entry to its context.
        /// </summary>
        static void Write(string level, object message) { Console.WriteLine(level + ": " + (message ?? "Null")); }

        public static void LogErrorFormat(Object context, string format, params object[] args) { Write("Error", string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error", string.Format(format, args)); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogFormat(Object context, string format, params object[] args) { Write("Log", string.Format(format, args)); }
        public static void LogFormat(string format, params object[] args) { Write("Log", string.Format(format, args)); }
        public static void Log(object message, Object context) { Write("Log", message); }
        public static void Log(object message) { Write("Log", message); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { Write("Warning", string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { Write("Warning", string.Format(format, args)); }
        public static void LogWarning(object message) { Write("Warning", message); }

        /// <summary>One line: the exception's type and message, and where it was thrown.</summary>
        public static void LogException(Exception exception)
        {
            string trace = exception.StackTrace;
            string at = string.IsNullOrEmpty(trace) ? "" : " " + trace.TrimStart().Split('\n')[0].Trim();
            Write("Exception", exception.GetType().FullName + ": " + exception.Message + at);
        }
    }
}
