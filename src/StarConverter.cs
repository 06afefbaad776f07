/*
 * Tracks a star-combo meter during a rush: collected stars fill fillSlider, and a full bar steps
 * up to the next of three bars and raises gemSlider, whose value plus one is the gem multiplier
 * passed on when a full star is collected. After each star a hold timer runs; when it expires the
 * bar drains at one unit per second and, once empty, drops back a bar. A hit, a death or quitting
 * to the menu resets the meter to bar 1 and stops it until the next star.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StarConverter : MonoBehaviour
{
    public enum GEMBAR { bar1, bar2, bar3 };

    [SerializeField]
    Slider gemSlider;

    [SerializeField]
    Slider fillSlider;

    [SerializeField]
    float fillSize1;

    [SerializeField]
    float fillSize2;

    [SerializeField]
    float fillSize3;

    [SerializeField]
    TextMeshProUGUI multiplierText;

    [SerializeField]
    float decreaseAmount1;

    [SerializeField]
    float decreaseAmount2;

    [SerializeField]
    float decreaseAmount3;

    float currentDecreaseAmount;

    [SerializeField]
    float lifeLoseDecreaseAmount1;

    [SerializeField]
    float lifeLoseDecreaseAmount2;

    [SerializeField]
    float lifeLoseDecreaseAmount3;

    float currentLifeLoseDecreaseAmount;

    [SerializeField]
    float decrementHoldTime1;

    [SerializeField]
    float decrementHoldTime2;

    [SerializeField]
    float decrementHoldTime3;

    float currentDecrementHoldTime;

    bool startFill;

    bool increase;

    float decreaseTimer;

    int multiplier;

    /// <summary>
    /// Bar being filled; SettingVariables reads it to load that bar's size, hold time and gem
    /// level.
    /// </summary>
    public GEMBAR currentFillingBar;

    void Update()
    {
        // Nothing moves outside a rush or before the first star since the last reset.
        if (MonoSingleton<UIControllerUpgraded>.Instance.isRushing && startFill)
        {
            if (increase)
            {
                // Values are truncated, so a bar counts as full once its integer part reaches the
                // max; on bar3 the bar index stays put and SettingVariables only moves gemSlider.
                if ((int)fillSlider.value == (int)fillSlider.maxValue)
                {
                    if (currentFillingBar != GEMBAR.bar3)
                    {
                        currentFillingBar = currentFillingBar + 1;
                    }
                    
                    SettingVariables(true);
                }

                // Each star resets decreaseTimer; once it drops below zero the bar starts
                // draining.
                if (decreaseTimer < 0)
                {
                    increase = false;
                }
                else
                {
                    decreaseTimer -= Time.deltaTime;
                }
            }
            else
            {
                // Frame time is the step, so the bar drains one slider unit per second.
                fillSlider.value = Mathf.MoveTowards(fillSlider.value, fillSlider.minValue, Time.deltaTime);

                if ((int)fillSlider.value == (int)fillSlider.minValue)
                {
                    // An empty bar above bar1 steps down one bar and refills half way; an empty
                    // bar1 is reset to zero on each frame.
                    if (currentFillingBar != 0)
                    {

                        currentFillingBar = currentFillingBar - 1;

                        SettingVariables(false);
                    }
                    else
                    {
                        SettingVariables(true);
                    }
                }
            }
        }
    }

    void SettingVariables(bool isIncrementing)
    {
        switch (currentFillingBar)
        {
            case GEMBAR.bar1:

                currentDecreaseAmount = decreaseAmount1;

                currentLifeLoseDecreaseAmount = lifeLoseDecreaseAmount1;

                currentDecrementHoldTime = decrementHoldTime1;

                fillSlider.maxValue = fillSize1;

                if (isIncrementing)
                {
                    gemSlider.value = 0;
                    fillSlider.value = 0;
                }
                else
                {
                    // Stepping down into bar1 flips gemSlider between 0 and 1: from 2 it goes to
                    // 1, from 1 to 0.
                    gemSlider.value = (int)gemSlider.value == 1 ? 0 : 1;
                    fillSlider.value = fillSlider.maxValue / 2;
                }




                break;

            case GEMBAR.bar2:

                currentDecreaseAmount = decreaseAmount2;

                currentLifeLoseDecreaseAmount = lifeLoseDecreaseAmount2;

                currentDecrementHoldTime = decrementHoldTime2;

                fillSlider.maxValue = fillSize2;

                if (isIncrementing)
                {
                    gemSlider.value = 1;
                    fillSlider.value = 0;
                }
                else
                {
                    gemSlider.value = 2;
                    fillSlider.value = fillSlider.maxValue / 2;
                }
                

                break;

            case GEMBAR.bar3:

                currentDecreaseAmount = decreaseAmount3;

                currentLifeLoseDecreaseAmount = lifeLoseDecreaseAmount3;

                currentDecrementHoldTime = decrementHoldTime3;

                fillSlider.maxValue = fillSize3;


                //making sure the player tapping more cant proceed up
                if (gemSlider.value < 3)
                {
                    // Reaching bar3 from bar2 at gem level 1 sets 2, and filling bar3 again sets
                    // 3, after which this branch no longer changes it.
                    gemSlider.value = (int)gemSlider.value == 2 ? 3 : 2;
                    fillSlider.value = 0;
                }


                break;
        }

        //Updating Multiplier
        multiplier = (int)gemSlider.value + 1;

        // The shown total folds in gemMultiplier and doubleMint; gem level 2 with values 1 and 2
        // shows 6X, and a total of 1 shows nothing.
        if (multiplier * MonoSingleton<UIControllerUpgraded>.Instance.gemMultiplier * MonoSingleton<UIControllerUpgraded>.Instance.doubleMint > 1)
        {
            multiplierText.text = multiplier * MonoSingleton<UIControllerUpgraded>.Instance.gemMultiplier * MonoSingleton<UIControllerUpgraded>.Instance.doubleMint + "X";
        }
        else
        {
            multiplierText.text = string.Empty;
        }
    }

    public void PlayerCollectedAStar(bool isMiniStar)
    {

        if (isMiniStar)
        {
            // Four mini stars equal one full star, but only full stars award gems, at the current
            // multiplier.
            fillSlider.value += 0.25f;
        }
        else
        {
            fillSlider.value += 1;
            MonoSingleton<UIControllerUpgraded>.Instance.UpdateCollectedGems(multiplier);
        }


        // Each star restarts the hold time and switches back to filling, which also stops any
        // drain.
        decreaseTimer = currentDecrementHoldTime;

        startFill = true;

        increase = true;
    }
    public void PlayerGotHit()
    {
        ResetProcedure();
    }

    void GameStartPreparation ()
    {
        currentFillingBar = 0;

        decreaseTimer = currentDecrementHoldTime;
        
        SettingVariables(true);
    }

    void ResetProcedure ()
    {
        currentFillingBar = 0;

        SettingVariables(true);

        // The meter stays idle until PlayerCollectedAStar sets startFill again.
        startFill = false;
        
    }

    void OnEnable()
    {

        GameStartPreparation();

        // Both handlers are removed in OnDisable, so each enable adds them once.
        UIControllerUpgraded.quitGameToMainMenuEvent += ResetProcedure;
        PlayerControllerUpgraded.playerDeathEvent += ResetProcedure;

        
    }

    void OnDisable()
    {
        UIControllerUpgraded.quitGameToMainMenuEvent -= ResetProcedure;
        PlayerControllerUpgraded.playerDeathEvent -= ResetProcedure;
    }
}
