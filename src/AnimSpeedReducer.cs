/*
 * Eases the Animator's playback speed toward zero while the player's freeze is on, and back to its
 * speed from Awake once the freeze ends, at 10 units per second and only during a rush.
 */
using UnityEngine;

public class AnimSpeedReducer : MonoBehaviour
{
    private float initSpeed;
    private float slideSpeed = 10;
    private Animator anim;

    void Awake()
    {
        anim = GetComponent<Animator>();
        initSpeed = anim.speed;
    }

    void Update()
    {
        if (MonoSingleton<UIControllerUpgraded>.Instance.isRushing)
        {
            if (!MonoSingleton<PlayerControllerUpgraded>.Instance.freezeOn)
            {
                if (anim.speed != initSpeed)
                {
                    anim.speed = Mathf.MoveTowards(anim.speed, initSpeed, slideSpeed * Time.deltaTime);
                }
            }
            else
            {
                anim.speed = Mathf.MoveTowards(anim.speed, 0, slideSpeed * Time.deltaTime);
            }
        }
    }
}
