/*
 * Resolves Firebase's native dependencies at start-up and, only if they are available, subscribes
 * to incoming dynamic links, which are then logged with their original URL.
 */
using Firebase;
using Firebase.DynamicLinks;
using System;
using UnityEngine;


public class FirebaseManager : MonoBehaviour
{
    void Start()
    {
        // ContinueWith may run its callback on a background thread, so the subscription and
        // logging below may happen off Unity's main thread.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
            var dependencyStatus = task.Result;
            if (dependencyStatus == DependencyStatus.Available)
            {
                InitializeFirebase();
            }
            else
            {
                Debug.LogError(String.Format(
                  "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
            }
        });
    }
    private void InitializeFirebase()
    {
        
        // Subscribing here, after the dependency check, means no link handler is attached when
        // dependencies are missing.
        DynamicLinks.DynamicLinkReceived += OnDynamicLink;
    }
    private void OnDisable()
    {
    }
    private void OnDynamicLink(object sender, EventArgs args)
    {
        var dynamicLinkEventArgs = args as ReceivedDynamicLinkEventArgs;
        Debug.LogFormat("Received dynamic link {0}", dynamicLinkEventArgs.ReceivedDynamicLink.Url.OriginalString);
    }
}
