/*
 * Drives the boss encounters that appear on certain levels. On the game-start event, GameStart
 * reads the current level from the UI controller and, for levels 5, 10, 15, 20, 25 and 30, sets
 * isBullied and picks a boss in the start state. Each frame, Update moves or fades the chosen boss
 * toward its shown pose while the state is start. Once BullyLevelCompleted switches the state to
 * end, Update plays the exit and calls ResetBully when it finishes. ResetBully clears the flags,
 * disables the boss objects and restores their position, scale and alphas; it also runs on player
 * death, on quitting to the main menu and from PlayerKilledTheSpidey.
 */
using UnityEngine;

public class BullyControllerUpgraded : MonoSingleton <BullyControllerUpgraded>
{
    [SerializeField] GameObject boss1, boss2;
    /// <summary>
    /// Public copy of boss 1's local x, refreshed each frame while BOSS_1 is the current boss.
    /// </summary>
    [HideInInspector] public float xPosBoss1;
    SpriteRenderer sprRendBoss3;
    [SerializeField] SpriteRenderer sprRendGlowBoss2, sprRendDarkBoss2;
    [SerializeField] GameObject boss3;
    /// <summary>
    /// Holds the glow sprite's color as set before play; its alpha is the level that the boss 2
    /// glow and the boss 3 sprite fade up to.
    /// </summary>
    Color halfFadedColor;
    public enum BOSS { normal, BOSS_1, BOSS_2, BOSS_3, BOSS_4, BOSS_5, BOSS_6 } 
    public enum State { start, end}
    public BOSS currBoss;
    public State currState;
    public bool isBullied;
    /// <summary>
    /// Boss 1's resting local x, read in Awake; the end state slides back to it and ResetBully
    /// snaps to it.
    /// </summary>
    float startPosBoss1;
    [SerializeField] float moveSpeedBoss1;
    [SerializeField] float halfFadedColorLerpSpeed, colorScaleLerpSpeedBoss2;
    [HideInInspector] public bool isSpecialPickedUp;
    [HideInInspector] public bool startOffense, isSpideyDead;

    void Awake()
    {
        startPosBoss1 = boss1.transform.localPosition.x;
        sprRendBoss3 = boss3.GetComponent<SpriteRenderer>();
        // Must be captured before ResetAlphaBoss2_3 runs, or the fade-in target would be read
        // after the alpha has been set to 0.
        halfFadedColor = sprRendGlowBoss2.color;
        ResetAlphaBoss2_3();
    }

    /// <summary>
    /// Passes alpha 0 to Utility.SetOnlyAlpha for boss 2's glow and dark sprites and for boss 3's
    /// sprite, so each fade-in starts from zero.
    /// </summary>
    private void ResetAlphaBoss2_3()
    {
        sprRendGlowBoss2.color = Utility.SetOnlyAlpha(sprRendGlowBoss2.color, 0);
        sprRendDarkBoss2.color = Utility.SetOnlyAlpha(sprRendDarkBoss2.color, 0);
        sprRendBoss3.color = Utility.SetOnlyAlpha(sprRendBoss3.color, 0);
    }

    /// <summary>
    /// Levels other than these six leave every field untouched; bosses 4 to 6 also clear
    /// isSpideyDead but activate no object.
    /// </summary>
    public void GameStart()
    {
        switch (UIControllerUpgraded.Instance.currentLevelValue)
        {
            case 5:
                isBullied = true;
                boss1.SetActive(true);
                currBoss = BOSS.BOSS_1;
                currState = State.start;
                break;
            case 10:
                isBullied = true;
                boss2.SetActive(true);
                currBoss = BOSS.BOSS_2;
                currState = State.start;
                break;          
            case 15:
                isBullied = true;
                boss3.SetActive(true);
                currBoss = BOSS.BOSS_3;
                currState = State.start;
                break;
            case 20:
                isBullied = true;
                currBoss = BOSS.BOSS_4;
                currState = State.start;
                isSpideyDead = false;
                break;
            case 25:
                isBullied = true;
                currBoss = BOSS.BOSS_5;
                currState = State.start;
                isSpideyDead = false;
                break;
            case 30:
                isBullied = true;
                currBoss = BOSS.BOSS_6;
                currState = State.start;
                isSpideyDead = false;
                break;
        }
    }

    public void BullyLevelCompleted()
    {
        // Switching to end makes Update play the current boss's exit; the reset follows from
        // Update once that exit completes.
        currState = State.end;

        switch (UIControllerUpgraded.Instance.currentLevelValue)
        {
            case 5:
                break;
        }
    }

    /// <summary>
    /// Resets at once, skipping the exit animation that BullyLevelCompleted would trigger.
    /// </summary>
    public void PlayerKilledTheSpidey()
    {
        AudioManagerUpgraded.Instance.PlayBullyDeathSound();
        AudioManagerUpgraded.Instance.SwitchBGSounds(false);
        CameraControllerUpgraded.Instance.moveCam.moveCam = true;
        ResetBully();
    }
    
    // Update is called once per frame
    void Update()
    {
        // Nothing animates unless GameStart set isBullied; ResetBully clears it, which stops this
        // block.
        if (isBullied)
        {
        switch (currBoss)
        {
            case BOSS.normal:
                break;

            //------------------------BOSS-1 STARTS----------------------------------
            case BOSS.BOSS_1:
                xPosBoss1 = boss1.transform.localPosition.x;

                switch (currState)
                {
                    case State.start:
                        // MoveTowards shifts x toward 0 by at most moveSpeedBoss1 units per second
                        // and lands exactly on 0, so the boss holds there until the state changes.
                        boss1.transform.localPosition = new Vector3(Mathf.MoveTowards(boss1.transform.localPosition.x, 0, moveSpeedBoss1 * Time.deltaTime), boss1.transform.localPosition.y, boss1.transform.localPosition.z);
                        break;
                    case State.end:
                        boss1.transform.localPosition = new Vector3(Mathf.MoveTowards(boss1.transform.localPosition.x, startPosBoss1, moveSpeedBoss1 * Time.deltaTime), boss1.transform.localPosition.y, boss1.transform.localPosition.z);

                        // Exact float equality works because MoveTowards returns the target itself
                        // when it is within one step. For example, from x = 4.8 toward 5 with a
                        // step of 0.5, the next frame yields exactly 5 and triggers the reset.
                        if (boss1.transform.localPosition.x == startPosBoss1)
                        {
                            ResetBully();
                        }
                        break;
                }                
                break;
            //------------------------BOSS-1 ENDS----------------------------------

            //------------------------BOSS-2 STARTS----------------------------------
            case BOSS.BOSS_2:
                // Colors are structs, so the alphas are changed on these copies and written back
                // after the state switch.
                Color glowColor = sprRendGlowBoss2.color, darkColor = sprRendDarkBoss2.color;

                switch (currState)
                {
                    case State.start:
                        glowColor.a = Mathf.MoveTowards(glowColor.a, halfFadedColor.a, halfFadedColorLerpSpeed * Time.deltaTime);
                        // The dark overlay rises to full alpha while its y scale grows to 1, both
                        // at colorScaleLerpSpeedBoss2 per second.
                        darkColor.a = Mathf.MoveTowards(darkColor.a, 1, colorScaleLerpSpeedBoss2 * Time.deltaTime);
                        sprRendDarkBoss2.transform.localScale = new Vector3(sprRendDarkBoss2.transform.localScale.x, Mathf.MoveTowards(sprRendDarkBoss2.transform.localScale.y, 1, colorScaleLerpSpeedBoss2 * Time.deltaTime), sprRendDarkBoss2.transform.localScale.z);
                        break;

                    case State.end:
                        glowColor.a = Mathf.MoveTowards(glowColor.a, 0, halfFadedColorLerpSpeed * Time.deltaTime);
                        darkColor.a = Mathf.MoveTowards(darkColor.a, 0, colorScaleLerpSpeedBoss2 * Time.deltaTime);
                        sprRendDarkBoss2.transform.localScale = new Vector3(sprRendDarkBoss2.transform.localScale.x, Mathf.MoveTowards(sprRendDarkBoss2.transform.localScale.y, 0, colorScaleLerpSpeedBoss2 * Time.deltaTime), sprRendDarkBoss2.transform.localScale.z);

                        // Tests the alpha written on the previous frame, so the reset runs one
                        // frame after the dark overlay reaches 0.
                        if (sprRendDarkBoss2.color.a == 0)
                        {
                            // The glow may fade slower; the write below must not bring it back.
                            glowColor.a = 0;
                            ResetBully();
                        }
                        break;
                }

                sprRendGlowBoss2.color = glowColor;
                sprRendDarkBoss2.color = darkColor;
                break;
            //------------------------BOSS-2 ENDS----------------------------------

            //------------------------BOSS-3 STARTS----------------------------------
            case BOSS.BOSS_3:
                // Copy of the boss 3 color, changed below and written back at the end of the case.
                Color boss3Color = sprRendBoss3.color;

                switch (currState)
                {
                    case State.start:
                        // Fades in only to the glow's captured alpha, not to full opacity.
                        boss3Color.a = Mathf.MoveTowards(boss3Color.a, halfFadedColor.a, halfFadedColorLerpSpeed * Time.deltaTime);
                        break;

                    case State.end:
                        boss3Color.a = Mathf.MoveTowards(boss3Color.a, 0, halfFadedColorLerpSpeed * Time.deltaTime);

                        // Like boss 2, this checks the alpha applied last frame, so the reset
                        // comes one frame after the fade reaches 0.
                        if (sprRendBoss3.color.a == 0)
                        {
                            ResetBully();
                        }
                        break;
                }

                sprRendBoss3.color = boss3Color;
                break;
            //------------------------BOSS-3 ENDS----------------------------------

            case BOSS.BOSS_4:
                break;
            
            case BOSS.BOSS_5:
                break;
            
            case BOSS.BOSS_6:
                break;
            
            default:
                break;
        }
        }
    }

    /// <summary>
    /// Returns every boss to its hidden rest pose, whichever one was active. It moves boss 1 back
    /// to startPosBoss1, sets the dark overlay's y scale to 0 so it grows from nothing next time,
    /// sets the alphas to 0 and disables the objects.
    /// </summary>
    private void ResetBully()
    {
        isBullied = false;
        currBoss = BOSS.normal;
        boss1.SetActive(false);
        boss1.transform.localPosition = new Vector3(startPosBoss1, boss1.transform.localPosition.y, boss1.transform.localPosition.z);
        boss2.SetActive(false);
        sprRendDarkBoss2.transform.localScale = new Vector3(sprRendDarkBoss2.transform.localScale.x, 0, sprRendDarkBoss2.transform.localScale.z);
        ResetAlphaBoss2_3();
        boss3.SetActive(false);

        isSpecialPickedUp = startOffense = false;
    }

    #region EVENT REGISTERATION
    /// <summary>
    /// Subscribes while enabled and unsubscribes in OnDisable, so there is one registration per
    /// enable and no handler runs on a disabled object.
    /// </summary>
    private void OnEnable()
    {
        UIControllerUpgraded.gameStartedEvent += GameStart;
        UIControllerUpgraded.quitGameToMainMenuEvent += ResetBully;
        PlayerControllerUpgraded.playerDeathEvent += ResetBully;
    }

    private void OnDisable()
    {
        UIControllerUpgraded.gameStartedEvent -= GameStart;
        UIControllerUpgraded.quitGameToMainMenuEvent -= ResetBully;
        PlayerControllerUpgraded.playerDeathEvent -= ResetBully;
    }
    #endregion
}
