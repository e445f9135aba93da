/*
 * Wraps the Facebook SDK behind a lazily created singleton. The first read of Instance builds a
 * GameObject that survives scene loads, and its Awake starts the SDK once. Login reports through a
 * success callback or a failure callback, and sharing posts the store link built from this app's
 * identifier.
 */
using System;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Facebook login and sharing of the game's store page.
/// </summary>
public class FbFunctions : MonoBehaviour
{
    private static FbFunctions instance;

    public static FbFunctions Instance
    {
        get
        {
            if (instance == null)
            {
                // AddComponent runs Awake at once, so FB.Init has been called before Instance
                // returns the new object.
                instance = new GameObject("FbFunctions").AddComponent<FbFunctions>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    private void Awake()
    {
        if (!FB.IsInitialized)
        {
            FB.Init();
        }
    }

    public void CallFBLogin(UnityAction onSuccess, UnityAction onFail)
    {
        FB.LogInWithReadPermissions(new[] { "public_profile" }, result =>
        {
            // An error, a cancelled dialog or a missing login all lead to onFail. Only a login
            // with none of these reaches onSuccess.
            if (FB.IsLoggedIn && string.IsNullOrEmpty(result.Error) && !result.Cancelled)
            {
                onSuccess();
            }
            else
            {
                onFail();
            }
        });
    }

    /// <summary>
    /// onSuccess runs only when the post was shared.
    /// </summary>
    public void ShareOnFacebook(UnityAction onSuccess)
    {
        FB.ShareLink(new Uri("https://play.google.com/store/apps/details?id=" + Application.identifier), callback: result =>
        {
            // An error or a cancelled share ends here without any call, so callers get no notice
            // of failure.
            if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
            {
                onSuccess();
            }
        });
    }
}
