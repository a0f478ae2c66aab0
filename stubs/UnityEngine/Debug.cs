// Stand-in for the engine's Debug (UnityEngine): log lines go to EngineLoop.Log and Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Log = 3, Exception = 4 }

    public static partial class Debug
    {
        // Plain messages are logged as they are; the others get "Warning: ", "Error: " or "Exception: " in front.
        static void Write(LogType type, string text, string stack = "")
        {
            EngineLoop.AddLog(type == LogType.Log ? text : type + ": " + text);
            if (type == LogType.Exception) Console.Error.WriteLine("[engine] " + text + "\n" + stack);
            Application.RaiseLog(text, stack, type);
        }
        public static void Log(object message) { Write(LogType.Log, message?.ToString() ?? "Null"); }
        public static void LogError(object message) { Write(LogType.Error, message?.ToString() ?? "Null"); }
        public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace ?? ""); }
    }
}
