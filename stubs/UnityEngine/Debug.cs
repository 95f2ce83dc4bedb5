// Stand-in for UnityEngine.Debug, LogType and StackTraceUtility: log lines go to the console
// (Log to standard output, warnings and errors to standard error) and to Application's log events.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static readonly object gate = new object();

        /// <summary>
        /// Fixed true here; Unity gives true only in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// The context is ignored; Unity uses it to highlight the object in the editor console.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

        static void Write(LogType type, object message)
        {
            string text, stack;
            if (message is Exception e) { text = e.GetType().Name + ": " + e.Message; stack = e.StackTrace ?? ""; }
            else { text = message == null ? "Null" : message.ToString(); stack = ""; }
            lock (gate)
            {
                if (type == LogType.Log) Console.Out.WriteLine(text);
                else Console.Error.WriteLine(type + ": " + text + (stack.Length > 0 ? "\n" + stack : ""));
            }
            Application.RaiseLog(text, stack, type);
        }
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() { return Environment.StackTrace; }
    }
}
