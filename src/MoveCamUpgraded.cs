/*
 * Scrolls the camera upward at speed units per second while moveCam is set and the UI controller
 * reports isRushing. Game start turns scrolling on and tutorial start turns it off. Quitting to
 * the menu or player death puts the camera back at the origin. Touching the object named
 * OffenceBullyCamStopper stops scrolling and raises startOffense, which BullyOffenseUpgraded
 * consumes to begin the boss attack.
 */
using UnityEngine;

public class MoveCamUpgraded : MonoBehaviour
{
    public float speed;
    [HideInInspector]
    public bool moveCam;

    private void Update()
    {
        if (UIControllerUpgraded.Instance.isRushing && moveCam)
            transform.Translate(Vector3.up * speed * Time.deltaTime);
    }

    #region Game State Variation
    void GameStarted()
    {
        moveCam = true;
    }


    void TutorialStarted()
    {
        moveCam = false;
    }

    public void ResetProcedure()
    {
        // Snaps all three axes to the world origin, not to the camera's starting position.
        transform.position = Vector3.zero;
        moveCam = false;
    }
    #endregion

    #region EventImplementation
    private void OnEnable()
    {
        UIControllerUpgraded.gameStartedEvent += GameStarted;
        UIControllerUpgraded.tutorialStartedEvent += TutorialStarted;
        UIControllerUpgraded.quitGameToMainMenuEvent += ResetProcedure;
        PlayerControllerUpgraded.playerDeathEvent += ResetProcedure;
    }

    private void OnDisable()
    {
        UIControllerUpgraded.gameStartedEvent -= GameStarted;
        UIControllerUpgraded.tutorialStartedEvent -= TutorialStarted;
        UIControllerUpgraded.quitGameToMainMenuEvent -= ResetProcedure;
        PlayerControllerUpgraded.playerDeathEvent -= ResetProcedure;
    }
    #endregion

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The stopper is matched by object name rather than tag, and it is deactivated so it
        // cannot trigger again while inactive.
        if (other.name == "OffenceBullyCamStopper")
        {
            moveCam = false;
            other.gameObject.SetActive(false);
            BullyControllerUpgraded.Instance.startOffense = true;
        }
    }
}
