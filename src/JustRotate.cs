/*
 * Spins the object about its local z axis every frame, easing speed toward zero while the player's
 * freeze is on and back to the inspector speed afterwards.
 */
using UnityEngine;


public class JustRotate : MonoBehaviour
{

	public float speed;

	private float initSpeed;
	
	float slideSpeed = 100.0f;
	
	void Awake()
	{
		initSpeed = speed;
	}

	void Update ()
	{

		if(!PlayerControllerUpgraded.Instance.freezeOn && speed != initSpeed)
        {
            speed  = Mathf.MoveTowards(speed, initSpeed,slideSpeed * Time.deltaTime);
        }
        else if(PlayerControllerUpgraded.Instance.freezeOn)
        {
            speed = Mathf.MoveTowards(speed, 0.0f,slideSpeed * Time.deltaTime);
        }
		
		transform.Rotate(Vector3.forward * speed * Time.deltaTime);

		
	}

	
}
