/*
 * Plays every game sound through four audio sources. The main source carries the looping menu,
 * in-game and dead music plus most one-shot effects. The backup source loops the freeze and magnet
 * clips. The bully source plays the boss music and boss cues, and the splash-video source is only
 * muted here. Game-start and player-death events switch the main loop, and SwitchBGSounds sets
 * flags that Update steps each frame to hand off between main and boss music. Main volume is
 * shared state: methods set it to 0.5, 0.2 or 0.1, so the level heard depends on which one ran
 * last.
 */
using UnityEngine;
using TapticPlugin;

public class AudioManagerUpgraded : MonoSingleton<AudioManagerUpgraded>
{
    /// <summary>
    /// Most effects here are PlayOneShot calls on this source, so lowering its volume for music
    /// also quiets those effects.
    /// </summary>
    [SerializeField]
    private AudioSource MainAudioSource;

    /// <summary>
    /// The freeze and magnet loops share this one source, so starting one replaces the other, and
    /// StopPowerupBGSound stops whichever is playing.
    /// </summary>
    [SerializeField]
    private AudioSource BackupAudioSource;

    /// <summary>
    /// Stopping this source ends the boss music but leaves its volume where it was, so a later
    /// fade-in starts from that level.
    /// </summary>
    [SerializeField]
    private AudioSource BullyAudioSource;

    /// <summary>
    /// Muted by MuteFunction.
    /// </summary>
    [SerializeField]
    private AudioSource SplashVideoAudioSource;

    //--------------------------Audio Clips-------------------------------------

    //General BG Sounds

    public AudioClip Selection;
    public AudioClip Back;
    public AudioClip Swipe;
    public AudioClip MenuBG;
    public AudioClip InGameBG;
    public AudioClip InGameDeadBG;

    //Score Increment based Sounds

    public AudioClip CoinCollection;

    //Player Based Sounds

    //Player Death Sound

    public AudioClip HitByObstacle;
    public AudioClip HitByObstacle2;
    public AudioClip PlayerDeath;
    public AudioClip Resurrection;

    //Power-Up Initiate Sounds

    public AudioClip BalloonBellyInit;
    public AudioClip BalloonBellyHit;
    public AudioClip ShrunkieInit;
    public AudioClip FreezeInit;
    public AudioClip ShieldInit;
    public AudioClip ShieldObstacleHit;
    public AudioClip MagnetInit;
    public AudioClip EraserInit;
    public AudioClip EraserHitObstacle;
    public AudioClip LifeLoaferCollection;
    public AudioClip PowerDown;

    //BullyLevel Based Sounds
    public AudioClip BullyLevelBG;
    public AudioClip BullyMovement;
    public AudioClip Bullydeath;


    //Mute
    public bool isMute;


    #region Unity Callbacks
    /// <summary>
    /// Starts the menu loop as soon as the object starts, before any game event arrives.
    /// </summary>
    void Start()
    {
        MainAudioSource.clip = MenuBG;
        MainAudioSource.Play();
    }
    #endregion

    /// <summary>
    /// Plays the same in-game loop as PlayInGameBGSound but leaves main volume and the boss source
    /// as they were.
    /// </summary>
    public void PlayTutorialInGameBG()
    {
        MainAudioSource.clip = InGameBG;
        MainAudioSource.Play();
    }

    /// <summary>
    /// Runs on gameStartedEvent. When currentLevelValue % 5 is 0 (levels 5 and 10, and also 0),
    /// main music drops to 0.1, boss music starts at 0.5 and one movement cue plays. For other
    /// levels, such as 7, main volume returns to 0.5. The boss clip is assigned in both cases, so a
    /// later PlayBullyBGSound finds it already set.
    /// </summary>
    public void PlayInGameBGSound()
    {
        MainAudioSource.clip = InGameBG;
        BullyAudioSource.clip = BullyLevelBG;
        if (UIControllerUpgraded.Instance.currentLevelValue % 5 == 0)
        {
            MainAudioSource.volume = 0.1f;
            BullyAudioSource.volume = 0.5f;
            BullyAudioSource.Play();
            PlayBullyMoveSound();
        }
        else
        {
            MainAudioSource.volume = 0.5f;
        }

        // Play restarts the assigned clip from its beginning, even if that clip was already
        // playing.
        MainAudioSource.Play();
    }

    public void PlaySelectionSound()
    {
        // PlayOneShot layers the effect over the running loop without replacing clip. Its scale
        // multiplies the source volume, so the same call sounds quieter while main volume sits at
        // 0.1.
        MainAudioSource.PlayOneShot(Selection, 1f);
        TapticManager.Impact(ImpactFeedback.Light);
    }

    public void PlayBackSound()
    {
        MainAudioSource.PlayOneShot(Back, 1.4f);
        TapticManager.Impact(ImpactFeedback.Light);
    }

    public void PlaySwipeSound()
    {
        MainAudioSource.PlayOneShot(Swipe, 1.4f);
        TapticManager.Impact(ImpactFeedback.Heavy);
    }

    /// <summary>
    /// Runs on playerDeathEvent. It silences boss music and puts main volume back to 0.5, undoing
    /// the 0.2 from PlayDeathSound or the 0.1 from a boss level, before looping the dead track.
    /// </summary>
    private void PlayerDeadProcedure()
    {
        BullyAudioSource.Stop();
        MainAudioSource.volume = 0.5f;
        MainAudioSource.clip = InGameDeadBG;
        MainAudioSource.Play();
    }

    public void PlayMainMenuSound()
    {
        MainAudioSource.clip = MenuBG;
        MainAudioSource.Play();
    }

    public void PlayCoinCollectionSound()
    {
        MainAudioSource.PlayOneShot(CoinCollection, 2f);
    }

    public void PlayHitByObstacleSound()
    {
        // Both hit clips start in the same frame and play on top of each other.
        MainAudioSource.PlayOneShot(HitByObstacle, 2f);
        MainAudioSource.PlayOneShot(HitByObstacle2, 2f);
    }

    public void PlayDeathSound()
    {
        // Main volume stays at 0.2 until PlayerDeadProcedure or another method resets it. The
        // death cue is also scaled by that lowered volume.
        MainAudioSource.volume = 0.2f;
        MainAudioSource.PlayOneShot(PlayerDeath, 2.5f);
    }

    public void PlayResurrectionSound()
    {
        MainAudioSource.PlayOneShot(Resurrection);
    }

    public void PlayBalloonBellyInitsound()
    {
        MainAudioSource.PlayOneShot(BalloonBellyInit, 0.6f);
    }

    public void PlayBalloonBellyHitObstacleSound()
    {
        MainAudioSource.PlayOneShot(BalloonBellyHit, 0.6f);
    }

    public void PlayShrunkieInitSound()
    {
        MainAudioSource.PlayOneShot(ShrunkieInit);
    }

    /// <summary>
    /// Replacing clip on the backup source cuts a magnet loop that is still playing. Volume goes
    /// back to 1 each time.
    /// </summary>
    public void PlayFreezeInitSound()
    {
        BackupAudioSource.clip = FreezeInit;
        BackupAudioSource.volume = 1f;
        BackupAudioSource.Play();
    }

    public void PlayShieldInitSound()
    {
        MainAudioSource.PlayOneShot(ShieldInit);
    }

    public void PlayShieldObstacleHitSound()
    {
        MainAudioSource.PlayOneShot(ShieldObstacleHit);
    }

    public void PlayMagnetInitSound()
    {
        BackupAudioSource.clip = MagnetInit;
        BackupAudioSource.volume = 1f;
        BackupAudioSource.Play();
    }

    public void PlayEraserInitSound()
    {
        MainAudioSource.PlayOneShot(EraserInit, 2f);
    }

    public void PlayEraserHitObstacleSound()
    {
        MainAudioSource.PlayOneShot(EraserHitObstacle, 0.2f);
    }

    public void PlayLifeLoaferCollectionSound()
    {
        MainAudioSource.PlayOneShot(LifeLoaferCollection, 0.6f);
    }

    public void PlayPowerDownsound()
    {
        MainAudioSource.PlayOneShot(PowerDown);
    }

    public void StopPowerupBGSound()
    {
        BackupAudioSource.Stop();
    }

    public void PlayBullyBGSound()
    {
        BullyAudioSource.clip = BullyLevelBG;
        BullyAudioSource.Play();
    }

    /// <summary>
    /// Acts only while boss music is playing, so calling it after the music has stopped leaves main
    /// volume untouched.
    /// </summary>
    public void StopBullyBG()
    {
        if (BullyAudioSource.isPlaying)
        {
            BullyAudioSource.Stop();
            MainAudioSource.volume = 0.5f;
        }
    }

    public bool isPlayingBullyBG()
    {
        // A source faded to 0 but still playing reads false, and so does a stopped source.
        return BullyAudioSource.isPlaying && BullyAudioSource.volume > 0;
    }

    public void PlayBullyMoveSound()
    {
        BullyAudioSource.PlayOneShot(BullyMovement);
    }

    public void PlayBullyDeathSound()
    {
        BullyAudioSource.PlayOneShot(Bullydeath);
    }

    /// <summary>
    /// These flags are stepped in Update. The else-if lets only one of fadeOutMain and fadeInBully
    /// advance per frame, and likewise fadeOutBully and fadeInMain. The two pairs can still run in
    /// the same frame.
    /// </summary>
    bool fadeInMain;
    bool fadeOutMain;
    bool fadeOutBully, fadeInBully;
    /// <summary>
    /// Passing true fades main music down, then brings boss music in. Passing false fades boss
    /// music out, then main music back up. Calling again mid-fade drops a fade-in still under way,
    /// so it does not pull against the new fade-out.
    /// </summary>
    public void SwitchBGSounds(bool isMain)
    {
        // Each fade-out flag is set straight from isMain, so a fade-out still running in the other
        // direction is cancelled here too.
        fadeInMain = fadeInBully = false;
        fadeOutMain = isMain;
        fadeOutBully = !isMain;
    }

    /// <summary>
    /// Volumes move by a fixed 0.01 per frame rather than per second, so fade length depends on
    /// frame rate. Main music takes 40 frames to go from 0.5 to 0.1, and boss music takes 50 frames
    /// to go from 0 to 0.5.
    /// </summary>
    private void Update()
    {
        if (fadeOutMain)
        {
            MainAudioSource.volume = Mathf.MoveTowards(MainAudioSource.volume, 0.1f, 0.01f);
            if (Utility.Approximation(MainAudioSource.volume, 0.1f, 0.0001f))
            {
                fadeOutMain = false;
                // Boss music restarts at the bully source's current volume, and the fade-in then
                // raises it toward 0.5. If that volume is already 0.5, the next frame ends the
                // fade-in and fires the movement cue.
                PlayBullyBGSound();
                fadeInBully = true;
            }
        }
        else if (fadeInBully)
        {
            BullyAudioSource.volume = Mathf.MoveTowards(BullyAudioSource.volume, 0.5f, 0.01f);
            if (Utility.Approximation(BullyAudioSource.volume, 0.5f, 0.0001f))
            {
                fadeInBully = false;
                PlayBullyMoveSound();
            }
        }

        if (fadeOutBully)
        {
            // The boss source is only silenced, not stopped. It keeps playing at volume 0 until
            // StopBullyBG or PlayerDeadProcedure stops it.
            BullyAudioSource.volume = Mathf.MoveTowards(BullyAudioSource.volume, 0f, 0.01f);
            if (Utility.Approximation(BullyAudioSource.volume, 0f, 0.0001f))
            {
                fadeOutBully = false;
                fadeInMain = true;
            }
        }
        else if (fadeInMain)
        {
            MainAudioSource.volume = Mathf.MoveTowards(MainAudioSource.volume, 0.5f, 0.01f);
            if (Utility.Approximation(MainAudioSource.volume, 0.5f, 0.0001f))
            {
                fadeInMain = false;
            }
        }
    }

    /// <summary>
    /// Sets mute on all four sources from the argument. The isMute field is not written.
    /// </summary>
    public void MuteFunction(bool isMute)
    {
        MainAudioSource.mute = isMute;
        BackupAudioSource.mute = isMute;
        BullyAudioSource.mute = isMute;
        SplashVideoAudioSource.mute = isMute;
    }
    #region Event Implementation
    /// <summary>
    /// The static events are unsubscribed in OnDisable, so they do not call this manager while it
    /// is disabled.
    /// </summary>
    private void OnEnable()
    {
        UIControllerUpgraded.gameStartedEvent += PlayInGameBGSound;
        PlayerControllerUpgraded.playerDeathEvent += PlayerDeadProcedure;
    }

    private void OnDisable()
    {
        UIControllerUpgraded.gameStartedEvent -= PlayInGameBGSound;
        PlayerControllerUpgraded.playerDeathEvent -= PlayerDeadProcedure;
    }
    #endregion
}
