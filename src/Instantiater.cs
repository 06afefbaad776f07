/*
 * Hands out reusable GameObjects from pools kept per kind, and builds one DragonBones armature per
 * player slot when first asked. Each getter scans its list for an entry that still exists and is
 * inactive. If none is free, it instantiates the prefab, deactivates it and appends it, so pools
 * only grow. Player armatures are built once from the matching preset and bone data and cached at
 * the same index of armatureComponents. When the player dies or the game quits to the menu,
 * RestartProcedure pulls eraser, star and mini star objects back under this object and deactivates
 * them, while magnetic objects are not reset there.
 */
using DragonBones;
using System.Collections.Generic;
using UnityEngine;

public class Instantiater : MonoSingleton<Instantiater>
{
    [SerializeField] private GameObject eraserMaskObj;
    [SerializeField] private GameObject starObj;
    [SerializeField] private GameObject miniStarObj;
    [SerializeField] private GameObject magneticStarObj;
    [SerializeField] private GameObject magneticMiniStarObj;

    private List<GameObject> eraserMaskObjectsBag = new List<GameObject>();
    public List<GameObject> starObjectsBag = new List<GameObject>();
    public List<GameObject> miniStarObjectsBag = new List<GameObject>();
    private List<GameObject> magneticStarObjectsBag = new List<GameObject>();
    private List<GameObject> magneticMiniStarObjectsBag = new List<GameObject>();
    /// <summary>
    /// These three lists are read with the same player number, so a slot needs an entry at that
    /// index in each list. A number past any list's end throws ArgumentOutOfRangeException.
    /// </summary>
    [SerializeField] private List<PencilPresetData> pencilPresetDatas = new List<PencilPresetData>();
    [SerializeField] private List<UnityDragonBonesData> dragonBoneData = new List<UnityDragonBonesData>();
    [SerializeField] private List<UnityArmatureComponent> armatureComponents = new List<UnityArmatureComponent>();

    public UnityArmatureComponent GetArmatureObjFromList(int playerNumber)
    {
        // Unity's equality treats a destroyed component as null, so an empty or destroyed slot
        // triggers a fresh build and a live one is returned as is. Example: a first call with 1
        // builds and stores the armature, and a second call with 1 returns the stored component.
        if (armatureComponents[playerNumber] == null)
        {
            // The slot's bone data is loaded into the shared factory first, so the build below can
            // find the named armature.
            UnityFactory.factory.LoadData(dragonBoneData[playerNumber], false);
            var armature = UnityFactory.factory.BuildArmatureComponent(pencilPresetDatas[playerNumber].armatureName,
                pencilPresetDatas[playerNumber].dragonBoneName);
            armature.armatureName = pencilPresetDatas[playerNumber].objName;
            // The armature hangs under the player controller singleton, so the local position and
            // scale set below are relative to the player.
            armature.transform.parent = PlayerControllerUpgraded.Instance.transform;
            armature.transform.localPosition = pencilPresetDatas[playerNumber].localTransform;
            armature.transform.localScale = pencilPresetDatas[playerNumber].localScale;
            armature.sortingMode = pencilPresetDatas[playerNumber].sortingMode;
            armature.sortingOrder = pencilPresetDatas[playerNumber].sortingOrder;
            // Storing the armature here is what makes later calls with this number skip the build.
            armatureComponents[playerNumber] = armature;
            return armature;
        }
        return armatureComponents[playerNumber];
    }

    public GameObject GetEraserMaskObjFromList()
    {
        for (int i = 0; i < eraserMaskObjectsBag.Count; i++)
        {
            // An entry counts as free only while it exists and is inactive in the hierarchy. The caller must
            // activate the returned object, or the next call hands back the same one.
            if (eraserMaskObjectsBag[i] != null && !eraserMaskObjectsBag[i].activeInHierarchy)
            {
                return eraserMaskObjectsBag[i];
            }
        }
        // With no free entry the pool grows by one. The new object starts inactive under this
        // object, the same state RestartProcedure restores.
        GameObject eraserObj = Instantiate(eraserMaskObj);
        eraserObj.transform.parent = transform;
        eraserObj.SetActive(false);
        eraserMaskObjectsBag.Add(eraserObj);
        return eraserObj;
    }

    public GameObject GetStarObjFromList()
    {
        for (int i = 0; i < starObjectsBag.Count; i++)
        {
            // This uses the same reuse rule as the eraser pool: a destroyed entry is skipped, not
            // removed, so it stays in the list.
            if (starObjectsBag[i] != null && !starObjectsBag[i].activeInHierarchy)
            {
                return starObjectsBag[i];
            }
        }
        GameObject star = Instantiate(starObj);
        star.transform.parent = transform;
        star.SetActive(false);
        starObjectsBag.Add(star);
        return star;
    }
    public GameObject GetMiniStarObjFromList()
    {
        for (int i = 0; i < miniStarObjectsBag.Count; i++)
        {
            if (miniStarObjectsBag[i] != null && !miniStarObjectsBag[i].activeInHierarchy)
            {
                return miniStarObjectsBag[i];
            }
        }
        GameObject star = Instantiate(miniStarObj);
        star.transform.parent = transform;
        star.SetActive(false);
        miniStarObjectsBag.Add(star);
        return star;
    }
    /// <summary>
    /// Unlike the other pools, new magnetic stars get no parent, and RestartProcedure does not
    /// touch them. They become free again only when a caller deactivates them.
    /// </summary>
    public GameObject GetMagneticStarObjFromList()
    {
        for (int i = 0; i < magneticStarObjectsBag.Count; i++)
        {
            if (!magneticStarObjectsBag[i].activeInHierarchy)
            {
                return magneticStarObjectsBag[i];
            }
        }
        GameObject magneticStar = Instantiate(magneticStarObj);
        magneticStar.SetActive(false);
        magneticStarObjectsBag.Add(magneticStar);
        return magneticStar;
    }
    public GameObject GetMagneticMiniStarObjFromList()
    {
        for (int i = 0; i < magneticMiniStarObjectsBag.Count; i++)
        {
            if (!magneticMiniStarObjectsBag[i].activeInHierarchy)
            {
                return magneticMiniStarObjectsBag[i];
            }
        }
        GameObject magneticMiniStar = Instantiate(magneticMiniStarObj);
        magneticMiniStar.SetActive(false);
        magneticMiniStarObjectsBag.Add(magneticMiniStar);
        return magneticMiniStar;
    }

    /// <summary>
    /// Runs on player death and on quitting to the menu. It moves pooled objects back under this
    /// object and deactivates them, so they count as free again. Entries with no parent, and entries
    /// destroyed with a level they were parented to, are left as they are.
    /// </summary>
    private void RestartProcedure()
    {
        for (int i = 0; i < eraserMaskObjectsBag.Count; i++)
        {
            if (eraserMaskObjectsBag[i] != null && eraserMaskObjectsBag[i].transform.parent != null)
            {
                eraserMaskObjectsBag[i].transform.parent = transform;
                eraserMaskObjectsBag[i].gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < starObjectsBag.Count; i++)
        {
            if (starObjectsBag[i] != null && starObjectsBag[i].transform.parent != null)
            {
                starObjectsBag[i].transform.parent = transform;
                starObjectsBag[i].gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < miniStarObjectsBag.Count; i++)
        {
            if (miniStarObjectsBag[i] != null && miniStarObjectsBag[i].transform.parent != null)
            {
                miniStarObjectsBag[i].transform.parent = transform;
                miniStarObjectsBag[i].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Subscribing in OnEnable and unsubscribing in OnDisable keeps the static events from calling
    /// RestartProcedure while this object is disabled.
    /// </summary>
    private void OnEnable()
    {
        UIControllerUpgraded.quitGameToMainMenuEvent += RestartProcedure;
        PlayerControllerUpgraded.playerDeathEvent += RestartProcedure;
    }
    private void OnDisable()
    {
        UIControllerUpgraded.quitGameToMainMenuEvent -= RestartProcedure;
        PlayerControllerUpgraded.playerDeathEvent -= RestartProcedure;
    }
}

/// <summary>
/// This is a serializable pair of names in the form BuildArmatureComponent takes above: an armature
/// name and a DragonBones data name.
/// </summary>
[System.Serializable]
public class dragonBonesArmatureStrings
{
    public string armatureName;
    public string dragonBoneName;
}
