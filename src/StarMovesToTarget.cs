/*
 * Moves a star at 15 units per second while the UI reports rushing. It heads toward the player
 * when isMagnet is set and toward the player's star-corner object otherwise. Arriving within 0.01
 * units, quitting to the menu or player death resets it to the origin and deactivates it.
 */
using UnityEngine;

public class StarMovesToTarget : MonoBehaviour
{
    private Vector3 targetPos;

    private float speed = 15f;

    void Update()
    {
        if (MonoSingleton<UIControllerUpgraded>.Instance.isRushing)
        {
            transform.position = Vector3.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);

            if (Utility.VectorApproximation(transform.position, targetPos, 0.01f))
            {
                PlayerDeadProcedure();
            }


            // The target is refreshed after each move, so every frame steps toward the position
            // sampled on the frame before, which lets the star follow a moving player.
            if (isMagnet)
            {
                targetPos = MonoSingleton<PlayerControllerUpgraded>.Instance.transform.position;
            }
            else
            {
                targetPos = MonoSingleton<PlayerControllerUpgraded>.Instance.starCornerPos.transform.position;
            }
        }
    }


    public void PlayerDeadProcedure()
    {
        transform.position = Vector3.zero;

        gameObject.SetActive(false);
    }

    void OnEnable()
    {

        UIControllerUpgraded.quitGameToMainMenuEvent += PlayerDeadProcedure;
        PlayerControllerUpgraded.playerDeathEvent += PlayerDeadProcedure;
    }

    void OnDisable()
    {
        UIControllerUpgraded.quitGameToMainMenuEvent -= PlayerDeadProcedure;
        PlayerControllerUpgraded.playerDeathEvent -= PlayerDeadProcedure;
    }

    [HideInInspector]
    public bool isMagnet = false;
}
