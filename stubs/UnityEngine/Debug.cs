// Stand-in for the Unity engine's Debug (console logging), its logger and Gizmos (which draw nothing outside the editor).
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Log = 3, Exception = 4 }

    public interface ILogger { bool logEnabled { get; set; } }
    public class Logger : ILogger { public bool logEnabled { get; set; } = true; }

    public static class Debug
    {
        static readonly Logger defaultLogger = new Logger();
        public static ILogger logger => defaultLogger;

        static string Text(object message) => message == null ? "Null" : message.ToString();

        // Log follows logger.logEnabled as in Unity; errors and exceptions are always printed (to stderr).
        static void Write(LogType type, string message)
        {
            if (type != LogType.Log) Console.Error.WriteLine((type == LogType.Exception ? "Exception: " : "Error: ") + message);
            else if (defaultLogger.logEnabled) Console.Out.WriteLine(message);
        }

        public static void Log(object message) => Write(LogType.Log, Text(message));
        public static void LogError(object message) => Write(LogType.Error, Text(message));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.ToString());
        public static void LogException(Exception exception, Object context) => LogException(exception);
    }

    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
