/*
 * Runs the tutorial as a state machine in Update: the first step waits until the player has drawn
 * enough, then each later step advances when the player's height passes a fixed y threshold,
 * toggling the health HUD and a teaching object on the way. The last threshold reports completion
 * to UIControllerUpgraded and freezes time. On death, ResetCamOnDeath moves the camera to a
 * checkpoint picked by the current step and reactivates the tutorial power-ups.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialController : MonoBehaviour
{
    Vector3 currPos;
    Vector3 lastPos;

    [SerializeField] GameObject[] powerUpsInTutorialArray;

    /// <summary>
    /// Drawing is counted per frame, not per distance: each frame with the button held and a
    /// changed position adds incrementerPerInch, so a quota of 10 at 0.5 needs 20 such frames.
    /// </summary>
    [SerializeField] float drawingQuota;
    [SerializeField] float playerCurrDrawDist;
    [SerializeField] float incrementerPerInch;

    public enum TutorialSection { TeachToDraw, TeachAssignments, TeachHealth, TeachObstacles, TeachPowerUps, TeachHealthPickUP, CompleteTutorial };

    public TutorialSection currSelection;

    // Start is called before the first frame update
    void Start()
    {
        currSelection = TutorialSection.TeachToDraw;
    }

    /// <summary>
    /// Camera positions for the obstacle, power-up and health pick-up steps, in that order;
    /// GetCheckpointPosition reads the first three.
    /// </summary>
    [SerializeField] List<Vector3> cameraCheckpointPositions = new List<Vector3>();

    bool healthHelpTextComplete;

    [SerializeField] GameObject healthTeachObject;

    // Update is called once per frame
    void Update()
    {
        switch (currSelection)
        {
            case TutorialSection.TeachToDraw:

                // currPos has to be refreshed before PlayerDrawing compares it with lastPos.
                currPos = PlayerControllerUpgraded.Instance.transform.position;
                if (PlayerDrawing())
                {
                    currSelection = TutorialSection.TeachAssignments;
                    PlayerControllerUpgraded.Instance.canPause = true;
                    
                } 

                break;

            case TutorialSection.TeachAssignments:

                if (PlayerControllerUpgraded.Instance.transform.position.y > 13)
                {
                    currSelection = TutorialSection.TeachHealth;
                }

                break;
            
            case TutorialSection.TeachHealth:

                // Below y 17 the health HUD is hidden every frame; crossing 17 shows it and the
                // teaching object, so between 13 and 17 no health display is visible.
                if (PlayerControllerUpgraded.Instance.transform.position.y < 17)
                {
                    if (!healthHelpTextComplete)
                    {
                        currSelection = TutorialSection.TeachHealth;
                        PlayerControllerUpgraded.Instance.healthHUD.gameObject.SetActive(false);
                    }

                }
                else
                {
                    healthHelpTextComplete = true;
                    PlayerControllerUpgraded.Instance.healthHUD.gameObject.SetActive(true);

                    healthTeachObject.SetActive(true);
                    currSelection = TutorialSection.TeachObstacles;
                }
                
               


                break;

            case TutorialSection.TeachObstacles:

                if (PlayerControllerUpgraded.Instance.transform.position.y > 39.9)
                {
                    currSelection = TutorialSection.TeachPowerUps;
                    healthTeachObject.SetActive(false);
                }

                break;

            case TutorialSection.TeachPowerUps:

                if (PlayerControllerUpgraded.Instance.transform.position.y > 63.5)
                {
                    currSelection = TutorialSection.TeachHealthPickUP;
                }

                break;

            case TutorialSection.TeachHealthPickUP:

                if (PlayerControllerUpgraded.Instance.transform.position.y > 90.05)
                {
                    UIControllerUpgraded.Instance.TutorialCompleted();
                    currSelection = TutorialSection.CompleteTutorial;
                    // Time-based updates stop while timeScale is 0, so the game stays frozen until
                    // other code restores it.
                    Time.timeScale = 0;
                }

                break;
        }
    }

    /// <summary>
    /// Returns true on the frame the quota is reached and starts the camera; lastPos is updated
    /// only on frames that fall short.
    /// </summary>
    bool PlayerDrawing()
    {
        if (Input.GetMouseButton(0))
        {
            if (currPos != lastPos)
            {
                playerCurrDrawDist += incrementerPerInch;
                if (playerCurrDrawDist >= drawingQuota)
                {

                    CameraControllerUpgraded.Instance.moveCam.moveCam = true;
                    return true;
                }
                lastPos = PlayerControllerUpgraded.Instance.transform.position;
            }


        }
        return false;
    }

    public Vector3 GetCheckpointPosition()
    {
        // Code before the coroutine's first yield runs at once, so the power-ups are active again
        // before the position is returned.
        StartCoroutine(RespawnPowerUps());

        switch (currSelection)
        {
            case TutorialSection.TeachObstacles:
                return cameraCheckpointPositions[0];

            case TutorialSection.TeachPowerUps:
                return cameraCheckpointPositions[1];

            case TutorialSection.TeachHealthPickUP:
                return cameraCheckpointPositions[2];
        }

        // Earlier steps and the completed state fall back to the world origin.
        return Vector3.zero;
    }

    public void ResetCamOnDeath()
    {
        CameraControllerUpgraded.Instance.moveCam.transform.position = GetCheckpointPosition();
    }

    IEnumerator RespawnPowerUps()
    {
        foreach (GameObject powerUp in powerUpsInTutorialArray)
        {
            powerUp.SetActive(true);
        }
        yield return null;
    }
}
