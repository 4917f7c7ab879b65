// Stand-in for the Unity engine: Debug, log messages printed to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(Text(message));

        /// <summary>
        /// The context is ignored; Unity uses it to highlight the object when the message is
        /// clicked in the console.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + Text(message));

        public static void LogError(object message) => Console.WriteLine("Error: " + Text(message));

        internal static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);

        private static string Text(object message) => message == null ? "Null" : message.ToString();
    }
}
