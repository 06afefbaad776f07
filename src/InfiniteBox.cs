/*
 * Scrolls a set of objects endlessly along x while the UI controller reports rushing. Start copies
 * the inspector list into a private working list and stores the starting speed. Each frame, Update
 * eases speed to zero while the player's freeze is on and back to the starting speed otherwise,
 * wraps boxes past the threshold, then moves every box.
 */
using System.Collections.Generic;
using UnityEngine;

public class InfiniteBox : MonoBehaviour
{
    public float speed;
    public float initPosition;
    public float relocationPosition;
    public bool movingLeft;
    float initSpeed;
    private List<GameObject> activeBoxBag = new List<GameObject>();
    public List<GameObject> infiniteBoxPooler = new List<GameObject>();
    /// <summary>
    /// Rate at which speed changes, per second; easing from 10 to 0 takes 0.1 seconds.
    /// </summary>
    float slideSpeed = 100f;

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < infiniteBoxPooler.Count; i++)
        {
            activeBoxBag.Add(infiniteBoxPooler[i]);
        }

        initSpeed = speed;
    }

    // Update is called once per frame
    void Update()
    {
        if (MonoSingleton<UIControllerUpgraded>.Instance.isRushing)
        {
            if(!MonoSingleton<PlayerControllerUpgraded>.Instance.freezeOn && speed != initSpeed)
            {
                speed = Mathf.MoveTowards(speed, initSpeed, slideSpeed * Time.deltaTime);
            }
            else if (MonoSingleton<PlayerControllerUpgraded>.Instance.freezeOn)
            {
                speed = Mathf.MoveTowards(speed, 0, slideSpeed * Time.deltaTime);
            }


            foreach (GameObject activateBox in activeBoxBag)
            {
                if (activateBox.transform.position.x < relocationPosition && movingLeft)
                {
                    activateBox.transform.position = new Vector3(initPosition, activateBox.transform.position.y, activateBox.transform.position.z);
                }

                // Abs mirrors a negative threshold, so -20 gives 20, and wrapped boxes reappear at
                // -initPosition.
                if(activateBox.transform.position.x > Mathf.Abs(relocationPosition) && !movingLeft)
                {
                    activateBox.transform.position = new Vector3(-initPosition, activateBox.transform.position.y, activateBox.transform.position.z);
                }

            }

            for (int i = 0; i < activeBoxBag.Count; i++)
            {
                if (movingLeft)
                {
                    // Space.Self makes each box move along its own rotated axis.
                    activeBoxBag[i].transform.Translate(Vector3.left * speed * Time.deltaTime, Space.Self);
                }
                else
                {
                    activeBoxBag[i].transform.Translate(Vector3.right * speed * Time.deltaTime, Space.Self);
                }
            }
        }
    }
}
