// Stands in for Firebase Analytics (Firebase.Analytics): records each event and user property it is
// given, for tests to read.
using System.Collections.Generic;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public string Name { get; }
        public object Value { get; }

        public Parameter(string name, string value) { Name = name; Value = value; }
        public Parameter(string name, long value) { Name = name; Value = value; }
        public Parameter(string name, double value) { Name = name; Value = value; }
    }

    public static class FirebaseAnalytics
    {
        /// <summary>Every logged event, in order: its name and parameters.</summary>
        public static readonly List<KeyValuePair<string, Parameter[]>> Events = new List<KeyValuePair<string, Parameter[]>>();
        public static readonly Dictionary<string, string> UserProperties = new Dictionary<string, string>();

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            lock (Events)
            {
                Events.Add(new KeyValuePair<string, Parameter[]>(name, parameters));
            }
        }

        public static void LogEvent(string name, string parameterName, long parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        public static void SetUserProperty(string name, string property)
        {
            lock (UserProperties)
            {
                // A null property stays here as a null entry, while Firebase removes a user
                // property that is set to null.
                UserProperties[name] = property;
            }
        }
    }
}
