/*
 * While the game is rushing, orbits the object around the star about its own forward axis at speed
 * degrees per second, easing speed to zero under freeze and back afterwards.
 */
using UnityEngine;

public class planetScript : MonoBehaviour
{

	public GameObject star;

	public float speed = 100f;

	private float initSpeed;

	float slideSpeed = 100.0f;

    void Awake()
	{
		initSpeed = speed;
	}
    

    void Update ()
	{
		if(UIControllerUpgraded.Instance.isRushing)
		{
			transform.RotateAround(star.transform.position, transform.forward, speed * Time.deltaTime);  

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
