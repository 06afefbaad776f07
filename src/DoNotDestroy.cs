using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Do not destroy everytime while moving on to another level
/// </summary>
public class DoNotDestroy : MonoBehaviour
{

    void Awake()
    {
        // Keeps this object and its children alive across scene loads. It must be a root object.
        DontDestroyOnLoad(this);
    }
}
