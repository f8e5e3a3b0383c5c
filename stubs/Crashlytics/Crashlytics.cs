// Stands in for Fabric Crashlytics (Fabric.Crashlytics): records the custom exceptions it is given,
// for tests to read.
using System.Collections.Generic;

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        /// <summary>Each recorded exception as { name, reason, stack trace }.</summary>
        public static readonly List<string[]> Exceptions = new List<string[]>();

        public static void RecordCustomException(string name, string reason, string stackTraceString)
        {
            Exceptions.Add(new[] { name, reason, stackTraceString });
        }
    }
}
