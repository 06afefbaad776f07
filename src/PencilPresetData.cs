/*
 * Asset describing one pencil's DragonBones setup: armature and asset names, target object name,
 * local position and scale, sorting mode and order.
 */
using UnityEngine;
using DragonBones;

[CreateAssetMenu(fileName = "DefaultValues", menuName = "PencilPreset")]
public class PencilPresetData : ScriptableObject
{
    public string armatureName;
    public string dragonBoneName;
    public string objName;
    public Vector3 localTransform;
    public Vector3 localScale;

    public SortingMode sortingMode;
    public int sortingOrder;
}
