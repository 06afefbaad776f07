/*
 * Asset holding a list of UI entries, each naming an object and giving its position, scale and
 * size delta.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Level ", menuName = "UIData")]
public class UIPresetData : ScriptableObject
{

    public List<UIDatas> uiDataSet = new List<UIDatas>();
   
}

[System.Serializable]
public class UIDatas
{
    public string objName;
    public Vector3 transformPosition;
    public Vector3 transformScale;
    public Vector2 sizeDelta;


}
