/*
 * While the game is rushing, slides the object back and forth across x between -xBounds and
 * xBounds and spins it about z. Freeze eases only the slide speed toward zero, and rotation keeps
 * its own speed.
 */
using UnityEngine;

/// <summary>
/// 
/// <para>Moves right to left and rotates</para>
/// </summary>

public class LeftRightAndRotate : MonoBehaviour
{
	[SerializeField] private float speed, rotateSpeed;

	[SerializeField] private float xBounds = 2.6f;

	bool moveLeft, moveRight;

	private float initSpeed;

	float slideSpeed;

	void Awake()
	{
		moveRight = true;
		slideSpeed = 100.0f;
		initSpeed = speed;
	}

	
	void Update ()
	{
		if(UIControllerUpgraded.Instance.isRushing)
		{
			// A direction flips only after crossing the far bound while heading that way. For
			// example, with xBounds 2.6 the object turns left once x passes 2.6 and turns right
			// again below -2.6.
			if(transform.position.x > xBounds && moveRight)
			{
				moveLeft = true;
				moveRight = false;
			}

			if(transform.position.x < -xBounds && moveLeft)
			{
				moveLeft = false;
				moveRight = true;
			}

			if(moveLeft)
			{
				transform.Translate(Vector3.left * Time.deltaTime * speed);
			}

			if(moveRight)
			{
				transform.Translate(Vector3.right * Time.deltaTime * speed);
			}

			if(!PlayerControllerUpgraded.Instance.freezeOn && speed != initSpeed)
			{
				speed  = Mathf.MoveTowards(speed, initSpeed,slideSpeed * Time.deltaTime);
			}
			else if(PlayerControllerUpgraded.Instance.freezeOn)
			{
				speed = Mathf.MoveTowards(speed, 0.0f,slideSpeed * Time.deltaTime);
			}

			transform.Rotate(0.0f,0.0f,1.0f * rotateSpeed * Time.deltaTime);
		}
	}
}
