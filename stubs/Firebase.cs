// Stand-in for the Firebase Analytics SDK (Firebase.Analytics): each call prints one line and is kept
// in Logged.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public readonly string Name;
        public readonly object Value;

        public Parameter(string parameterName, string parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, int parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, float parameterValue) { Name = parameterName; Value = parameterValue; }
    }

    public static class FirebaseAnalytics
    {
        public static readonly List<string> Logged = new List<string>();

        public static void SetUserProperty(string name, string property) { Keep("SetUserProperty " + name + "=" + property); }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Keep("LogEvent " + name + " " + string.Join(",", parameters.Select(p => p.Name + "=" + p.Value)));
        }

        private static void Keep(string line)
        {
            Debug.Log("Firebase." + line);
            Logged.Add(line);
        }
    }
}
