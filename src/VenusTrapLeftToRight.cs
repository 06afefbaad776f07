/*
 * Sets the trap and mouth animator bools while the player's height lies between 2 below and 5
 * above this object, and clears them otherwise.
 */
using UnityEngine;

public class VenusTrapLeftToRight : MonoBehaviour
{
    public Animator moveTrap;
    public Animator leftMouth;
    public Animator rightMouth;

    private float triggerPosition;


    void Start()
    {
        // The lower edge is fixed at Start, while the upper edge follows the object's current y
        // each frame.
        triggerPosition = transform.position.y - 2f;
    }

    void Update()
    {
        if (PlayerControllerUpgraded.Instance.transform.position.y >= triggerPosition)
        {
            if (PlayerControllerUpgraded.Instance.transform.position.y <= transform.position.y + 5f)
            {
                moveTrap.SetBool("Move", true);
                leftMouth.SetBool("Left", true);
                rightMouth.SetBool("Right", true);
            }
            else
            {
                moveTrap.SetBool("Move", false);
                leftMouth.SetBool("Left", false);
                rightMouth.SetBool("Right", false);
            }
        }
        else
        {
            moveTrap.SetBool("Move", false);
            leftMouth.SetBool("Left", false);
            rightMouth.SetBool("Right", false);
        }
    }
}
