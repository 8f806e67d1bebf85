// Stand-in for Unity's Debug (UnityEngine): one line per message on stderr, raising Application.logMessageReceived(Threaded).
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static readonly object gate = new object();
        [ThreadStatic] static bool inHandler;

        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// The context object is dropped in every overload that takes one; Unity keeps it so the
        /// Editor console can select that object.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }

        public static void LogException(Exception exception)
        {
            var trace = exception.StackTrace ?? "";
            var first = "";
            foreach (var l in trace.Split('\n'))
            {
                first = l.Trim();
                if (!first.StartsWith("at System.")) break;
            }
            Emit(LogType.Exception, exception.GetType().Name + ": " + exception.Message, trace, first.Length > 0 ? " (" + first + ")" : "");
        }

        public static void LogException(Exception exception, Object context) { LogException(exception); }

        public static void Assert(bool condition) { if (!condition) Emit(LogType.Assert, "Assertion failed", Environment.StackTrace); }
        public static void Assert(bool condition, object message) { if (!condition) Emit(LogType.Assert, message == null ? "Null" : message.ToString(), Environment.StackTrace); }

        /// <summary>
        /// These draw nothing here, while Unity draws the line in the Scene view for debugging.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        static void Write(LogType type, object message)
        {
            // Log and Warning messages pass an empty stack trace to the log handlers here, whereas
            // Unity by default captures one for them too.
            Emit(type, message == null ? "Null" : message.ToString(), type == LogType.Log || type == LogType.Warning ? "" : Environment.StackTrace);
        }

        static void Emit(LogType type, string text, string stackTrace, string where = "")
        {
            string line = "[" + type + "] " + text.Replace("\r\n", "\n").Replace("\n", " | ") + where;
            lock (gate) Console.Error.WriteLine(line);
            if (inHandler) return;
            inHandler = true;
            try
            {
                if (EngineHost.IsMainThread) Raise(Application.LogReceived, text, stackTrace, type);
                Raise(Application.LogReceivedThreaded, text, stackTrace, type);
            }
            finally { inHandler = false; }
        }

        static void Raise(Application.LogCallback cb, string text, string stackTrace, LogType type)
        {
            if (cb == null) return;
            try { cb(text, stackTrace, type); }
            catch (Exception e) { lock (gate) Console.Error.WriteLine("[Exception] in log handler: " + e.Message); }
        }
    }
}
