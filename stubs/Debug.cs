/* Stands in for Unity's Debug: log lines go to Host.Print as "[log] ", "[warning] " and "[error] "; an exception
   (from a script's message or coroutine) is an error line. unityLogger.logEnabled false silences them. */
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static Logger unityLogger { get; } = new Logger();

        public static void Log(object message) => Print("[log] ", message);
        public static void LogWarning(object message) => Print("[warning] ", message);
        public static void LogError(object message) => Print("[error] ", message);
        public static void LogException(Exception e)
        {
            string at = e.StackTrace?.Split('\n')[0].Trim();
            Print("[error] ", e.GetType().Name + ": " + e.Message + (at != null ? " " + at : ""));
        }

        static void Print(string kind, object message) { if (unityLogger.logEnabled) Host.Print(kind + message); }
    }

    public class Logger
    {
        public bool logEnabled { get; set; } = true;
    }
}
