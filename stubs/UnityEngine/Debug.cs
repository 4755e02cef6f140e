// Stand-in for the Unity engine: Debug (log lines to the console, exceptions kept in Engine).
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        // Raised for every logged line (after it is written to Console.Out).
        public static event Action<LogType, string> onLog;

        static void Write(LogType type, string text)
        {
            string line = type == LogType.Log ? text : type + ": " + text;
            Console.Out.WriteLine(line);
            Action<LogType, string> h = onLog;
            if (h != null)
                h(type, text);
        }

        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, Convert.ToString(message)); }
        public static void LogError(object message) { Write(LogType.Error, Convert.ToString(message)); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }

        // Type, message and the top of the stack, as Unity prints it; the exception is kept in Engine.Exceptions.
        public static void LogException(Exception exception)
        {
            Engine.Exceptions.Add(exception);
            string top = "";
            if (exception.StackTrace != null)
            {
                string[] lines = exception.StackTrace.Split('\n');
                top = lines.Length > 0 ? "\n" + lines[0].TrimEnd() : "";
            }
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + top);
        }

    }
}
