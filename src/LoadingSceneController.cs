using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingSceneController : MonoBehaviour
{
    //Unloads the loading screen a short delay after loading has completed

    [SerializeField]private float defaultDelayTime = 1f;

    private void Update()
    {
        if (UIControllerUpgraded.Instance.isLoadComplete)
        {
            // Cleared at once so that each completed load schedules only one unload. The delay is
            // in seconds.
            UIControllerUpgraded.Instance.isLoadComplete = false;
            Invoke("UnLoadTheLoader",defaultDelayTime);
        }
    }

    //unload the loading screen scene
    void UnLoadTheLoader()
    {
        SceneManager.UnloadSceneAsync("LoadingScreen");
    } 
}
