// Plain stand-in for the Facebook SDK for Unity (app events, log-in, sharing), for running the game here.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    // No Facebook app or account is on this machine, so nobody is ever logged in.
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; }
    }

    public static class FB
    {
        static FB()
        {
            Host.OnReset += () =>
            {
                IsInitialized = false;
                ActivateCount = 0;
            };
        }

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        // Stand-in-only: how many times the app was activated (an app event each).
        public static int ActivateCount { get; private set; }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            Host.Later(() =>
            {
                IsInitialized = true;
                Debug.Log("[Facebook] initialized");
                onInitComplete?.Invoke();
            });
        }

        public static void ActivateApp()
        {
            if (!IsInitialized)
            {
                Debug.LogError("[Facebook] ActivateApp called before FB.Init finished");
                return;
            }
            ActivateCount++;
            Debug.Log("[Facebook] app activated");
        }

        /// <summary>
        /// Unlike the SDK, which shows Facebook's log-in, this never opens a dialog and always
        /// answers on a later Host step with a cancelled result.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Debug.Log("[Facebook] log-in: no Facebook app here, log-in cancelled");
            Answer(callback, new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" });
        }

        /// <summary>
        /// Unlike the SDK's share dialog, this posts nothing and always answers with an error
        /// result.
        /// </summary>
        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            const string error = "Share failed: nobody is logged in";
            Debug.Log("[Facebook] share " + contentURL + ": " + error);
            Answer(callback, new Result { Error = error, RawResult = "{\"error\":\"" + error + "\"}" });
        }

        public static class Mobile
        {
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null)
            {
                Answer(callback, new Result { Url = string.Empty, RawResult = "{}" });
            }
        }

        static void Answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
        {
            Host.Later(() => callback?.Invoke(result));
        }

        class Result : IAppLinkResult, ILoginResult, IShareResult
        {
            public string Error { get; set; }
            public bool Cancelled { get; set; }
            public string RawResult { get; set; }
            public string Url { get; set; }
            public string PostId { get; set; }
        }
    }
}
