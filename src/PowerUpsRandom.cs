using UnityEngine;

/// <summary>
/// 
/// <para> Add this script to every powers.</para>
/// 
/// <para> This script lets Power up Appear at a random one of the given positions each time it is enabled</para>
/// </summary>

public class PowerUpsRandom : MonoBehaviour
	{

	[SerializeField] private Vector3[] positions;

	void OnEnable()
    {
        if(positions.Length > 0)
        {
			// The integer Random.Range excludes the maximum, so every index can be picked. An
			// empty array leaves the position unchanged.
			int arrayIndex = Random.Range(0,positions.Length);
			
			transform.position = positions[arrayIndex];
		}
    }
}
