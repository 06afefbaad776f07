/*
 * While the game is rushing, moves child objects around a loop of destination objects. Each child
 * heads for a 1-based destination index and steps to the next one, wrapping around, once it is
 * within 0.2 on both x and y. FindStartingPoint reads each child's current destination from the
 * destination object's name, and the two FindNextPos methods turn that into the first target.
 * Speed eases to zero under freeze and back afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 
/// <para> Spawn repeators at the location where domes are placed in Hierarchy, then rename them in a serial manner, 
/// for example 1,2,3,4 after that put this script on emty gameobject and drag those children into children BAG</para> 
/// </summary>

public class Repeators : MonoBehaviour
{
	[Space(10)]
	public bool clockWise;
	public bool antiClockWise;

	[Space(10)]
	public float speed;
	
	[Space(10)]
	public GameObject[] destinationGameObjectBag;
	
	[Space(10)]
	public List<RepeatorChildren> repeatorChildrenBag = new List<RepeatorChildren>();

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
			for (int p = 0; p < repeatorChildrenBag.Count; p++)
			{
				//get Repeator Child
				GameObject childObj = repeatorChildrenBag[p].RepeatorChild;

				//get next position index from child
				int nextDes = repeatorChildrenBag[p].nextDestination;

				// nextDestination must lie between 1 and the bag length, because it is used as
				// index nextDes - 1.
				childObj.transform.position = Vector3.MoveTowards(childObj.transform.position, NextPositionToMove(nextDes), speed * Time.deltaTime);

				GameObject nextDestinationChild = destinationGameObjectBag[(nextDes - 1)];

				if(Utility.Approximation(nextDestinationChild.transform.position.x,childObj.transform.position.x,0.2f))
				{
					if(Utility.Approximation(nextDestinationChild.transform.position.y,childObj.transform.position.y,0.2f))
				    {
						// clockWise is checked first, so it wins if both flags are set. With
						// neither set, a child stops at its destination.
						if(clockWise)
						{
							// Example with 4 destinations: clockwise goes from 4 to 1, and
							// anticlockwise goes from 1 to 4.
							if(nextDes < destinationGameObjectBag.Length)
							{
								nextDes += 1;
								repeatorChildrenBag[p].nextDestination = nextDes;
							}
							else
							{
								nextDes = 1;
								repeatorChildrenBag[p].nextDestination = nextDes;
							}
						}
						else if(antiClockWise)
						{
							if(nextDes != 1)
							{
								nextDes -= 1;
								repeatorChildrenBag[p].nextDestination = nextDes;
							}
							else
							{
								nextDes = destinationGameObjectBag.Length;
								repeatorChildrenBag[p].nextDestination = nextDes;
							}
						}
					}		            	
				}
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
	
    /// <summary>
    /// Pairs child i with destination i by list position, not by name, so there must be at least as
    /// many destinations as children.
    /// </summary>
    public void AllignRepeators()
    {
        for (int i = 0; i < repeatorChildrenBag.Count; i++)
        {
            repeatorChildrenBag[i].RepeatorChild.transform.position = destinationGameObjectBag[i].transform.position;
        }
    }

	public void FindStartingPoint()
	{
		for (int p = 0; p < repeatorChildrenBag.Count; p++)
		{
			GameObject childObj = repeatorChildrenBag[p].RepeatorChild;

			for (int r = 0; r < destinationGameObjectBag.Length; r++)
			{
				GameObject destinationObj = destinationGameObjectBag[r];

				if(Utility.Approximation(childObj.transform.position.x,destinationObj.transform.position.x,0.2f))
				{
					if(Utility.Approximation(childObj.transform.position.y,destinationObj.transform.position.y,0.2f))
					{
						// Destination names must parse as integers that match their 1-based
						// positions. A child near several destinations keeps the last match, and a
						// child near none keeps its old value.
						repeatorChildrenBag[p].currDestination = int.Parse(destinationObj.name);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Reads currDestination, so FindStartingPoint must run first. For example, with 5 destinations
	/// a current value of 5 gives a next value of 1.
	/// </summary>
	public void FindNextPosClockwise()
	{
		for (int p = 0; p < repeatorChildrenBag.Count; p++)
		{
			int curr = repeatorChildrenBag[p].currDestination;
			if(curr != destinationGameObjectBag.Length)
			{
				repeatorChildrenBag[p].nextDestination = curr + 1;
			}
			else
			{
				repeatorChildrenBag[p].nextDestination = 1;
			}
		}
	}

	public void FindNextPosAntiClockwise()
	{
		for (int p = 0; p < repeatorChildrenBag.Count; p++)
		{
			int curr = repeatorChildrenBag[p].currDestination;
			if(curr != 1)
			{
				repeatorChildrenBag[p].nextDestination = curr - 1;
			}
			else
			{
				repeatorChildrenBag[p].nextDestination = destinationGameObjectBag.Length;
			}
		}
	}

	Vector3 NextPositionToMove(int nextPos)
	{
		return destinationGameObjectBag[(nextPos - 1)].transform.position;
	}
	
}

/// <summary>
/// Holds per-child state: the moving object plus its current and next 1-based destination indices,
/// shown in the inspector.
/// </summary>
[System.Serializable]
public class RepeatorChildren
{
	public GameObject RepeatorChild;
	public int currDestination;
	public int nextDestination;
}
