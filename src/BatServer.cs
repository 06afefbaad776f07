/*
 * Handles the startup networking for the game. When Firebase Messaging delivers a push token,
 * StartBatServer runs. If no authorization token is stored, it first registers the device with the
 * game API. It then sends the push token with a PATCH and reads the server time into the date and
 * time fields, which GetDateTime turns into seconds since 1970. CloudOnce callbacks set
 * cloudOnceValuesReceivedCheck and isCloudValue. Update uses the first, together with
 * isVideoEnded, to decide when to load the menu scene, and the registration uses the second to
 * decide whether to send the cloud user ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using CloudOnce;
using Firebase.Messaging;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using SimpleJSON;
public class BatServer : MonoSingleton<BatServer>
{
    /// <summary>
    /// Becomes true only after a server time string has been parsed. GetTime also resets it to
    /// false on a request error or when there is no network.
    /// </summary>
    [HideInInspector]
    public bool isConnectedToServer;
    [HideInInspector]
    public bool isGameStarted;
    [HideInInspector]
    public bool isVideoEnded;
    /// <summary>
    /// Set by the CloudOnce load and sign-in-failure callbacks, or by StartBatServer when offline.
    /// Update clears it again after loading the menu, so the menu load happens once.
    /// </summary>
    [HideInInspector]
    public bool cloudOnceValuesReceivedCheck;
    /// <summary>
    /// Hold the last parsed server time. They stay zero until a fetch succeeds, and GetDateTime
    /// reads them.
    /// </summary>
    int month, day, year, hours, minutes, seconds;
    [SerializeField] string base_url = "http://203.0.113.10/pencil_rush/public/api/";
    [SerializeField] string timeUrl = "http://game-server.example/game/data.php";
    /// <summary>
    /// Holds the result of the last CloudOnce load. When it is false, registration sends an empty
    /// play_store_id.
    /// </summary>
    bool isCloudValue;
    bool firebaseTokenReceive;
    string fireBaseToken;
    /// <summary>
    /// Compared against the literal text "null" to choose between registering first and going
    /// straight to the token update.
    /// </summary>
    string authorizationToken;
    /// <summary>
    /// Starts CloudOnce. Its completion and sign-in-failure events reach the handlers that OnEnable
    /// subscribes.
    /// </summary>
    private void Awake()
    {
        Cloud.Initialize(true);
    }
    
    /// <summary>
    /// Runs its steps in a fixed order: register if needed, send the push token, then fetch the
    /// time. Each request waits for the previous one through yield, so the token stored by a
    /// successful registration is already set when the PATCH request is built.
    /// </summary>
    public IEnumerator StartBatServer()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            authorizationToken = CloudOnceController.Instance.GetAuthorizationToken();

            string device_type = string.Empty;
            // Platforms other than Android and iOS, such as the editor, send an empty device_type.
            if (Application.platform == RuntimePlatform.Android)
            {
                device_type = "android";
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                device_type = "ios";
            }

            // A successful registration stores the returned token in both CloudOnce and
            // PlayerPrefs and also assigns it here. Because of that, the block below runs in the
            // same call. On failure the field stays "null" and the PATCH is skipped.
            if (authorizationToken == "null")
            {
                string name = string.Empty;
                string play_store_id = string.Empty;
                // Prefixing string.Empty turns a null token into an empty form value instead of a
                // null one.
                string firebase_id = string.Empty + fireBaseToken;
                string device_id = string.Empty + SystemInfo.deviceUniqueIdentifier;
                if (isCloudValue)
                {
                    play_store_id = string.Empty + CloudOnceController.Instance.GetUserID();
                }
                Debug.Log("name:" + name + "==>play_store_id:" + play_store_id + "==>firebase_id:" + firebase_id +
                    "==>device_id:" + device_id + "==>device_type:" + device_type);
                WWWForm form = new WWWForm();
                form.AddField("name", name);
                form.AddField("play_store_id", play_store_id);
                form.AddField("firebase_id", firebase_id);
                form.AddField("device_id", device_id);
                form.AddField("device_type", device_type);
                using (UnityWebRequest www = UnityWebRequest.Post(base_url + "registration", form))
                {
                    www.SetRequestHeader("Accept", "application/json");
                    yield return www.SendWebRequest();

                    if (www.isNetworkError || www.isHttpError)
                    {
                        Debug.Log("Errorrrrrr 1   " + www.error);
                    }
                    else
                    {
                        Debug.Log("response 2");
                        var json = www.downloadHandler.text;
                        JSONNode Root = JSON.Parse(json);
                        // Reads the token from data.token in the JSON response.
                        string token = Root["data"]["token"].Value;
                        authorizationToken = token;
                        CloudOnceController.Instance.SetAuthorizationToken(token);
                        PlayerPrefsController.Instance.SetAuthorizationToken(token);
                    }
                }
            }

            if (authorizationToken != "null")
            {
                string device_id = string.Empty + SystemInfo.deviceUniqueIdentifier;
                WWWForm form = new WWWForm();
                form.AddField("firebase_id", fireBaseToken);
                form.AddField("device_id", device_id);
                form.AddField("device_type", device_type);

                using (UnityWebRequest www = UnityWebRequest.Post(base_url + "firebasetoken", form))
                {
                    // The request is built with Post so that the form becomes the body, then its
                    // verb is switched to PATCH.
                    www.method = "PATCH";
                    www.SetRequestHeader("Accept", "application/json");
                    // The token is sent as the raw Authorization header value, with no scheme
                    // prefix.
                    www.SetRequestHeader("Authorization", authorizationToken);
                    
                    yield return www.SendWebRequest();

                    if (www.isNetworkError || www.isHttpError)
                    {
                        Debug.Log("Errorrrrrr  2 " + www.error);
                    }
                    else
                    {
                        Debug.Log("response 2" + www.downloadHandler.text);
                    }
                }
            }

            // On an error, only a log is written here, so isConnectedToServer keeps its earlier
            // value.
            using (UnityWebRequest www = UnityWebRequest.Get(base_url+ "time"))
            {
                yield return www.SendWebRequest();

                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(www.error);
                    
                }
                else
                {
                    Debug.Log(www.downloadHandler.text);
                    var json = www.downloadHandler.text;
                    JSONNode Root = JSON.Parse(json);
                    var dateTimeString = Root["data"].Value;
                    Debug.Log(dateTimeString);
                    if (dateTimeString != null)
                    {
                        // Expects data in the form year-month-day/hour:minute:second. For example,
                        // a time part of "09:04:07" gives hours 9, minutes 4 and seconds 7. If the
                        // '/' is missing or a part is not numeric, an exception ends the coroutine
                        // before isConnectedToServer is set.
                        string[] currentTime = dateTimeString.Split('/');
                        string[] dateInFormt = currentTime[0].Split('-');
                        string[] time = currentTime[1].Split(':');
                        year = int.Parse(dateInFormt[0]);
                        month = int.Parse(dateInFormt[1]);
                        day = int.Parse(dateInFormt[2]);
                        hours = int.Parse(time[0]);
                        minutes = int.Parse(time[1]);
                        seconds = int.Parse(time[2]);

                        isConnectedToServer = true;
                    }
                }
            }
        }
        else
        {
            // With no network, the cloud check is marked done so that Update can still load the
            // menu once the video has ended.
            isConnectedToServer = false;
            cloudOnceValuesReceivedCheck = true;
        }

        yield return null;
    }

    /// <summary>
    /// Repeats only the time step of StartBatServer. Unlike that step, it sets isConnectedToServer
    /// to false on a request error or when offline.
    /// </summary>
    public IEnumerator GetTime()
    {
        if(Application.internetReachability != NetworkReachability.NotReachable)
        {
            using (UnityWebRequest www = UnityWebRequest.Get(base_url + "time"))
            {
                yield return www.SendWebRequest();

                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(www.error);
                    isConnectedToServer = false;
                }
                else
                {
                    Debug.Log(www.downloadHandler.text);
                    var json = www.downloadHandler.text;
                    JSONNode Root = JSON.Parse(json);
                    var dateTimeString = Root["data"].Value;
                    Debug.Log(dateTimeString);
                    if (dateTimeString != null)
                    {
                        string[] currentTime = dateTimeString.Split('/');
                        string[] dateInFormt = currentTime[0].Split('-');
                        string[] time = currentTime[1].Split(':');
                        year = int.Parse(dateInFormt[0]);
                        month = int.Parse(dateInFormt[1]);
                        day = int.Parse(dateInFormt[2]);
                        hours = int.Parse(time[0]);
                        minutes = int.Parse(time[1]);
                        seconds = int.Parse(time[2]);
                        isConnectedToServer = true;
                    }
                }
            }
        }
        else
        {
            isConnectedToServer = false;
        }

        yield return null;
    }


    /// <summary>
    /// Needs a prior successful time fetch. With the initial zero fields, the string is not a valid
    /// date and DateTime.Parse throws.
    /// </summary>
    public double GetDateTime()
    {
        string dateTime = month + "/" + day + "/" + year + " " + hours + ":" + minutes + ":" + seconds;

        // The string is built as month/day/year hour:minute:second with unpadded numbers, which
        // the invariant culture accepts. Subtracting the 1970 epoch gives the Unix time in
        // seconds, without any time-zone adjustment.
        return (DateTime.Parse(dateTime, CultureInfo.InvariantCulture) - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds;
    }

    private void Update()
    {
        // Fires once both the cloud data step and the intro video are done. Setting isGameStarted
        // and clearing the check flag keeps later frames from loading the menu again.
        if (cloudOnceValuesReceivedCheck && !isGameStarted && isVideoEnded)
        {
            SceneManager.LoadSceneAsync("Menu2.0", LoadSceneMode.Additive);
            MonoSingleton<MixPanelManager>.Instance.SetOnce();

            isGameStarted = true;
            cloudOnceValuesReceivedCheck = false;
        }
    }


    void OnInitializeComplete()
    {
    }

    /// <summary>
    /// Marks the cloud step done whether or not the load succeeded. The result only decides whether
    /// registration includes the user ID.
    /// </summary>
    void OnCloudLoadComplete(bool result)
    {
        cloudOnceValuesReceivedCheck = true;
        isCloudValue = result;
    }

    void OnSignInFailed()
    {
        cloudOnceValuesReceivedCheck = true;
        Debug.Log("cloudOnceValuesReceivedCheck failed   :"+cloudOnceValuesReceivedCheck);
    }

    /// <summary>
    /// Each token event starts a new StartBatServer run, so every token refresh triggers the
    /// requests again.
    /// </summary>
    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        Debug.Log("Received Registration Token: " + token.Token);
        fireBaseToken = string.Empty + token.Token;
        StartCoroutine(StartBatServer());
    }
    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        Debug.Log("Received a new message");
        string payload = string.Empty;
        if (e.Message.From.Length > 0)
        {
            Debug.Log("from: " + e.Message.From);
        }
        if (e.Message.Data.Count > 0)
        {
            Debug.Log("data:" + e.Message.Data.Count);
            // Only the value of the last entry visited is kept as the payload.
            foreach (var iter in e.Message.Data)
            {
                Debug.Log("Foreach  " + iter.Key + ": " + iter.Value);
                payload = iter.Value;
            }
        }

        JSONNode Root = JSON.Parse(payload);
        string paylodValue = Root["payload"].Value;
        Debug.Log("notification click : " + paylodValue);
        int notification;
        // Tracks a click only when the payload's "payload" field parses as an integer. Any other
        // value is just logged.
        if (int.TryParse(paylodValue, out notification))
            MonoSingleton<MixPanelManager>.Instance.TrackNotificationClicks(notification);
        Debug.Log("data:" + e.Message.Data);
        Debug.Log("MessageId:" + e.Message.MessageId);
        Debug.Log("MessageType:" + e.Message.MessageType);
        Debug.Log("MessageType:" + e.Message.RawData);
    }
    /// <summary>
    /// Subscribes in OnEnable and unsubscribes in OnDisable, so a disabled object stops receiving
    /// callbacks and re-enabling does not add duplicate handlers.
    /// </summary>
    private void OnEnable()
    {
        FirebaseMessaging.MessageReceived += OnMessageReceived;
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        Cloud.OnInitializeComplete += OnInitializeComplete;
        Cloud.OnCloudLoadComplete += OnCloudLoadComplete;
        Cloud.OnSignInFailed += OnSignInFailed;
    }

    private void OnDisable()
    {
        FirebaseMessaging.MessageReceived -= OnMessageReceived;
        FirebaseMessaging.TokenReceived -= OnTokenReceived;
        Cloud.OnInitializeComplete -= OnInitializeComplete;
        Cloud.OnCloudLoadComplete -= OnCloudLoadComplete;
        Cloud.OnSignInFailed -= OnSignInFailed;
    }

}
