/*
 * Handles the player touching the spider's trigger. For boss 5, contact plays the web-cut
 * animation while BullyOffenseUpgraded reports isErasable. For boss 6, contact with balloon belly
 * on kills the spider, and boss 4 does nothing here. isKillable is read by SpiderSmasher but not
 * written in this class.
 */
using UnityEngine;

public class SpideyKiller : MonoBehaviour
{
    [HideInInspector]
    public bool isKillable;
    [SerializeField]
    private BullyOffenseUpgraded bullyOffenseUpgraded;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            switch (BullyControllerUpgraded.Instance.currBoss)
            {
                case BullyControllerUpgraded.BOSS.BOSS_4:
                    #region BOSS_4
                    break;
                #endregion
                case BullyControllerUpgraded.BOSS.BOSS_5:
                    #region BOSS_5
                    if (bullyOffenseUpgraded.isErasable)
                    {
                        bullyOffenseUpgraded.WebCut();
                        gameObject.GetComponent<Collider2D>().enabled = true;
                    }
                    break;
                #endregion
                case BullyControllerUpgraded.BOSS.BOSS_6:
                    #region BOSS_6
                    if (PlayerControllerUpgraded.Instance.ballonBellyOn)
                    {
                        // Uses the same order as SpiderSmasher: the death animation first, then
                        // isSpideyDead, which also stops SpiderSmasher from killing the player.
                        bullyOffenseUpgraded.PlayerKilledTheSpidey();
                        BullyControllerUpgraded.Instance.isSpideyDead = true;
                    }
                    break;
                    #endregion
            }
        }
    }
}
