/*
 * Asset for one level that stores the saved positions of its stars and of its mini-stars in two
 * separate lists.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Level ", menuName = "StarPositions")]
public class StarRecorder : ScriptableObject
{
    public List<Vector3> starPositions= new List<Vector3>();
    public List<Vector3> miniStarPositions = new List<Vector3>();
}
