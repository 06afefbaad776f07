/*
 * Fetches the current time as plain text from _url and stores it in fields that GetDateTime turns
 * into seconds since 1970. It also shares BatServer's rule for loading the menu once the cloud
 * step and the intro video are done. A static Instance keeps only the first copy alive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Globalization;
using CloudOnce;
using UnityEngine.SceneManagement;
using SimpleJSON;
public class TimeFetcher : MonoBehaviour
{
    public static TimeFetcher Instance;

    [SerializeField] string _url = "https://game-server.example/game/data.php";
    string webString;

    public bool isTimeReceived;

    [HideInInspector]
    public bool cloudOnceValuesReceivedCheck;
    [HideInInspector]
    public bool dateTimeCheckFromServer;
    [HideInInspector]
    public bool isGameStarted;
    [HideInInspector]
    public bool isVideoEnded;
    int month, day, year, hours, minutes, seconds;

    void Awake()
    {
        // Any later copy destroys its own GameObject, so Instance always points to the first one
        // created.
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }
    }
    public IEnumerator GetTime()
    {
        if(Application.internetReachability != NetworkReachability.NotReachable)
        {
            // Unlike BatServer, the whole body is treated as the time string rather than read from
            // JSON.
            using (UnityWebRequest www = UnityWebRequest.Get(_url))
            {
                yield return www.SendWebRequest();

                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(www.error);
                    isTimeReceived = false;
                    // On an error, webString is set to null, which skips parsing below and leaves
                    // the earlier time fields untouched.
                    webString = null;
                }
                else
                {
                    webString = (www.downloadHandler.text);
                }
            }
            if (webString != null)
            {
                // Expects year-month-day/hour:minute:second. For example, a time part of
                // "09:04:07" gives hours 9, minutes 4 and seconds 7. A missing '/' or a
                // non-numeric part throws and ends the coroutine.
                string[] currentTime = webString.Split('/');
                string[] dateInFormt = currentTime[0].Split('-');
                string[] time = currentTime[1].Split(':');
                year = int.Parse(dateInFormt[0]);
                month = int.Parse(dateInFormt[1]);
                day = int.Parse(dateInFormt[2]);
                hours = int.Parse(time[0]);
                minutes = int.Parse(time[1]);
                seconds = int.Parse(time[2]);
                dateTimeCheckFromServer = true;
                isTimeReceived = true;
            }

        }
        else
        {
            // Offline, the cloud check is marked done so that the menu can still load. webString
            // keeps whatever value it had before.
            cloudOnceValuesReceivedCheck = true;
            isTimeReceived = false;
        }

        yield return null;
    }

    private void Update()
    {
        if (cloudOnceValuesReceivedCheck && !isGameStarted && isVideoEnded)
        {
            SceneManager.LoadSceneAsync("Menu2.0", LoadSceneMode.Additive);
            MonoSingleton<MixPanelManager>.Instance.SetOnce();
            isGameStarted = true;
            cloudOnceValuesReceivedCheck = false;
        }
    }

    public void GetCurrentTime()
    {
        // The coroutine is started by name, so the string must match the method name. This also
        // lets StopCoroutine("GetTime") stop it.
        StartCoroutine("GetTime");
    }

    /// <summary>
    /// Needs a prior successful fetch, because the all-zero fields do not form a valid date.
    /// </summary>
    public double GetDateTime()
    {
        string dateTime = month + "/" + day + "/" + year + " " + hours + ":" + minutes + ":" + seconds;

        return (DateTime.Parse(dateTime, CultureInfo.InvariantCulture) - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds;
    }

    void OnCloudLoadCompleted(bool result)
    {
        // Unlike BatServer, a failed cloud load leaves the flag false. The menu then waits for a
        // sign-in failure or an offline GetTime.
        cloudOnceValuesReceivedCheck = result;
    }

    void OnSignInFailed()
    {
        cloudOnceValuesReceivedCheck = true;
    }

    private void OnEnable()
    {
        Cloud.OnCloudLoadComplete += OnCloudLoadCompleted;
        Cloud.OnSignInFailed += OnSignInFailed;
    }

    private void OnDisable()
    {
        Cloud.OnCloudLoadComplete -= OnCloudLoadCompleted;
        Cloud.OnSignInFailed -= OnSignInFailed;
    }
}
