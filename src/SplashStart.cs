/*
 * Plays the splash for a fixed time, then loads the LoadingScreen scene additively and flags
 * BatServer that the video ended. Tapping can skip it, but only after one full playthrough has
 * been recorded in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SplashStart : MonoBehaviour
{
    [SerializeField]
    private GameObject tapToSkipText;
    public float videoLength;
    private int videoSkipInt;

    void Start()
    {
        // The key defaults to 0 and is set to 1 only in EnableLoader, so the first launch can't
        // skip.
        videoSkipInt = PlayerPrefs.GetInt("videoSkipInt", 0);
        if (videoSkipInt == 1)
        {
            tapToSkipText.SetActive(true);
        }
        else
        {
            tapToSkipText.SetActive(false);
        }
        // If the player skips, Update cancels this timed call so the loading scene isn't loaded
        // twice.
        Invoke("EnableLoader", videoLength);
    }
    void EnableLoader()
    {
        SceneManager.LoadSceneAsync("LoadingScreen", LoadSceneMode.Additive);
        PlayerPrefs.SetInt("videoSkipInt", 1);
        MonoSingleton<BatServer>.Instance.isVideoEnded = true;
        // Deactivating this object also stops Update, so no later tap can trigger a second load.
        gameObject.SetActive(false);
        tapToSkipText.SetActive(false);

    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) == true && videoSkipInt == 1)
        {
            tapToSkipText.SetActive(false);
            gameObject.SetActive(false);
            SceneManager.LoadSceneAsync("LoadingScreen", LoadSceneMode.Additive);
            CancelInvoke("EnableLoader");
            MonoSingleton<BatServer>.Instance.isVideoEnded = true;
        }
    }

}
