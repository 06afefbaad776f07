/*
 * Places a freshly loaded level at the height stored in currentLevelPos and fills it with pooled
 * star and mini-star objects, at the local positions recorded for that level, looked up by
 * currentLevelValue - 1.
 */
using UnityEngine;

public class LevelPositionController : MonoBehaviour
{
    private StarRecorder starRecoreder;
    private void Start()
    {
        transform.position = new Vector3(0, MonoSingleton<UIControllerUpgraded>.Instance.currentLevelPos, 0);
        starRecoreder = MonoSingleton<UIControllerUpgraded>.Instance.starPositions[MonoSingleton<UIControllerUpgraded>.Instance.currentLevelValue - 1];
        GetAndSetStars();
        GetAndSetMiniStars();

    }

    /// <summary>
    /// Objects are parented to the level root before localPosition is set, so the recorded offsets
    /// move with the level.
    /// </summary>
    private void GetAndSetStars()
    {
        for (int i = 0; i < starRecoreder.starPositions.Count; i++)
        {
            GameObject star = MonoSingleton<Instantiater>.Instance.GetStarObjFromList();
            star.transform.parent = this.transform;
            star.transform.localPosition = starRecoreder.starPositions[i];
            star.SetActive(true);
        }
    }

    private void GetAndSetMiniStars()
    {
        for (int i = 0; i < starRecoreder.miniStarPositions.Count; i++)
        {
            GameObject miniStar = MonoSingleton<Instantiater>.Instance.GetMiniStarObjFromList();
            miniStar.transform.parent = this.transform;
            miniStar.transform.localPosition = starRecoreder.miniStarPositions[i];
            miniStar.SetActive(true);
        }
    }
}
