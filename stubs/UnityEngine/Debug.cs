// Stand-in for Unity's Debug: log lines go to Host.Logs (errors also to stderr); lines are not drawn.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Host.Logs.Add(message == null ? "Null" : message.ToString()); }

        public static void LogError(object message)
        {
            Host.Logs.Add("Error: " + message);
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception) { LogError(exception); }

        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color)) { }
    }
}
