/*
 * Asset holding default checkpoint values: an integer array and one integer.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DefaultValues", menuName = "DefaultCheckpointData")]
public class DefaultCheckpointData : ScriptableObject
{
    public int[] defaultCheckpointKData;
    public int defaultNData;
}
