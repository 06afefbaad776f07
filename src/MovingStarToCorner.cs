/*
 * Flies a star toward a fixed corner while the UI reports rushing, then resets it. The corner's x
 * is -2.6 and its y is the camera controller's yBounds.x, read once in Awake.
 */
using UnityEngine;

public class MovingStarToCorner : MonoBehaviour
{
    Vector2 cornerPos;

    [SerializeField]
    private float speed;

    private void Awake()
    {
        cornerPos = new Vector2(-2.6f, MonoSingleton<CameraControllerUpgraded>.Instance.yBounds.x);

      
    }
    void Update()
    {
        if (MonoSingleton<UIControllerUpgraded>.Instance.isRushing)
        {
            transform.position = Vector3.MoveTowards(transform.position, cornerPos, speed * Time.deltaTime);


            // Within 0.2 units of the corner the star returns to the origin and deactivates.
            // Quitting to the menu or player death does the same through the events subscribed in
            // OnEnable.
            if (Utility.VectorApproximation(transform.position, cornerPos, 0.2f))
            {
                RestartProcedure();
            }
        }
    }

    void RestartProcedure()
    {
        transform.position = Vector3.zero;

        gameObject.SetActive(false);
    }

    void OnEnable()
    {

        UIControllerUpgraded.quitGameToMainMenuEvent += RestartProcedure;
        PlayerControllerUpgraded.playerDeathEvent += RestartProcedure;
    }

    void OnDisable()
    {
        UIControllerUpgraded.quitGameToMainMenuEvent -= RestartProcedure;
        PlayerControllerUpgraded.playerDeathEvent -= RestartProcedure;
    }
}
