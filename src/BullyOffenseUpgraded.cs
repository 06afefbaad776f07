/*
 * Drives the boss-level attacker for the three boss kinds, chosen by
 * BullyControllerUpgraded.Instance.currBoss. While the spider is alive, each frame reads two
 * controller flags, startOffense and isSpecialPickedUp, and clears each one after acting on it in
 * its boss case. startOffense is raised by MoveCamUpgraded when it hits the stopper. A special
 * pick-up opens a 7-second window: boss 4's spider animator freezes, boss 5 becomes erasable, or
 * boss 6 stops rotating and enables its balloon-belly colliders. TimerEnds undoes that window and
 * re-shows the pick-up. SpiderSmasher and SpideyKiller call WebCut and PlayerKilledTheSpidey from
 * their triggers.
 */
using UnityEngine;
using DragonBones;

public class BullyOffenseUpgraded : MonoBehaviour
{
    [SerializeField]
    private GameObject specialPowerUp;
    private bool specialOn;

    /// <summary>
    /// Length of one special window in seconds. regenTimer is reset to this value.
    /// </summary>
    private float powerUpRegenTime = 7f;
    private bool spiderInzone;
    /// <summary>
    /// Counts down only while startRegenTimer is true.
    /// </summary>
    private float regenTimer;

    /// <summary>
    /// Rotation rate of boss 6's fastRotate object in degrees per second: 800 normally, 0 during
    /// the special window.
    /// </summary>
    float speed;
    public bool isErasable;
    bool startRegenTimer;

    [SerializeField]
    Animator spiderAnim, otherAnim;

    [SerializeField]
    GameObject fastRotate;
    [SerializeField]
    Collider2D[] ballonBellys;

    public UnityArmatureComponent spiderBones;

    [SerializeField]
    GameObject spiderReposionedObj;
    [SerializeField]
    GameObject[] bullyKillersReposionedObj;

    [SerializeField]
    Vector3 spiderPosIpad, spiderScaleIpad;
    [SerializeField]
    Vector3[] bullyKillersPosIpad, bullyKillersScaleIpad;

    /// <summary>
    /// On iPad, bosses 5 and 6 move the spider and the first three bully-killer objects to their
    /// serialized positions and scales. This needs at least three entries in each array.
    /// </summary>
    void Start()
    {
        if (UIControllerUpgraded.Instance.isIPad)
        {
            if (BullyControllerUpgraded.Instance.currBoss == BullyControllerUpgraded.BOSS.BOSS_5 ||
                BullyControllerUpgraded.Instance.currBoss == BullyControllerUpgraded.BOSS.BOSS_6)
            {
                spiderReposionedObj.transform.localPosition = spiderPosIpad;
                spiderReposionedObj.transform.localScale = spiderScaleIpad;
                for (int i = 0; i < 3; i++)
                {
                    bullyKillersReposionedObj[i].transform.localPosition = bullyKillersPosIpad[i];
                    bullyKillersReposionedObj[i].transform.localScale = bullyKillersScaleIpad[i];
                }
            }
        }
        // The timer starts full but only runs once the offense start or a pick-up sets
        // startRegenTimer.
        regenTimer = powerUpRegenTime;
        speed = 800f;
    }

    void Update()
    {
        if (!BullyControllerUpgraded.Instance.isSpideyDead)
        {
            // This check runs before the decrement, so the window ends on the frame after the
            // timer drops below zero.
            if (regenTimer < 0)
            {
                TimerEnds();
            }

            if (startRegenTimer && regenTimer > 0)
                regenTimer -= Time.deltaTime;

            switch (BullyControllerUpgraded.Instance.currBoss)
            {
                case BullyControllerUpgraded.BOSS.BOSS_4:
                    #region BOSS_4
                    if (BullyControllerUpgraded.Instance.startOffense)
                    {
                        spiderAnim.SetTrigger("Start");
                        otherAnim.SetTrigger("Start");
                        otherAnim.SetBool("Reset", false);
                        // The timer also starts with the offense, so TimerEnds runs 7 seconds
                        // later even without a pick-up and re-shows the special pick-up.
                        startRegenTimer = true;
                        BullyControllerUpgraded.Instance.startOffense = false;
                    }

                    if (BullyControllerUpgraded.Instance.isSpecialPickedUp)
                    {
                        BullyControllerUpgraded.Instance.isSpecialPickedUp = false;
                        specialOn = true;
                        startRegenTimer = true;
                        // A fresh pick-up restarts the full 7 seconds, even if a window is already
                        // running.
                        regenTimer = powerUpRegenTime;
                        // Freezes the spider animator. TimerEnds sets its speed back to 1.
                        if (spiderAnim.speed == 1)
                        {
                            spiderAnim.speed = 0;
                        }
                    }

                    // With no window on, Reset is true only while the spider's local y lies
                    // strictly between 9.3 and 15. For example, y 12 sets it, while y 8 or y 16
                    // clears it.
                    if (!specialOn)
                    {
                        if (spiderAnim.transform.localPosition.y > 9.3f)
                        {
                            if (spiderAnim.transform.localPosition.y < 15f)
                            {
                                otherAnim.SetBool("Reset", true);

                            }
                            else
                            {
                                otherAnim.SetBool("Reset", false);
                            }
                        }
                        else
                        {
                            otherAnim.SetBool("Reset", false);
                        }
                    }

                    else
                    {
                        otherAnim.SetBool("Reset", false);
                    }

                    break;
                #endregion
                case BullyControllerUpgraded.BOSS.BOSS_5:
                    #region BOSS_5
                    if (BullyControllerUpgraded.Instance.startOffense)
                    {
                        spiderAnim.SetTrigger("Start");
                        startRegenTimer = true;
                        BullyControllerUpgraded.Instance.startOffense = false;
                    }

                    if (BullyControllerUpgraded.Instance.isSpecialPickedUp)
                    {
                        startRegenTimer = true;
                        regenTimer = powerUpRegenTime;
                        BullyControllerUpgraded.Instance.isSpecialPickedUp = false;
                        isErasable = true;
                    }
                    #endregion
                    break;
                case BullyControllerUpgraded.BOSS.BOSS_6:
                    #region BOSS_6
                    if (BullyControllerUpgraded.Instance.startOffense)
                    {
                        spiderAnim.SetTrigger("Start");
                        startRegenTimer = true;
                        BullyControllerUpgraded.Instance.startOffense = false;
                    }

                    if (BullyControllerUpgraded.Instance.isSpecialPickedUp)
                    {
                        startRegenTimer = true;
                        regenTimer = powerUpRegenTime;
                        BullyControllerUpgraded.Instance.isSpecialPickedUp = false;
                        // Stops the rotation and turns on the balloon-belly colliders. TimerEnds
                        // restores a speed of 800 and turns them off.
                        speed = 0;
                        for (int i = 0; i < ballonBellys.Length; i++)
                        {
                            ballonBellys[i].enabled = true;
                        }
                    }
                    // Runs every frame for boss 6, so rotation resumes as soon as speed returns to
                    // 800.
                    fastRotate.gameObject.transform.Rotate(Vector3.forward * speed * Time.deltaTime);
                    break;
                    #endregion
            }
        }
    }

    void TimerEnds()
    {
        // Stops the timer, so it runs again only after the next pick-up or offense start.
        startRegenTimer = false;
        regenTimer = powerUpRegenTime;
        specialOn = false;
        // Shows the pick-up object again so the player can take the special once more.
        if (!specialPowerUp.activeInHierarchy)
            specialPowerUp.SetActive(true);

        switch (BullyControllerUpgraded.Instance.currBoss)
        {
            case BullyControllerUpgraded.BOSS.BOSS_4:
                #region BOSS_4
                spiderAnim.speed = 1;
                break;
            #endregion
            case BullyControllerUpgraded.BOSS.BOSS_5:
                #region BOSS_5
                isErasable = false;
                break;
            #endregion
            case BullyControllerUpgraded.BOSS.BOSS_6:
                #region BOSS_6
                speed = 800f;
                for (int i = 0; i < ballonBellys.Length; i++)
                {
                    ballonBellys[i].enabled = false;
                }

                break;
            #endregion
        }

    }

    public void WebCut()
    {
        spiderAnim.SetTrigger("WebCut");
    }

    public void PlayerKilledTheSpidey()
    {
        // Plays the death animation once at half speed, then hands the kill to the controller.
        // otherAnim is reset only when it is assigned.
        spiderBones.animation.Play("death", 1);
        spiderBones.animation.timeScale = 0.5f;
        BullyControllerUpgraded.Instance.PlayerKilledTheSpidey();
        if (otherAnim != null)
            otherAnim.SetBool("Reset", true);
    }
}
