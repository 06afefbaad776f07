/*
 * Tracks whether Firebase Messaging has delivered a registration token, through a public flag on a
 * singleton.
 */
using Firebase.Messaging;
using UnityEngine;

public class FirebaseNotificationController : MonoSingleton<FirebaseNotificationController>
{
    public bool isTokenReceived;

    private void OnEnable()
    {
        // The handlers are attached in OnEnable and detached in OnDisable, so a disabled component
        // gets no messaging callbacks.
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;
    }

    private void OnDisable()
    {
        FirebaseMessaging.TokenReceived -= OnTokenReceived;
        FirebaseMessaging.MessageReceived -= OnMessageReceived;
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        // Nothing in this class clears the flag once it is set.
        isTokenReceived = true;
    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
    }
}
