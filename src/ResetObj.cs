using UnityEngine;
/// <summary>
/// 
/// <para>	It does not literally destroys object its just sets child position to zero and set parent to the instantiation obj </para>
/// 
/// </summary>

public class ResetObj : MonoBehaviour
{
	void Update() 
	{
		if(UIControllerUpgraded.Instance.isRushing)
		{
			// While rushing, an object below the camera's lower y bound is recycled.
			if(transform.position.y < CameraControllerUpgraded.Instance.yBounds.y)
			{
				PlayerDeadProcedure();
			}
		}
	}

	public void PlayerDeadProcedure()
	{
		transform.position = Vector3.zero;
		
		// Moved to world zero and back under Instantiater before it is deactivated.
		transform.parent = Instantiater.Instance.transform;

		gameObject.SetActive(false);
	}

	void OnEnable()
    {
		// It listens only while enabled, so objects already disabled are not reset again by later
		// events.
		UIControllerUpgraded.quitGameToMainMenuEvent += PlayerDeadProcedure;
		PlayerControllerUpgraded.playerDeathEvent += PlayerDeadProcedure;
    }
    
     void OnDisable()
    {
	    UIControllerUpgraded.quitGameToMainMenuEvent -= PlayerDeadProcedure;
		PlayerControllerUpgraded.playerDeathEvent -= PlayerDeadProcedure;
    }

	
}
