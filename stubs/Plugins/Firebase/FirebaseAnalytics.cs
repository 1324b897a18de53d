// Replacement for the Firebase Analytics plug-in: analytics is a service that is not rebuilt, so each
// event is printed as one console line and kept for the host side to read.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string Name;
        internal readonly string Value;

        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }
    }

    public static class FirebaseAnalytics
    {
        public const string EventAppOpen = "app_open";

        /// <summary>
        /// Host side, not Firebase API: every event logged since the last Host.Reset, as printed without
        /// the "[Analytics] " prefix, e.g. "Returning_User profile_complete=True".
        /// </summary>
        public static readonly List<string> LoggedEvents = new List<string>();

        static FirebaseAnalytics()
        {
            Host.Cleared += LoggedEvents.Clear;
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            string line = string.Join(" ", new[] { name }.Concat(parameters.Select(p => p.Name + "=" + p.Value)));
            LoggedEvents.Add(line);
            Console.WriteLine("[Analytics] " + line);
        }

        /// <summary>Logged as the screen_view event, with the screen's name and class.</summary>
        public static void SetCurrentScreen(string screenName, string screenClass)
        {
            LogEvent("screen_view", new Parameter("screen_name", screenName), new Parameter("screen_class", screenClass));
        }
    }
}
