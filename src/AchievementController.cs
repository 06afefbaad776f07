/*
 * Turns game events into achievement unlocks: each public method picks one entry from
 * Achievements, either directly or through an integer selector, and acts only while that entry
 * still reports IsUnlocked as false. Every chosen entry goes through the same three steps in
 * order: a MixPanelManager.Instance.TrackAchievements call, then Unlock, then Reveal. The
 * component holds no fields of its own, so whether an achievement is done is read from
 * Achievements on every call. The game object is kept alive across scene loads, so callers in
 * later scenes can still reach it.
 */
using UnityEngine;
using CloudOnce;

public class AchievementController : MonoSingleton<AchievementController>
{
    private void Awake()
    {
        // Without this, loading a new scene would destroy the object along with the scene, and
        // later calls from other scenes would have no component to reach.
        DontDestroyOnLoad(gameObject);
    }
    
    public void Achievement1Unlock()
    {
        // The IsUnlocked check wraps the tracking call as well as the unlock, so a repeat call
        // made after the unlock is seen neither tracks again nor re-sends Unlock and Reveal. Every
        // branch in this class uses the same guard.
        if (!Achievements.TutorialCompleted.IsUnlocked) 
        {
            // Tracking comes before Unlock, so if Unlock or Reveal throws, the tracking call has
            // already been made for that achievement.
            MixPanelManager.Instance.TrackAchievements();
            Achievements.TutorialCompleted.Unlock();
            Achievements.TutorialCompleted.Reveal();
        }
    }
    
    /// <summary>
    /// The checkpoint selects a level milestone at steps of five, so the level equals checkpoint
    /// times 5. For example, 1 gives ReachLevel5, 4 gives ReachLevel20 and 6 gives ReachLevel30.
    /// Values outside 1 to 6, including 0 and negatives, match no case and change nothing.
    /// </summary>
    public void Achievement2Unlock(int checkpoint)
    {
        switch (checkpoint)
        {
            case 1:
                if (!Achievements.ReachLevel5.IsUnlocked)
                {
                    MixPanelManager.Instance.TrackAchievements();
                    Achievements.ReachLevel5.Unlock();
                    Achievements.ReachLevel5.Reveal();
                }
                break;
            case 2:
                if (!Achievements.ReachLevel10.IsUnlocked)
                {
                    MixPanelManager.Instance.TrackAchievements();
                    Achievements.ReachLevel10.Unlock();
                    Achievements.ReachLevel10.Reveal();
                }
                break;
            case 3:
                if (!Achievements.ReachLevel15.IsUnlocked)
                {
                    MixPanelManager.Instance.TrackAchievements();
                    Achievements.ReachLevel15.Unlock();
                    Achievements.ReachLevel15.Reveal();
                }
                break;
            case 4:
                if (!Achievements.ReachLevel20.IsUnlocked)
                {
                    MixPanelManager.Instance.TrackAchievements();
                    Achievements.ReachLevel20.Unlock();
                    Achievements.ReachLevel20.Reveal();
                }
                break;
            case 5:
                if (!Achievements.ReachLevel25.IsUnlocked)
                {
                    MixPanelManager.Instance.TrackAchievements();
                    Achievements.ReachLevel25.Unlock();
                    Achievements.ReachLevel25.Reveal();
                }
                break;
            case 6:
                if (!Achievements.ReachLevel30.IsUnlocked)
                {
                    MixPanelManager.Instance.TrackAchievements();
                    Achievements.ReachLevel30.Unlock();
                    Achievements.ReachLevel30.Reveal();
                }
                break;
        }
    }
    
    /// <summary>
    /// n selects 1 for Level5FullHP, 2 for Level15FullHP and 3 for CompleteGame. Nothing here
    /// checks health or completion, so the caller must only pass a value once that condition holds.
    /// Any other value is ignored.
    /// </summary>
    public void Achievement3Unlock(int n)
    {
        switch (n)
        {
            case 1:
                if (!Achievements.Level5FullHP.IsUnlocked)
                {
                    MixPanelManager.Instance.TrackAchievements();
                    Achievements.Level5FullHP.Unlock();
                    Achievements.Level5FullHP.Reveal();
                }
                break;
            case 2:
                if (!Achievements.Level15FullHP.IsUnlocked)
                {
                    MixPanelManager.Instance.TrackAchievements();
                    Achievements.Level15FullHP.Unlock();
                    Achievements.Level15FullHP.Reveal();
                }
                break;
            case 3:
                if (!Achievements.CompleteGame.IsUnlocked)
                {
                    MixPanelManager.Instance.TrackAchievements();
                    Achievements.CompleteGame.Unlock();
                    Achievements.CompleteGame.Reveal();
                }
                break;
        }
    }
    
    /// <summary>
    /// Only 1, 2 and 4 are handled. A call with 3, 0 or any other value matches no case and leaves
    /// every achievement untouched.
    /// </summary>
    public void Achievement4Unlock(int n)
    {
        switch (n)
        {
            case 1:
                if (!Achievements.Buy1Pencil.IsUnlocked)
                {
                    MixPanelManager.Instance.TrackAchievements();
                    Achievements.Buy1Pencil.Unlock();
                    Achievements.Buy1Pencil.Reveal();
                }
                break;
            case 2:
                if (!Achievements.Buy2Pencils.IsUnlocked)
                {
                    MixPanelManager.Instance.TrackAchievements();
                    Achievements.Buy2Pencils.Unlock();
                    Achievements.Buy2Pencils.Reveal();
                }
                break;
            case 4:
                if (!Achievements.BuyAllPencils.IsUnlocked)
                {
                    MixPanelManager.Instance.TrackAchievements();
                    Achievements.BuyAllPencils.Unlock();
                    Achievements.BuyAllPencils.Reveal();
                }
                break;
        }
    }
    
    /// <summary>
    /// Takes no argument, so the caller alone decides when the condition is met. The guard makes
    /// repeated calls harmless once the unlock is seen.
    /// </summary>
    public void Achievement5Unlock()
    {
        if (!Achievements.RateUs.IsUnlocked) 
        {
            MixPanelManager.Instance.TrackAchievements();
            Achievements.RateUs.Unlock();
            Achievements.RateUs.Reveal();
        }
    }
    
    public void Achievement6Unlock()
    {
        if (!Achievements.BoughtCheckpoint.IsUnlocked) 
        {
            MixPanelManager.Instance.TrackAchievements();
            Achievements.BoughtCheckpoint.Unlock();
            Achievements.BoughtCheckpoint.Reveal();
        }
    }
    
    /// <summary>
    /// Follows the same guard, track, unlock and reveal sequence as the other single-achievement
    /// methods. Nothing is measured here, only acted on.
    /// </summary>
    public void Achievement7Unlock()
    {
        if (!Achievements.InB4Five.IsUnlocked) 
        {
            MixPanelManager.Instance.TrackAchievements();
            Achievements.InB4Five.Unlock();
            Achievements.InB4Five.Reveal();
        }
    }
    
    /// <summary>
    /// n selects 1 for Got400 and 2 for Got650. No value is compared with 400 or 650 in this
    /// method, so the caller must pick the selector that matches what was reached. Other values do
    /// nothing.
    /// </summary>
    public void Achievement8Unlock(int n)
    {
        switch (n)
        {
            case 1:
                if (!Achievements.Got400.IsUnlocked)
                {
                    MixPanelManager.Instance.TrackAchievements();
                    Achievements.Got400.Unlock();
                    Achievements.Got400.Reveal();
                }
                break;
            case 2:
                if (!Achievements.Got650.IsUnlocked)
                {
                    MixPanelManager.Instance.TrackAchievements();
                    Achievements.Got650.Unlock();
                    Achievements.Got650.Reveal();
                }
                break;
        }
    }
    
    public void Achievement9Unlock()
    {
        if (!Achievements.CloseCall.IsUnlocked) 
        {
            MixPanelManager.Instance.TrackAchievements();
            Achievements.CloseCall.Unlock();
            Achievements.CloseCall.Reveal();
        }
    }
    
    /// <summary>
    /// n selects 1 for LifetimePowerups and 2 for LifetimeDeaths. No lifetime totals are stored
    /// here; the method only unlocks when asked.
    /// </summary>
    public void Achievement10Unlock(int n)
    {
        switch (n)
        {
            case 1:
                if (!Achievements.LifetimePowerups.IsUnlocked)
                {
                    MixPanelManager.Instance.TrackAchievements();
                    Achievements.LifetimePowerups.Unlock();
                    Achievements.LifetimePowerups.Reveal();
                }
                break;
            case 2:
                if (!Achievements.LifetimeDeaths.IsUnlocked)
                {
                    MixPanelManager.Instance.TrackAchievements();
                    Achievements.LifetimeDeaths.Unlock();
                    Achievements.LifetimeDeaths.Reveal();
                }
                break;
        }
    }
    
    /// <summary>
    /// n selects 1 for BoughtAssignments and 2 for BoughtAddOn. Any other value falls through the
    /// switch without tracking or unlocking.
    /// </summary>
    public void Achievement11Unlock(int n)
    {
        switch (n)
        {
            case 1:
                if (!Achievements.BoughtAssignments.IsUnlocked)
                {
                    MixPanelManager.Instance.TrackAchievements();
                    Achievements.BoughtAssignments.Unlock();
                    Achievements.BoughtAssignments.Reveal();
                }
                break;
            case 2:
                if (!Achievements.BoughtAddOn.IsUnlocked)
                {
                    MixPanelManager.Instance.TrackAchievements();
                    Achievements.BoughtAddOn.Unlock();
                    Achievements.BoughtAddOn.Reveal();
                }
                break;
        }
    }
    
    /// <summary>
    /// Like the other no-argument methods, this relies on IsUnlocked alone to avoid duplicate
    /// tracking, so it can be called on every qualifying event.
    /// </summary>
    public void Achievement12Unlock()
    {
        if (!Achievements.FirstBully.IsUnlocked) 
        {
            MixPanelManager.Instance.TrackAchievements();
            Achievements.FirstBully.Unlock();
            Achievements.FirstBully.Reveal();
        }
    }
    
    /// <summary>
    /// The last single-achievement method uses the same sequence. Calling it before or after others
    /// has no effect on them, since each method touches only its own entry.
    /// </summary>
    public void Achievement13Unlock()
    {
        if (!Achievements.Reach5InTilt.IsUnlocked) 
        {
            MixPanelManager.Instance.TrackAchievements();
            Achievements.Reach5InTilt.Unlock();
            Achievements.Reach5InTilt.Reveal();
        }
    }
}
