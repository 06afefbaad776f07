/*
 * Controls the player object in a 2D game. While UIControllerUpgraded reports rushing, Update
 * steers the player toward the touch point, pauses the game when the finger stays lifted, and
 * drains the powerup slider. OnTriggerEnter2D checks the other collider's tag and sends it to
 * level progress, damage and death, collectibles or one of several powerups. Only one powerup is
 * active at a time: each pickup first calls PowerUpDiffuse, which clears every flag. Events
 * subscribed in OnEnable start a run or tutorial and reset the player. A death schedules
 * PlayerDeadInvoke, which raises playerDeathEvent and then resets.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DragonBones;

public class PlayerControllerUpgraded : MonoSingleton<PlayerControllerUpgraded>
{
	[HideInInspector]public int LifetimePowerups;
	public int currentPlayer;
	public int totalNumberOfPlayers;
	/// <summary>
	/// One entry per character, sized in Awake from totalNumberOfPlayers; SettingVariableValues
	/// sets entry 0 to 1 and loads the rest from prefs, defaulting to 0.
	/// </summary>
	[HideInInspector] public int[] buyListOfPlayers;
	bool canMove;
	Vector3 startPos, fingerPos;
	/// <summary>
	/// Where the last eraser mask was placed; OnTriggerStay2D spawns a new mask only once the
	/// player has moved away from this point.
	/// </summary>
	Vector3 eraserPreviousPosition;
	/// <summary>
	/// Speed applied along transform.up while canMove is true; it is set to 6.5 times the finger
	/// distance, so a finger 2 units away gives 13.
	/// </summary>
	float thrustOverX;
	[HideInInspector] public bool canPause;
	[HideInInspector] public bool canRotate;

	/// <summary>
	/// isFingerLifted and fingerLiftTimer work together: after a lift, the timer counts down from
	/// fingerLiftPauseGapLength, and if it falls below zero before a new press, the game pauses.
	/// </summary>
	bool isFingerLifted;
	float fingerLiftTimer;


	
//	poweerups
	[HideInInspector] public bool powerUpOn, 
	eraserOn, compoSheildOn, shrunkieeOn,
	ballonBellyOn, freezeOn,magnetOn;
	[SerializeField] Slider powerUpTimeSlider;
	[SerializeField] GameObject powerUpBorderObj;
	[SerializeField] float powerUpTimeSliderSpeed;

	public HealthManagerHUD healthHUD;
	public int playerLife;
	[SerializeField] ParticleSystem eraserParticles, enragePopParticles;

//	obstacle hits
	[SerializeField] float obstacleHitGap;
	/// <summary>
	/// Hit cooldown: while it is above zero, obstacle hits are ignored; each counted hit sets it to
	/// obstacleHitGap.
	/// </summary>
	float obstacleHitTimer;

	Rigidbody2D playerBody;
	Collider2D playerCollider;
	[SerializeField] TrailRenderer playerTrailRend;
	[SerializeField] UnityArmatureComponent lightningObj;
	[SerializeField] Animator flashAnim;
	Animator playerAnimator;
	UnityArmatureComponent currentArmatureComponent;

	[SerializeField] Vector3 playerStartingPos;
	[SerializeField] LayerMask pauseMask;

	[SerializeField] GameObject sheildObj, magnetObj, pauseMaskObj;

//	resurrection with 12th char
	bool isLightningUsed;
	/// <summary>
	/// Set to 1, 2 or 2.5 on each powerup pickup; it divides the slider drain speed, so 2 makes the
	/// powerup last twice as long.
	/// </summary>
	[HideInInspector] public float dividerValue;
	public GameObject starCornerPos;

	/// <summary>
	/// A value of 2 marks the booster as active; PlayerDeadProcedure sets it back to 1 and saves 0
	/// to prefs. healthTwinner multiplies the starting life of 5, giving 10.
	/// </summary>
	public int longLaster = 1;
	public int healthTwinner = 1;

	/// <summary>
	/// Horizontal clamp limit used by ClampPlayer, as -2.6 to 2.6 except in level 5.
	/// </summary>
	float xbounds = 2.6f;
	float fingerLiftPauseGapLength = 1.0f;

	/// <summary>
	/// Factor per second in the Lerp that slows the body when canMove is false.
	/// </summary>
	float velocityReducer = 8;

	public delegate void PlayerDead();
	/// <summary>
	/// Raised by PlayerDeadInvoke just before PlayerDeadProcedure resets the player.
	/// </summary>
	public static event PlayerDead playerDeathEvent;

	void Awake()
	{
		playerBody = GetComponent<Rigidbody2D>();
		playerCollider = GetComponent<Collider2D>();
		playerAnimator = GetComponent<Animator>();
		// totalNumberOfPlayers must already hold its inspector value here; SettingVariableValues
		// writes index 0, so the array needs at least one entry.
		buyListOfPlayers = new int[totalNumberOfPlayers];
	}

	void Start()
	{
		// Puts starCornerPos at x -2.4, 0.4 below the camera's yBounds.x, so
		// CameraControllerUpgraded must be initialised first.
		starCornerPos.transform.localPosition = new Vector2(-2.4f,MonoSingleton<CameraControllerUpgraded>.Instance.yBounds.x - 0.4f);
	}

	public void SettingVariableValues()
	{
		LifetimePowerups = MonoSingleton<PlayerPrefsController>.
						Instance.GetLifetimePowerupsFromPrefs();
		fingerLiftTimer = fingerLiftPauseGapLength;
		currentPlayer = MonoSingleton<PlayerPrefsController>.
						Instance.GetplayerSelectionImageIntFromPrefs();
		buyListOfPlayers[0] = 1;
		for (int i = 1; i < buyListOfPlayers.Length; i++)
		{
			// Keys are "buyListOfPlayers" followed by the index, for example "buyListOfPlayers3".
			buyListOfPlayers[i] = ZPlayerPrefs.GetInt("buyListOfPlayers" + i,0,true);
		}
	}

	/// <summary>
	/// Handler for gameStartedEvent: puts the player at the start position, turns collision and
	/// trail on, shows the pooled armature for the selected character and sets life to 5 *
	/// healthTwinner.
	/// </summary>
	void GameStartPreparation()
	{
		currentPlayer = MonoSingleton<PlayerPrefsController>.
						Instance.GetplayerSelectionImageIntFromPrefs();
		transform.position = playerStartingPos;
		playerCollider.enabled = true;
		playerTrailRend.enabled = true;

		// This armature stays referenced until PlayerDeadProcedure hides it and clears it; the
		// death and BallonBelly code use it, so a run must have started first.
		currentArmatureComponent = MonoSingleton<Instantiater>.Instance.GetArmatureObjFromList(currentPlayer);
		currentArmatureComponent.gameObject.SetActive(true);
		currentArmatureComponent.animation.Play("mainanim");

		playerLife = 5 * healthTwinner;
		playerBody.velocity = Vector2.zero;
		canPause = true;
		canRotate = true;
		pauseMaskObj.SetActive(false);
	}

	/// <summary>
	/// Tutorial setup. Unlike GameStartPreparation, life is fixed at 5, velocity is not reset and
	/// canPause is left as it was.
	/// </summary>
	void TutorialStarted()
	{
		currentPlayer = MonoSingleton<PlayerPrefsController>.
						Instance.GetplayerSelectionImageIntFromPrefs();
		transform.position = playerStartingPos;
		playerCollider.enabled = true;
		playerTrailRend.enabled = true;
		playerLife = 5;

		currentArmatureComponent = MonoSingleton<Instantiater>.Instance.GetArmatureObjFromList(currentPlayer);
		currentArmatureComponent.gameObject.SetActive(true);
		currentArmatureComponent.animation.Play("mainanim");

		canRotate = true;

		pauseMaskObj.SetActive(false);
	}


	void Update()
	{
		// All movement, pause countdown, powerup drain and hit cooldown run only while rushing;
		// otherwise they freeze as they are.
		if(MonoSingleton<UIControllerUpgraded>.Instance.isRushing == true)
		{
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		
		if(canMove)
		{
			playerBody.velocity = transform.up * thrustOverX;
		}
		else
		{
			// Eases speed toward zero; at 60 frames per second each frame keeps about 1 - 8/60,
			// roughly 87%, of the speed.
			playerBody.velocity = Vector2.Lerp(
			playerBody.velocity, new Vector2(0.0f,0.0f),
			velocityReducer* Time.deltaTime);
		}

		// Steering needs exactly one touch; no touch or several touches count as a lifted finger.
		if(Input.touchCount == 1)
		{
			
			// A press that hits the pauseMask layer, a paused game or canRotate being false all
			// block steering.
			if( Input.GetMouseButton(0) &&
				(!Physics.Raycast(ray, 1000.0f, pauseMask)) &&
				!MonoSingleton<UIControllerUpgraded>.Instance.isPaused &&
				canRotate)
			{
				float dist = 1;
                Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                 fingerPos = (Vector2) mousePosition;

                var worldPoint = new Vector2(mousePosition.x, mousePosition.y);
                var direction = worldPoint - (Vector2) transform.position;
                var normalized = direction.normalized;
                // Atan2 measures from the +x axis, and subtracting 90 turns transform.up toward
                // the finger. A finger straight above gives 90 - 90 = 0, no rotation; a finger to
                // the right gives -90, facing right.
                var angle = Mathf.Atan2(normalized.y, normalized.x) * Mathf.Rad2Deg - 90.0f;
                var toRotate = Quaternion.Euler(0,0, angle);
				transform.rotation = toRotate;
                dist = Vector3.Distance(fingerPos, transform.position);
                
                canMove = true;
                thrustOverX = dist *6.5f;
				// Each steering frame resets the pause countdown.
				fingerLiftTimer = fingerLiftPauseGapLength;
				ClampPlayer();
			}
			
		}
		else
		{
			isFingerLifted = true;
		}

		if(Input.GetMouseButtonUp(0) && !isFingerLifted)
		{
			isFingerLifted = true;
		}

		// In the tutorial, releasing stops thrust at once; otherwise canMove stays true until the
		// pause sets it false.
		if(MonoSingleton<UIControllerUpgraded>.Instance.isPlayingTutorial && 
			Input.GetMouseButtonUp(0))
		{
			canMove = false;
		}

		if(isFingerLifted && canPause)
		{
			// Pressing again within the window cancels the pending pause.
			if(fingerLiftTimer > 0 && Input.GetMouseButtonDown(0))
			{
				isFingerLifted = false;
			}

			// With a 1.0 s gap, the game pauses about one second of rushing time after the lift.
			if(fingerLiftTimer < 0)
			{
				isFingerLifted = false;
				fingerLiftTimer = fingerLiftPauseGapLength;
				canMove = canRotate = false;
				MonoSingleton<UIControllerUpgraded>.Instance.PauseGame();
				pauseMaskObj.SetActive(false);
				ClampPlayer();
			}
			else
			{
				fingerLiftTimer -= Time.deltaTime;
			}
		}

		if(powerUpOn)
		{
			// Moves the slider toward its minimum in slider units per second. For example, speed
			// 0.5 and divider 2 give 0.25 per second, so a 0 to 1 slider empties in 4 s.
			powerUpTimeSlider.value = Mathf.MoveTowards(powerUpTimeSlider.value, 
			powerUpTimeSlider.minValue, (powerUpTimeSliderSpeed/dividerValue) * Time.deltaTime);

			if(powerUpTimeSlider.value == powerUpTimeSlider.minValue)
			{
				PowerUpDiffuse();
			}
		}

		if(obstacleHitTimer > 0)
		{
			obstacleHitTimer -= Time.deltaTime;
		}
		}
	}

	/// <summary>
	/// Clamps x to -xbounds..xbounds, or in level 5 from BullyControllerUpgraded.xPosBoss1 to
	/// xbounds; y uses the camera's yBounds.y as the minimum and yBounds.x as the maximum.
	/// </summary>
	void ClampPlayer()
	{
		Vector2 setValueOfPlayer = transform.position;
		if(MonoSingleton<UIControllerUpgraded>.Instance.currentLevelValue == 5)
		{
			setValueOfPlayer.x = Mathf.Clamp(setValueOfPlayer.x, 
			MonoSingleton<BullyControllerUpgraded>.Instance.xPosBoss1, xbounds);
		}
		else
		{
			setValueOfPlayer.x = Mathf.Clamp(setValueOfPlayer.x, -xbounds, xbounds);
		}
		
		setValueOfPlayer.y = Mathf.Clamp(setValueOfPlayer.y, 
		MonoSingleton<CameraControllerUpgraded>.Instance.yBounds.y, 
		MonoSingleton<CameraControllerUpgraded>.Instance.yBounds.x);

		transform.position = setValueOfPlayer;
	}

	/// <summary>
	/// WaitForSeconds counts scaled time, so at 0.2 scale a wait of 0.5 lasts about 2.5 real
	/// seconds before the time scale goes back to 1.
	/// </summary>
	IEnumerator SlowMotionInvoke(float waitTime)
	{
		Time.timeScale = 0.2f;
		yield return new WaitForSeconds(waitTime);
		Time.timeScale = 1.0f;
		yield return null;
	}

	/// <summary>
	/// The tag checks run one after another; the obstacle branches return early and skip every
	/// later check.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.CompareTag("CurrentLevel"))
		{
			if(other.name == "AllLevelCompleted")
			{
				canPause = false;
				canRotate = false;
				MonoSingleton<AchievementController>.Instance.Achievement3Unlock(3);
				StartCoroutine(SlowMotionInvoke(0.5f));
				MonoSingleton<CloudOnceController>.Instance.SetCheckpoints(29);
				MonoSingleton<CloudOnceController>.Instance.SetProgressInt(30);
				PlayerPrefs.Save();
				MonoSingleton<UIControllerUpgraded>.Instance.PlayerGameCompletedProcedure();
			}
			else
			{
				MonoSingleton<UIControllerUpgraded>.Instance.SpawnNextLevel();
			}
			// The level trigger is hidden so it only fires once.
			other.gameObject.SetActive(false);
		}

		if(other.CompareTag("Obstacle"))
		{
			// Only the first matching powerup flag is handled, in the order BallonBelly, shield,
			// eraser; only one can be set at a time anyway.
			if(ballonBellyOn)
			{
				MonoSingleton<AudioManagerUpgraded>.Instance.PlayBalloonBellyHitObstacleSound();
				enragePopParticles.Play();
				other.gameObject.SetActive(false);
				VibrateFunction(3);
				return;
			}
			else if(compoSheildOn)
			{
				MonoSingleton<AudioManagerUpgraded>.Instance.PlayShieldObstacleHitSound();
				return;
			}
			else if(eraserOn)
			{
				MonoSingleton<AudioManagerUpgraded>.Instance.PlayEraserHitObstacleSound();
				eraserParticles.Play();
				return;
			}
			else
			{
				if(obstacleHitTimer <= 0)
				{
					if(MonoSingleton<UIControllerUpgraded>.Instance.isPlayingTutorial)
					{
						// In the tutorial, a hit on the last life does not kill or lower life;
						// instead the TutorialController on the object named "Tutorial Controller"
						// resets the camera.
						if(playerLife <= 1)
						{
							MonoSingleton<AudioManagerUpgraded>.Instance.
							PlayHitByObstacleSound();
							MonoSingleton<UIControllerUpgraded>.Instance.PlayerGotHit();
							VibrateFunction(1);

							StartCoroutine(SlowMotionInvoke(0.02f));

							GameObject.Find("Tutorial Controller").GetComponent<TutorialController>().ResetCamOnDeath();
						}
						else
						{
							playerLife--;
							flashAnim.SetTrigger("Hit");
							MonoSingleton<AudioManagerUpgraded>.Instance.
							PlayHitByObstacleSound();
							MonoSingleton<UIControllerUpgraded>.Instance.PlayerGotHit();
							healthHUD.PlayerGotHit();
							VibrateFunction(1);

							StartCoroutine(SlowMotionInvoke(0.02f));
						}
						obstacleHitTimer = obstacleHitGap;
					}
					else
					{
						if(playerLife <= 1)
							{
							//12 th player istate
							if(currentPlayer == 12 && !isLightningUsed)
							{
								MonoSingleton<AudioManagerUpgraded>.Instance.
								PlayResurrectionSound();
								VibrateFunction(1);
								lightningObj.gameObject.SetActive(true);
								lightningObj.animation.Play("ability",1);
								obstacleHitTimer = obstacleHitGap;
								isLightningUsed = true;
								return;
							}

							MonoSingleton<AudioManagerUpgraded>.Instance.PlayDeathSound();
							currentArmatureComponent.animation.Play("death");
							healthHUD.PlayerDeath();
							StartCoroutine(SlowMotionInvoke(0.5f));
							MonoSingleton<UIControllerUpgraded>.Instance.
							PlayerOnDeathMenuAnimations();
							Invoke("PlayerDeadInvoke",0.7f);
							// Turning off the collider stops any further triggers during the delay
							// before PlayerDeadInvoke.
							playerCollider.enabled = false;
							canPause = false;
							canRotate = false;
						}
						else
						{
							MonoSingleton<AudioManagerUpgraded>.Instance.
							PlayHitByObstacleSound();
							playerLife--;
							// The analytics record list is indexed from zero, so level 1 writes to
							// element 0.
							MixPanelManager.Instance.analyitcsLevelRecords[MonoSingleton<UIControllerUpgraded>.Instance.currentLevelValue - 1].NOTPlayerGotHit++;
							flashAnim.SetTrigger("Hit");
							MonoSingleton<UIControllerUpgraded>.Instance.PlayerGotHit();
							healthHUD.PlayerGotHit();
							VibrateFunction(1);

							StartCoroutine(SlowMotionInvoke(0.02f));
						}
						obstacleHitTimer = obstacleHitGap;
					}
				}
			}

		}

		if(other.CompareTag("BullyComponent"))
		{
			// Contact with a bully kills whatever life is left, unless isSpideyDead is set or
			// BallonBelly is on.
			if(!MonoSingleton<BullyControllerUpgraded>.Instance.isSpideyDead && !ballonBellyOn)
			{
				MonoSingleton<AudioManagerUpgraded>.Instance.PlayDeathSound();
				PlayerDead_SpiderOrBully();
			}
		}

		if(other.CompareTag("MiniStar"))
		{
			MonoSingleton<AudioManagerUpgraded>.Instance.PlayCoinCollectionSound();
			// A pooled star is shown at the pickup's position with its collider off and isMagnet
			// false, and the original is put away through ResetObj when it has one.
			GameObject miniStarObj = 
			MonoSingleton<Instantiater>.Instance.GetMagneticMiniStarObjFromList();
			miniStarObj.transform.position = other.transform.position;
			miniStarObj.GetComponent<StarMovesToTarget>().isMagnet = false;
			miniStarObj.GetComponent<Collider2D>().enabled = false;
            miniStarObj.SetActive(true);
			if(other.GetComponent<ResetObj>() != null)
			{
				other.GetComponent<ResetObj>().PlayerDeadProcedure();
			}
			VibrateFunction(3);
			MonoSingleton<UIControllerUpgraded>.Instance.MiniStarCollected();
		}

		if(other.CompareTag("Star"))
		{
			MonoSingleton<AudioManagerUpgraded>.Instance.PlayCoinCollectionSound();
			GameObject starObj = 
			MonoSingleton<Instantiater>.Instance.GetMagneticStarObjFromList();
			starObj.transform.position = other.transform.position;
			StarMovesToTarget starMove = starObj.GetComponent<StarMovesToTarget>();
			starObj.GetComponent<Collider2D>().enabled = false;
			starMove.isMagnet = false;
            starObj.SetActive(true);
			if(other.GetComponent<ResetObj>() != null)
			{
				other.GetComponent<ResetObj>().PlayerDeadProcedure();
			}
			VibrateFunction(4);
			MonoSingleton<UIControllerUpgraded>.Instance.StarCollected();
		}

		if(other.CompareTag("Life"))
		{
			MonoSingleton<AudioManagerUpgraded>.Instance.PlayLifeLoaferCollectionSound();
			other.gameObject.SetActive(false);
			// Refills life to the full 5 * healthTwinner.
			playerLife = 5 * healthTwinner;
			healthHUD.PlayerCollectedLifeLoafer();
			VibrateFunction(5);
		}

		// Matched by object name rather than tag.
		if(other.name == "SpecialPowerUp")
		{
			other.gameObject.SetActive(false);
			MonoSingleton<BullyControllerUpgraded>.Instance.isSpecialPickedUp = true;
		}

		if(other.CompareTag("Eraser"))
		{
			MonoSingleton<AudioManagerUpgraded>.Instance.PlayEraserInitSound();
			other.gameObject.SetActive(false);
			// Character 11 or an active longLaster gives divider 2; both together give 2.5, so the
			// slider drains 2.5 times slower.
			if(currentPlayer == 11 || longLaster == 2)
			{
				dividerValue = 2;
			}
			else
			{
				dividerValue = 1;
			}

			if(currentPlayer == 11 && longLaster == 2)
			{
				dividerValue = 2.5f;
			}

			// PowerUpPickedUp clears every flag through PowerUpDiffuse, so the flag must be set
			// after this call.
			PowerUpPickedUp();
			eraserOn = true;
		}

		if(other.CompareTag("Sheild"))
		{
			MonoSingleton<AudioManagerUpgraded>.Instance.PlayShieldInitSound();
			other.gameObject.SetActive(false);
			if(currentPlayer == 9 || longLaster == 2)
			{
				dividerValue = 2;
			}
			else
			{
				dividerValue = 1;
			}

			if(currentPlayer == 9 && longLaster == 2)
			{
				dividerValue = 2.5f;
			}

			PowerUpPickedUp();
			compoSheildOn = true;
			sheildObj.SetActive(true);
		}

		if(other.CompareTag("Magnet"))
		{
			MonoSingleton<AudioManagerUpgraded>.Instance.PlayMagnetInitSound();
			other.gameObject.SetActive(false);
			if(currentPlayer == 10 || longLaster == 2)
			{
				dividerValue = 2;
			}
			else
			{
				dividerValue = 1;
			}

			
			if(currentPlayer == 10 && longLaster == 2)
			{
				dividerValue = 2.5f;
			}
			
			PowerUpPickedUp();
			magnetOn = true;
			magnetObj.SetActive(true);
		}

		if(other.CompareTag("Shrunkiee"))
		{
			MonoSingleton<AudioManagerUpgraded>.Instance.PlayShrunkieInitSound();
			other.gameObject.SetActive(false);
			// Only the longLaster booster changes this duration; no character check applies.
			if(longLaster == 2)
			{
				dividerValue = 2;
			}
			else
			{
				dividerValue = 1;
			}
			PowerUpPickedUp();
			shrunkieeOn = true;
			playerAnimator.SetBool("ShrunkieOn", true);
		}

		if(other.CompareTag("BallonBelly"))
		{
			MonoSingleton<AudioManagerUpgraded>.Instance.PlayBalloonBellyInitsound();
			other.gameObject.SetActive(false);
			if(currentPlayer == 7 || longLaster == 2)
			{
				dividerValue = 2;
			}
			else
			{
				dividerValue = 1;
			}
			if(currentPlayer == 7 && longLaster == 2)
			{
				dividerValue = 2.5f;
			}
			PowerUpPickedUp();
			ballonBellyOn = true;

			playerAnimator.SetBool("BallonBellyOn", true);
			// Character 7 plays its ability at half speed; PowerUpDiffuse restores speed 1 and the
			// main animation.
			if(currentPlayer == 7)
			{
				currentArmatureComponent.animation.timeScale = 0.5f;
				currentArmatureComponent.animation.Play("ability",1);
			}
		}

		if(other.CompareTag("Freeze"))
		{
			MonoSingleton<AudioManagerUpgraded>.Instance.PlayFreezeInitSound();
			other.gameObject.SetActive(false);
			if(currentPlayer == 8 || longLaster == 2)
			{
				dividerValue = 2;
			}
			else
			{
				dividerValue = 1;
			}

			if(currentPlayer == 8 && longLaster == 2)
			{
				dividerValue = 2.5f;
			}
			PowerUpPickedUp();
			MonoSingleton<UIControllerUpgraded>.Instance.powerupAnimator.SetBool("Freeze", true);
			freezeOn = true;
		}

		if(other.CompareTag("MagnetizedObj"))
		{
			other.GetComponent<StarMovesToTarget>().PlayerDeadProcedure();
		}

		if(other.CompareTag("Boundry"))
		{
			// Hitting the boundary counts as a lift, which starts the pause countdown, and pulls
			// the player back inside.
			isFingerLifted = true;
			ClampPlayer();
		}
	}

	/// <summary>
	/// While the eraser is on and the player overlaps an obstacle, a mask is placed at the player's
	/// pose whenever the position has changed since the last mask. The sound plays on every frame
	/// of overlap.
	/// </summary>
	void OnTriggerStay2D(Collider2D other)
	{
		if(other.CompareTag("Obstacle"))
		{
			if(eraserOn)
			{
				MonoSingleton<AudioManagerUpgraded>.Instance.PlayEraserHitObstacleSound();
				if(eraserPreviousPosition.x-transform.position.x != 0 ||
				eraserPreviousPosition.y-transform.position.y != 0)
				{
				GameObject eraserMaskObj = 
				MonoSingleton<Instantiater>.Instance.GetEraserMaskObjFromList();
				eraserParticles.Play();
				eraserPreviousPosition = transform.position;
				// Parenting makes the mask follow the obstacle it was placed on.
				eraserMaskObj.transform.SetParent(other.transform);
				eraserMaskObj.transform.position = transform.position;
				eraserMaskObj.transform.rotation = transform.rotation;
				eraserMaskObj.SetActive(true);
				TapticPlugin.TapticManager.Selection();
				}
			}
		}
	}

	/// <summary>
	/// Codes 0 to 5 map to haptic feedback types; only code 1 also calls Handheld.Vibrate, and any
	/// other code does nothing.
	/// </summary>
	void VibrateFunction(int iosTapticType)
	{
		switch (iosTapticType)
		{
		case 0:
		TapticPlugin.TapticManager.Impact(TapticPlugin.ImpactFeedback.Light);
		break;

		case 1:
		Handheld.Vibrate();
		TapticPlugin.TapticManager.Impact(TapticPlugin.ImpactFeedback.Medium);
		break;

		case 2:
		TapticPlugin.TapticManager.Impact(TapticPlugin.ImpactFeedback.Heavy);
		break;

		case 3:
		TapticPlugin.TapticManager.Notification(TapticPlugin.NotificationFeedback.Success);
		break;

		case 4:
		TapticPlugin.TapticManager.Notification(TapticPlugin.NotificationFeedback.Warning);
		break;

		case 5:
		TapticPlugin.TapticManager.Notification(TapticPlugin.NotificationFeedback.Error);
		break;

		default:
		break;
		}
	}

	/// <summary>
	/// Ends any active powerup first, so a new pickup replaces the old one, then fills the slider
	/// and shows the border.
	/// </summary>
	void PowerUpPickedUp()
	{
		PowerUpDiffuse();
		powerUpOn = true;
		VibrateFunction(5);
		powerUpTimeSlider.value = powerUpTimeSlider.maxValue;
		powerUpBorderObj.SetActive(true);
	}

	void PlayerDeadInvoke()
	{
		if(playerDeathEvent != null)
		{
			playerDeathEvent();
		}
		PlayerDeadProcedure();
	}

	/// <summary>
	/// Undoes the visuals of the first active flag in the order listed, then clears all flags. The
	/// power-down sound plays on every call, including calls from a pickup or a reset.
	/// </summary>
	void PowerUpDiffuse()
	{
		if(powerUpOn)
		{
			if(eraserOn == true)
			{
			}
			else if(compoSheildOn)
			{
				sheildObj.SetActive(false);
			}
			else if(ballonBellyOn)
			{
				playerAnimator.SetBool("BallonBellyOn", false);
				if(currentPlayer == 7)
				{
				currentArmatureComponent.animation.timeScale = 1.0f;
				currentArmatureComponent.animation.Play("mainanim");
				}
				
			}
			else if(freezeOn)
			{
				MonoSingleton<AudioManagerUpgraded>.Instance.StopPowerupBGSound();
				MonoSingleton<UIControllerUpgraded>.Instance.
				powerupAnimator.SetBool("Freeze", false);
			}
			else if(shrunkieeOn)
			{
				playerAnimator.SetBool("ShrunkieOn", false);
			}
			else if(magnetOn)
			{
				MonoSingleton<AudioManagerUpgraded>.Instance.StopPowerupBGSound();
				magnetObj.SetActive(false);
			}
		}
		
		powerUpOn = eraserOn = 
		compoSheildOn = ballonBellyOn = 
		freezeOn = shrunkieeOn = magnetOn = false;

		powerUpBorderObj.SetActive(false);
		MonoSingleton<AudioManagerUpgraded>.Instance.PlayPowerDownsound();
	}

	/// <summary>
	/// The same death steps as an obstacle death on the last life, except that the caller plays the
	/// death sound.
	/// </summary>
	public void PlayerDead_SpiderOrBully()
	{
		currentArmatureComponent.animation.Play("death");
		healthHUD.PlayerDeath();
		StartCoroutine(SlowMotionInvoke(0.5f));
		MonoSingleton<UIControllerUpgraded>.Instance.
		PlayerOnDeathMenuAnimations();

		Invoke("PlayerDeadInvoke",0.7f);
		playerCollider.enabled = false;
		canPause = false;
		canRotate = false;
	}

	/// <summary>
	/// Also handles quitGameToMainMenuEvent. It hides the armature and then clears the reference,
	/// so it needs an armature set by a run or tutorial start.
	/// </summary>
	public void PlayerDeadProcedure()
	{
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.Euler(Vector3.zero);
		playerBody.velocity = Vector2.zero;
		playerTrailRend.enabled = false;
		
		currentArmatureComponent.gameObject.SetActive(false);

		fingerPos = Vector2.zero;
		canPause = canMove = false;
		isLightningUsed = false;
		PowerUpDiffuse();
		currentArmatureComponent = null;
		
		// One-run boosters are used up here, both in memory and in prefs.
		if(longLaster == 2)
		{
			longLaster = 1;
			MonoSingleton<PlayerPrefsController>.Instance.SaveLongLasterToPrefs(0);
		}

		if(healthTwinner == 2)
		{
			healthTwinner = 1;
			MonoSingleton<PlayerPrefsController>.Instance.SaveHealthTwinnerToPrefs(0);
		}

		if(MonoSingleton<UIControllerUpgraded>.Instance.doubleMint == 2)
		{
			MonoSingleton<UIControllerUpgraded>.Instance.doubleMint = 1;
			MonoSingleton<PlayerPrefsController>.Instance.SaveDoubleMentToPrefs(0);
		}
	}

	void OnEnable()
	{
		UIControllerUpgraded.gameStartedEvent += GameStartPreparation;
		UIControllerUpgraded.tutorialStartedEvent += TutorialStarted;
		// Each subscription is removed in OnDisable, so a disabled player ignores these events.
		UIControllerUpgraded.quitGameToMainMenuEvent += PlayerDeadProcedure;
	}

	void OnDisable()
	{
		UIControllerUpgraded.gameStartedEvent -= GameStartPreparation;
		UIControllerUpgraded.tutorialStartedEvent -= TutorialStarted;
		UIControllerUpgraded.quitGameToMainMenuEvent -= PlayerDeadProcedure;
	}
}
