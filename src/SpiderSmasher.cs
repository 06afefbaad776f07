/*
 * Decides, for each boss, who dies when something touches this trigger. A BullyComponent contact
 * kills the spider for boss 5, and for boss 4 only while the linked SpideyKiller is killable; boss
 * 6 ignores it. A player contact while the spider lives kills the player for boss 5, for boss 4
 * only while killable, and for boss 6 unless balloon belly is on.
 */
using UnityEngine;

public class SpiderSmasher : MonoBehaviour
{
    [SerializeField]
    private SpideyKiller spideyKiller;
    [SerializeField]
    private BullyOffenseUpgraded bullyOffenseUpgraded;
    private void OnTriggerEnter2D(Collider2D other)
    {
        // The tag checks run one after the other in the same call. A BullyComponent contact that
        // kills the spider sets isSpideyDead before the player branch is checked.
        if (other.CompareTag("BullyComponent"))
        {
            switch (BullyControllerUpgraded.Instance.currBoss)
            {
                case BullyControllerUpgraded.BOSS.BOSS_4:
                    #region BOSS_4
                    if (spideyKiller.isKillable)
                    {
                        // Plays the death first, then sets isSpideyDead, which halts
                        // BullyOffenseUpgraded.Update and the player branch below.
                        bullyOffenseUpgraded.PlayerKilledTheSpidey();
                        BullyControllerUpgraded.Instance.isSpideyDead = true;
                    }
                    break;
                #endregion
                case BullyControllerUpgraded.BOSS.BOSS_5:
                    #region BOSS_5
                    bullyOffenseUpgraded.PlayerKilledTheSpidey();
                    BullyControllerUpgraded.Instance.isSpideyDead = true;
                    break;
                #endregion
                case BullyControllerUpgraded.BOSS.BOSS_6:
                    #region BOSS_6
                    break;
                    #endregion
            }
        }

        if (other.CompareTag("Player"))
        {
            // Once the spider is dead it no longer kills the player, whichever boss is active.
            if (!BullyControllerUpgraded.Instance.isSpideyDead)
            {
                switch (BullyControllerUpgraded.Instance.currBoss)
                {
                    case BullyControllerUpgraded.BOSS.BOSS_4:
                        #region BOSS_4
                        if (spideyKiller.isKillable)
                        {
                            PlayerControllerUpgraded.Instance.PlayerDead_SpiderOrBully();
                        }

                        break;
                    #endregion
                    case BullyControllerUpgraded.BOSS.BOSS_5:
                        #region BOSS_5
                        PlayerControllerUpgraded.Instance.PlayerDead_SpiderOrBully();
                        break;
                    #endregion
                    case BullyControllerUpgraded.BOSS.BOSS_6:
                        #region BOSS_6
                        // Balloon belly protects the player from boss 6. In that case SpideyKiller
                        // kills the spider instead.
                        if (!PlayerControllerUpgraded.Instance.ballonBellyOn)
                        {
                            PlayerControllerUpgraded.Instance.PlayerDead_SpiderOrBully();
                        }
                        break;
                        #endregion
                }
            }
        }
    }
}
