// Stand-in for the Unity engine's Debug (console logging), its logger and Gizmos (which draw nothing outside the editor).
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogger { bool logEnabled { get; set; } }
    public class Logger : ILogger { public bool logEnabled { get; set; } = true; }

    public static class Debug
    {
        static readonly Logger defaultLogger = new Logger();
        public static ILogger unityLogger => defaultLogger;
        public static ILogger logger => defaultLogger;

        static string Text(object message) => message == null ? "Null" : message.ToString();

        // Log and warnings follow logger.logEnabled as in Unity; errors and exceptions are always printed (to stderr).
        static void Write(LogType type, string message, string stackTrace = "")
        {
            bool error = type == LogType.Error || type == LogType.Exception || type == LogType.Assert;
            if (error || defaultLogger.logEnabled)
            {
                if (type == LogType.Log) Console.Out.WriteLine(message);
                else if (type == LogType.Warning) Console.Out.WriteLine("Warning: " + message);
                else Console.Error.WriteLine((type == LogType.Exception ? "Exception: " : "Error: ") + message);
            }
            Application.Report(message, stackTrace, type);
        }

        public static void Log(object message) => Write(LogType.Log, Text(message));
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, Text(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, Text(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.ToString(), exception.StackTrace ?? "");
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, Text(message)); }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
