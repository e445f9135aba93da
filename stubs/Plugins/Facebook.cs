// Stand-in for the Facebook SDK (Facebook.Unity): init, read-permission login, link sharing; answers on the spot.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IShareResult : IResult { }

    public class FBResult : ILoginResult, IShareResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
    }

    public static class FB
    {
        // Host settings: sign-in is not rebuilt, so login fails unless the host allows it; sharing succeeds unless cancelled.
        public static bool LoginAllowed;
        public static bool ShareCancelled;
        // Links shared, for the host to read.
        public static readonly List<Uri> SharedLinks = new List<Uri>();

        static FB() { Host.Resetting += () => { LoginAllowed = ShareCancelled = IsInitialized = IsLoggedIn = false; SharedLinks.Clear(); }; }

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        public static void Init() { IsInitialized = true; }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            IsLoggedIn = IsInitialized && LoginAllowed;
            callback?.Invoke(new FBResult { Error = IsLoggedIn ? null : "Facebook sign-in is not available" });
        }

        public static void ShareLink(Uri contentURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            if (!ShareCancelled) SharedLinks.Add(contentURL);
            callback?.Invoke(new FBResult { Cancelled = ShareCancelled });
        }
    }
}
