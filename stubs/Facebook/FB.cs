// Stands in for the Facebook SDK (Facebook.Unity): a sign-in service where nobody is logged in.
// Init succeeds; a log-in ends cancelled with no token; a Graph API call ends in an error.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get { return null; } }
        public string UserId { get; }
    }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public AccessToken AccessToken { get { return null; } }
        public Texture2D Texture { get { return null; } }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return false; } }

        /// <summary>
        /// onHideUnity is never called here; the SDK calls it when its own UI hides or shows the
        /// game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                Later(() => onInitComplete());
            }
        }

        /// <summary>
        /// Sends no app-activation event here, unlike the SDK, which logs one to Facebook.
        /// </summary>
        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (callback != null)
            {
                Later(() => callback(new Result { Cancelled = true, ResultDictionary = new Dictionary<string, object>() }));
            }
        }

        public static void LogOut() { }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            if (callback != null)
            {
                Later(() => callback(new Result { Error = "Not logged in", ResultDictionary = new Dictionary<string, object>() }));
            }
        }

        /// <summary>The SDK answers on a later frame, after the caller has returned.</summary>
        static void Later(Action action)
        {
            Action once = null;
            once = () => { Engine.AfterUpdate -= once; action(); };
            Engine.AfterUpdate += once;
        }
    }
}
