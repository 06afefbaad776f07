/*
 * Keeps the Facebook SDK initialized and reports app activation each time the component wakes or
 * the app returns to the foreground, and offers login and link-sharing entry points. Awake and
 * OnApplicationPause use the same pattern: activate at once if the SDK is ready, otherwise
 * initialize first and activate inside the init callback.
 */
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;
using System;

public class FaceBookActivityManager : MonoBehaviour
{
    private void Awake()
    {
        // Initialize the Facebook SDK
        if(FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            // ActivateApp runs inside the init callback because it needs a ready SDK, and Init
            // finishes asynchronously.
            FB.Init(() =>
            {
                FB.ActivateApp();

                // Deferred app-link data is requested only on this first-initialization path, not
                // when the SDK was already initialized or on resume.
                FB.Mobile.FetchDeferredAppLinkData(DeepLinkCallback);

            }, null);
        }       
    }
    private void DeepLinkCallback(IAppLinkResult result)
    {
        // An empty Url means no deferred link was waiting for this install.
        if (!string.IsNullOrEmpty(result.Url))
        {
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Check the pauseStatus to see if we are in the foreground
        // or background
        if (!pauseStatus)
        {
            //app resume
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                FB.Init(() =>
                {
                    FB.ActivateApp();

                }, null);
            }

        }
    }
    public void LogIn()
    {
        FB.LogInWithReadPermissions(null, OnLogin);
    }
    private void OnLogin(ILoginResult result)
    {
        // Login success is read from the SDK's global state rather than from the result object.
        if (FB.IsLoggedIn)
        {
            // AccessToken class will have session details
            var aToken = Facebook.Unity.AccessToken.CurrentAccessToken;
        }
        else
        {
        }
    }
    public void Share()
    {

        // The arguments are, in order, the content link, its title, its description and a preview
        // image link; OnShare receives the outcome.
        FB.ShareLink(new Uri("https://studio.example/"),
        "vedha share image",
        "player designed this bully",
            new Uri("https://cdn.studio.example/share.png"),
        callback: OnShare);
    }
    private void OnShare(IShareResult result)
    {
        // Cancellation and errors are checked first, so a PostId is only considered for a share
        // that succeeded.
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
        }
        else if (!string.IsNullOrEmpty(result.PostId))
        {
        }

    }
}
