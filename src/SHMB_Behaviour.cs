/*
 * While the game is rushing, moves the object left and right between leftCeilValue and
 * rightCeilValue, reversing at each limit, and eases speed to zero under the player's freeze and
 * back afterwards.
 */
using UnityEngine;

/// <summary>
/// Move to and fro with certain speed and moves of start and end with certain limit
/// </summary>

public class SHMB_Behaviour : MonoBehaviour
	{
	
	public bool movingLeft;
	
	Vector3 startingPos;
	Vector3 startingScale;
	Quaternion startingRot;
	
	public float speed;

	public float leftCeilValue;
	public float rightCeilValue;
	private float initSpeed;
	float slideSpeed = 100.0f;

    void Awake()
	{
		initSpeed = speed;
	}

	void  Update ()
	{
			if(UIControllerUpgraded.Instance.isRushing)
			{
				// The reversal tests world x with <= and >=, so an object that overshoots a limit
				// in one frame still turns back on the next.
				if(transform.position.x <= leftCeilValue)
				{
					movingLeft = false;
				}
				else if(transform.position.x >= rightCeilValue)
				{
					movingLeft = true;
				}
				if(movingLeft)
				{
					transform.Translate(Vector2.left * speed * Time.deltaTime);
				}
				else
				{
					transform.Translate(Vector2.right * speed * Time.deltaTime);
				}

				if(!PlayerControllerUpgraded.Instance.freezeOn && speed != initSpeed)
				{
					speed  = Mathf.MoveTowards(speed, initSpeed,slideSpeed * Time.deltaTime);
				}
				else if(PlayerControllerUpgraded.Instance.freezeOn)
				{
					speed = Mathf.MoveTowards(speed, 0.0f,slideSpeed * Time.deltaTime);
				}
			}
	}
	}
