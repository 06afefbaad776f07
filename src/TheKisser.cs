/*
 * While the game is rushing, waits until its floored z angle equals targetRot.z. It then stops
 * every JustRotate under its parent, moves out along its up direction to travelLength and back,
 * and restores all rotators to the first rotator's original speed.
 */
using UnityEngine;
/// <summary>
/// 
/// <para>    Activate by putting The Kisser prefab into hirearachy and assign the Target Rotation field in inpsetor.
/// 		  Once its rotation reaches the target, it moves out along its up direction and back while the rotators beside it pause.    
/// </para>
/// 
/// </summary>

public class TheKisser : MonoBehaviour
{

	public Vector3 targetRot;
	public float currAngle;
	public float travelLength;
	public float acceleration;

	public Component[] justRotateBag;

	public float sineVal;
	public float sineMultiplayer;
	
	float initSpeed;

	[SerializeField] private bool move;
	[SerializeField] private bool onAllign;

	[SerializeField] private bool moveDown;

	[SerializeField] private float slideSpeed = 100.0f;

	private Vector3 maxDistance;
	private float currDistance;

	private float initTravelLength;

	void Awake()
	{
		// Searches from the parent, so sibling rotators count too. At least one JustRotate must be
		// found for the following line.
		justRotateBag = transform.parent.gameObject.GetComponentsInChildren<JustRotate>();

		initTravelLength = travelLength;

		initSpeed = (justRotateBag[0] as JustRotate).speed;
	}

	void Update()
	{
		if(UIControllerUpgraded.Instance.isRushing)
		{
			if(!PlayerControllerUpgraded.Instance.freezeOn && travelLength != initTravelLength)
			{
				travelLength  = Mathf.MoveTowards(travelLength, initTravelLength,slideSpeed * Time.deltaTime);
			}
			else if(PlayerControllerUpgraded.Instance.freezeOn)
			{
				travelLength = Mathf.MoveTowards(travelLength, 0.0f,slideSpeed * Time.deltaTime);
			}

			// This is an exact match on a floored whole degree, e.g. 89.7 floors to 89 and
			// triggers only for a targetRot.z of 89. A frame that skips that degree misses the
			// trigger.
			currAngle = Mathf.Floor(transform.rotation.eulerAngles.z);

			if(targetRot.z == currAngle)
			{
				onAllign = true;
			}

			if(onAllign)
			{
				move = true;

				for(int p = 0; p < justRotateBag.Length; p++)
				{
					var rotator = justRotateBag[p] as JustRotate;
					rotator.speed = 0.0f;
				}

				maxDistance = transform.up * travelLength;
				onAllign = false;
			}

			if(move)
			{
				if(!moveDown)
				{
					if(acceleration <= travelLength)
					{
						// Each frame adds 0.1 plus deltaTime, so the number of steps is nearly
						// fixed regardless of frame rate.
						acceleration += Time.deltaTime + 0.1f;
						transform.localPosition = transform.up * acceleration;
								
					}
					else
					{
						moveDown = true;
					}
				}
				else
				{
					if(acceleration >= 0.0f)
					{
						acceleration -= Time.deltaTime + 0.1f;
						transform.localPosition = transform.up * acceleration;
					}
					else
					{
						for(int p = 0; p < justRotateBag.Length; p++)
						{
							var rotator = justRotateBag[p] as JustRotate;
							rotator.speed = initSpeed;
						}
						//Stop whole behaviour
						move = false;
					}
				}
			}
			else
			{
				moveDown = false;
			}
		}
	}
}
