/*
 * Keeps the health HUD in step with the player: both sliders always show the same value, and the
 * heart animation runs faster as life drops. Hits, death and life pickups come in through public
 * methods. Game start, player death and quit-to-menu arrive as static events, which are subscribed
 * in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthManagerHUD : MonoBehaviour
{
    [SerializeField]
    private Slider healtSliderMain,heartSlider;
    [SerializeField]
    private Animator healthAnim;

    

    /// <summary>
    /// Life values 4 to 1 map to speeds 1.2, 1.4, 1.8 and 2. Any other life value leaves the speed
    /// unchanged.
    /// </summary>
    public void PlayerGotHit()
    {
            heartSlider.value=healtSliderMain.value = MonoSingleton<PlayerControllerUpgraded>.Instance.playerLife;
        switch (MonoSingleton<PlayerControllerUpgraded>.Instance.playerLife)
        {
            case 4:
                healthAnim.speed = 1.2f;
                break;
            case 3:
                healthAnim.speed = 1.4f;
                break;
            case 2:
                healthAnim.speed = 1.8f;
                break;
            case 1:
                healthAnim.speed = 2f;
                break;
            
        }
  

    }

    /// <summary>
    /// A speed of 0 freezes the heart animation until GameStartPreparation or OnEnable sets it back
    /// to 1.
    /// </summary>
    public void PlayerDeath()
    {
        
        heartSlider.value=healtSliderMain.value = 0;
        healthAnim.speed = 0;

    }

    public void PlayerCollectedLifeLoafer()
    {
        heartSlider.value=healtSliderMain.value = healtSliderMain.maxValue;
    }
    private void GameStartPreparation()
    {
        heartSlider.value=healtSliderMain.value = healtSliderMain.maxValue;
        healthAnim.speed = 1;
    }

    /// <summary>
    /// Sets the sliders to their minimum but leaves the animation speed as it is.
    /// </summary>
    private void PlayerDeadProcedure()
    {
        heartSlider.value = healtSliderMain.value = healtSliderMain.minValue;
    }
    private void OnEnable()
    {
        UIControllerUpgraded.quitGameToMainMenuEvent += PlayerDeadProcedure;
        PlayerControllerUpgraded.playerDeathEvent += PlayerDeadProcedure;
        UIControllerUpgraded.gameStartedEvent += GameStartPreparation;
        heartSlider.value=healtSliderMain.value = healtSliderMain.maxValue;
        healthAnim.speed = 1;
    }
    /// <summary>
    /// Removing the handlers stops the static events from calling into a disabled HUD.
    /// </summary>
    private void OnDisable()
    {
        UIControllerUpgraded.quitGameToMainMenuEvent -= PlayerDeadProcedure;
        PlayerControllerUpgraded.playerDeathEvent -= PlayerDeadProcedure;
        UIControllerUpgraded.gameStartedEvent -= GameStartPreparation;
    }
}
