/*
 * Drives a three-stage gem meter: stars fill a slider, and each time it tops out the HUD awards
 * one gem through UIControllerUpgraded and moves to the next stage, whose size and timings
 * SettingVariables loads. After the latest star a hold timer counts down, then the slider drains
 * and steps back a stage at half fill when it empties. Update does this only while the UI
 * controller reports rushing and a star has arrived since the last reset. Player death and
 * quitting to the menu both return the meter to an empty first stage.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarHUD : MonoBehaviour
{
    /// <summary>
    /// Shows how many stages have been reached; SettingVariables writes whole values from 0 to 3
    /// into it.
    /// </summary>
    [SerializeField] Slider gemSlider;

    /// <summary>
    /// Its maxValue is swapped to the current stage's fill size on every stage change.
    /// </summary>
    [SerializeField] Slider fillSlider;



    /// <summary>
    /// Per-stage maximums for fillSlider; a full star adds 1 and a mini star 0.2, so a size of 5
    /// takes five full stars or 25 mini stars.
    /// </summary>
    [SerializeField] float fillSize1;
    [SerializeField] float fillSize2;
    [SerializeField] float fillSize3;
    [Space]


    [SerializeField] float decreaseAmount1;
    [SerializeField] float decreaseAmount2;
    [SerializeField] float decreaseAmount3;


    float currentDecreaseAmount;

    [Space]
    [SerializeField] float lifeLoseDecreaseAmount1;
    [SerializeField] float lifeLoseDecreaseAmount2;
    [SerializeField] float lifeLoseDecreaseAmount3;


    /// <summary>
    /// Amount PlayerGotHit removes from the fill, taken from the current stage's value.
    /// </summary>
    float currentLifeLoseDecreaseAmount;


    [Space]

    [SerializeField] float decrementHoldTime1;
    [SerializeField] float decrementHoldTime2;
    [SerializeField] float decrementHoldTime3;


    float currentDecrementHoldTime;

    /// <summary>
    /// Set by the first star and cleared by ResetProcedure; Update does nothing while it is false.
    /// </summary>
    bool startFill;

    bool increase;

    float decreaseTimer;

    public enum GEMBAR { bar1, bar2, bar3 };

    public GEMBAR currentFillingBar;

    private void Update()
    {
        if (UIControllerUpgraded.Instance.isRushing && startFill)
        {
            if (increase)
            {
                // Compares truncated values: with maxValue 5 the stage completes only at 5, since
                // 4.9 truncates to 4.
                if ((int)fillSlider.value == (int)fillSlider.maxValue)
                {
                    // The last stage repeats instead of advancing, so each further fill at bar3
                    // still awards a gem and restarts at zero.
                    if (currentFillingBar != GEMBAR.bar3)
                    {
                        currentFillingBar++;
                    }

                    UIControllerUpgraded.Instance.UpdateCollectedGems(1);
                    SettingVariables(true);

                }
                


                // Once the hold time runs below zero the meter drains until the next star sets
                // increase again.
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

                // Drains at one unit per second, because deltaTime is the maximum step.
                fillSlider.value = Mathf.MoveTowards(fillSlider.value, fillSlider.minValue, Time.deltaTime);

                // With minValue 0, truncation makes this fire as soon as the value drops below 1,
                // for example at 0.8.
                if ((int)fillSlider.value == (int)fillSlider.minValue)
                {
                    if ((int)currentFillingBar != 0)
                    {
                        currentFillingBar--;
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

    /// <summary>
    /// Loads the amounts and slider size for currentFillingBar and places both sliders;
    /// isIncrementing picks between starting the stage empty and re-entering it from above at half
    /// fill.
    /// </summary>
    private void SettingVariables(bool isIncrementing)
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
                    // Dropping back into bar1 flips the gem slider between 0 and 1 based on its
                    // whole value.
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


                // Only reached by filling: the gem slider goes from 1 to 2 on entry, to 3 on the
                // next fill, and then stays at 3.
                if (gemSlider.value < 3)
                {
                    gemSlider.value = (int)gemSlider.value == 2 ? 3 : 2;
                }

                fillSlider.value = 0;

                break;

        }
    }

    /// <summary>
    /// Any star interrupts a drain: it restarts the hold timer from the current stage's hold time
    /// and switches Update back to filling.
    /// </summary>
    public void PlayerCollectedAStar(bool isMiniStar)
    {
        if (isMiniStar)
        {
            fillSlider.value += .2f;
        }
        else
        {
            fillSlider.value ++;
        }

        decreaseTimer = currentDecrementHoldTime;
        startFill = true;
        increase = true;
    }


    /// <summary>
    /// Changes neither stage nor timers itself; an emptied slider is handled by Update only while
    /// draining.
    /// </summary>
    public void PlayerGotHit()
    {
        fillSlider.value -= currentLifeLoseDecreaseAmount; 
    }


    void GameStartPreparation()
    {
        currentFillingBar = GEMBAR.bar1;
        decreaseTimer = currentDecrementHoldTime;

        SettingVariables(true);
    }

    /// <summary>
    /// Stops Update's processing until the next star arrives.
    /// </summary>
    void ResetProcedure() 
    {
        currentFillingBar = GEMBAR.bar1;
        SettingVariables(true);

        startFill = false;
    }


    /// <summary>
    /// Handlers added here are removed in OnDisable, so each enable subscribes them once and a
    /// disabled HUD ignores the events.
    /// </summary>
    private void OnEnable()
    {
        GameStartPreparation();
        UIControllerUpgraded.quitGameToMainMenuEvent += ResetProcedure;
        PlayerControllerUpgraded.playerDeathEvent += ResetProcedure;
    }

    private void OnDisable()
    {
        UIControllerUpgraded.quitGameToMainMenuEvent -= ResetProcedure;
        PlayerControllerUpgraded.playerDeathEvent -= ResetProcedure;
    }

}
