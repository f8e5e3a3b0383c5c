// Stands in for Firebase Remote Config (Firebase.RemoteConfig) with no server behind it: a fetch
// completes with nothing new, so every key answers its default, and with no default set, "".
using System;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        public string StringValue { get; internal set; }
    }

    public static class FirebaseRemoteConfig
    {
        public static Task FetchAsync(TimeSpan cacheExpiration) { return Task.CompletedTask; }

        public static bool ActivateFetched() { return false; }

        public static ConfigValue GetValue(string key) { return new ConfigValue { StringValue = "" }; }
    }
}
