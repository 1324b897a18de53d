// Stand-in for Unity: UnityEngine.Debug — lines go to the console and to Host.LogLines.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write(Convert.ToString(message));
        }

        public static void LogError(object message)
        {
            Write("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Write("Exception: " + exception);
        }

        /// <summary>Any thread may log.</summary>
        private static void Write(string line)
        {
            lock (Host.LogLines)
            {
                Host.LogLines.Add(line);
                Console.WriteLine(line);
            }
        }
    }
}
