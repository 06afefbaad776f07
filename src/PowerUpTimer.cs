/*
 * Keeps the eight slider images of the power-up timer showing the icon of whichever power-up
 * PlayerControllerUpgraded reports as active. It also scales the timer animation's playback speed
 * by that controller's dividerValue.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpTimer : MonoBehaviour
{
    [SerializeField] Animator anim;
    [SerializeField] Image[] sliderImages;
    [SerializeField] Sprite freeze;
    [SerializeField] Sprite ballonbelly;
    [SerializeField] Sprite composheild;
    [SerializeField] Sprite eraser;
    [SerializeField] Sprite shrunkie;
    [SerializeField] Sprite magnet;
    void OnEnable()
    {
            // A dividerValue of 2 plays the timer animation at half speed. The speed is read only
            // when the component is enabled.
            anim.speed = 1f / MonoSingleton<PlayerControllerUpgraded>.Instance.dividerValue;
    }

    // Update is called once per frame
    void Update()
    {
        // The checks run in a fixed order, so when several flags are on, the last one wins for
        // that frame. For example, freeze and magnet together show the magnet sprite. With no flag
        // on, the sprites stay as they were. sliderImages needs at least eight entries.
        if (MonoSingleton<PlayerControllerUpgraded>.Instance.freezeOn)
        {
            sliderImages[0].sprite = sliderImages[7].sprite
                = sliderImages[6].sprite = sliderImages[5].sprite = sliderImages[4].sprite = sliderImages[3].sprite = 
                sliderImages[2].sprite = sliderImages[1].sprite = freeze;
        }
        if (MonoSingleton<PlayerControllerUpgraded>.Instance.ballonBellyOn)
        {
            sliderImages[0].sprite = sliderImages[7].sprite
                = sliderImages[6].sprite = sliderImages[5].sprite = sliderImages[4].sprite = sliderImages[3].sprite =
                sliderImages[2].sprite = sliderImages[1].sprite = ballonbelly;
        }
        if (MonoSingleton<PlayerControllerUpgraded>.Instance.eraserOn)
        {
            sliderImages[0].sprite = sliderImages[7].sprite
                = sliderImages[6].sprite = sliderImages[5].sprite = sliderImages[4].sprite = sliderImages[3].sprite =
                sliderImages[2].sprite = sliderImages[1].sprite = eraser;
        }
        if (MonoSingleton<PlayerControllerUpgraded>.Instance.shrunkieeOn)
        {
            sliderImages[0].sprite = sliderImages[7].sprite
                = sliderImages[6].sprite = sliderImages[5].sprite = sliderImages[4].sprite = sliderImages[3].sprite =
                sliderImages[2].sprite = sliderImages[1].sprite = shrunkie;
        }
        if (MonoSingleton<PlayerControllerUpgraded>.Instance.compoSheildOn)
        {
            sliderImages[0].sprite = sliderImages[7].sprite
                = sliderImages[6].sprite = sliderImages[5].sprite = sliderImages[4].sprite = sliderImages[3].sprite =
                sliderImages[2].sprite = sliderImages[1].sprite = composheild;
        }
        if (MonoSingleton<PlayerControllerUpgraded>.Instance.magnetOn)
        {
            sliderImages[0].sprite = sliderImages[7].sprite
                = sliderImages[6].sprite = sliderImages[5].sprite = sliderImages[4].sprite = sliderImages[3].sprite =
                sliderImages[2].sprite = sliderImages[1].sprite = magnet;
        }
    }
}
