using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

using System.Linq;
using UnityEngine.SocialPlatforms;


public enum GameStates
{
	MAIN_MENU, FROG_ANIM, SOR, EOR, CHARSELECT, QUIT, PLAYING
}

public class GameController : MonoBehaviour
{

	// Values for the notification system
	private string TitleText;
	private string ThreeDaysNoPlay;
	private string EnoughCoinsToUnlock;

	/// <summary>
	/// Singletone instance to prevent multiple instances of the gameController
	/// </summary>
	public static GameController instance;
	/// <summary>
	/// Current state of the game
	/// </summary>
	public static GameStates currentState = GameStates.MAIN_MENU;
	/// <summary>
	/// Flag for pausing the game
	/// </summary>
	public static bool PAUSE;
	/// <summary>
	/// Checks if faliure to spawn the next platform results in a reset
	/// </summary>
	public static bool InputConsumed;
	/// <summary>
	/// Controls visibilty of the boulder & wall footsigns based on iOS build
	/// </summary>
	public static bool iOS11Device { get; private set; }
	/// <summary>
	/// Round at which the rate me popup is shown
	/// </summary>
	public static int RateMeResurfaceRounds
	{
		// The default of -1 never equals the rounds count, so the rate-me popup stays off until a
		// value is saved.
		get { return PlayerPrefs.GetInt("RateMeResurfaceRounds", -1); }
		set { PlayerPrefs.SetInt("RateMeResurfaceRounds", value); }
	}
	/// <summary>
	/// Persistent haptics setting
	/// </summary>
	public static bool HapticsOn
	{
		get { return PlayerPrefs.GetInt("HapticsOn", 1) == 1; }
		set { PlayerPrefs.SetInt("HapticsOn", value ? 1 : 0); }
	}
    /// <summary>
    /// Coin currency gameobject that acts as a respawnable instance for environment use.
    /// </summary>
    public GameObject PlatformCoin;
	/// <summary>
	/// Internal value tracker for coins
	/// </summary>
	private int coins;
	/// <summary>
	/// Coin balance; updates the readout, plays the coin feedback and saves the value
	/// </summary>
	public int CoinParam
	{
		get { return coins; }
		set
		{
			// Only increases count toward this round's coins; spending leaves the tally unchanged.
			// Example: 50 to 80 adds 30.
			if (value > coins)
			{
				PlayerController.instance.coinsCollectedThisRound += value - coins;
			}
			coins = value;
			MonkeyUIController.instance.SetCoinsText(coins.ToString());
			// Sound and pop animation play on every change, spending included.
			AudioController.Play("Coin");
			if (CoinAnimation.m_anim)
			{
				CoinAnimation.m_anim.Play("Pop");
			}
			// Written but not flushed; a later PlayerPrefs.Save persists it.
			PlayerPrefs.SetInt("Coins", coins);
		}
	}
	public Text[] coinCounterText;
	public bool shortGamesAdOffsets;
	public int scoreThreshold = 1000;

    /// <summary>
    /// Counter for short runs for offsetting against <see cref="shortGameDeathRatio"/> to determine whether or not to show the ad.
    /// </summary>
    static int successiveShortGames = 0;

    [Tooltip("Allows you to soften ad frequency on shorter runs EG. X short runs = Interstitial Ad Turn. 0 = no ads on short runs")]
    public int shortGameDeathRatio = 3;
    //Total number of rounds in the current session
    public static int totalRoundsPlayed;
    // Flag for testing if we are already resetting
    private bool isResetting;

    [SerializeField]
    private EmojiHandler[] emojiHandlers;

    public GameObject waterPFXPrefab;
    public GameObject sandPFXPrefab;
    public GameObject lavaPFXPrefab;
    public GameObject acidPFXPrefab;

    /// <summary>
    /// The default gameplay state AudioSource ducking reference
    /// </summary>
    public UnityEngine.Audio.AudioMixerSnapshot defaultAudioSnapshot;
    /// <summary>
    /// The cave state AudioSource ducking reference
    /// </summary>
    public UnityEngine.Audio.AudioMixerSnapshot caveAudioSnapshot;
    /// <summary>
    /// Flag for testing the above states
    /// </summary>
    bool inChallengeLevel = false;
    /// <summary>
    /// Object Pool container on boot
    /// </summary>
    public Transform poolContainer;

    // Array of string that is used to notify them they have enough coins
    public string[] CoinNotificationText;
    // Array of string that is used to notify them about monkey facts
    public string[] MonkeyFactNotifications;
    // Sounds for the notification popup
    [SerializeField]
    string[] notificationSounds;

    internal float roundStart;

    void Awake()
    {
        //Singletone setup
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Removes only this component; the duplicate's GameObject remains and Haptics.Init
            // still runs.
            Destroy(this);
        }
		Haptics.Init();
    }
	/// <summary>
	/// Setup before the game starts
	/// </summary>
    void Start()
	{
        EnterChallengeLevel.Init();
        AudioController.SetGlobalVolume(PlayerPrefs.GetInt("Mute", 1));

        PreGameTasks();

        if (PlayerPrefs.GetInt("HasAcceptedNotiPopup", 0) == 1)
        {
            // Initialise and Clear notifications
            NotificationManager.Init();
            NotificationManager.CancelAllNotifications();
            UpdateNotificationText();
        }
        if (Debug.isDebugBuild)
		{
			//Give debug build some starting cash for unlocking new levels etc
			CoinParam = 1000;
		}
		// Removing first leaves a single subscription of this handler on the static event.
		RemoteSettings.Updated -= ResetCooldown;
		RemoteSettings.Updated += ResetCooldown;

		// Cleared at start so a share flag left from an earlier run doesn't block the cooldown
		// reset on resume.
		PlayerPrefs.SetInt("isShare", 0);
		BaseTenjin instance = Tenjin.getInstance("YOUR_TENJIN_API_KEY");
		//Calling connect will make Tenjin track an INSTALL or and OPEN
		instance.Connect();


	}
	/// <summary>
	/// Resets the remote setting cooldown fetch.
	/// Triggered by RemoteSync.Updated event.
	/// </summary>
	void ResetCooldown()
    {
        if (RemoteSync.ResumeResetCooldown)
        {
            AdManager.NextInterstitial = System.DateTime.Now.AddSeconds(RemoteSync.InterstitialCooldown);
        }
    }
    /// <summary>
    /// Checks for the requisite conditions for UI state & ad handling services.
    /// </summary>
    void PreGameTasks()
    {
        totalRoundsPlayed = PlayerPrefs.GetInt("RoundsPlayed");
		// The bundle popup appears only on the exact round RemoteSync.FppRoundShown, and only if
		// its timer never started and it isn't owned.
		if (totalRoundsPlayed == RemoteSync.FppRoundShown && PlayerPrefs.GetInt("FPPTime") == 0 && PlayerPrefs.GetInt("HasFPP") != 1)
		{
			UIHandler.instance.PopupFPP();
		}

		if (totalRoundsPlayed == RateMeResurfaceRounds && PlayerPrefs.GetInt("RateMeShown") != 1)
		{
			UIHandler.instance.RateMePopup();
			PlayerPrefs.SetInt("RateMeShown", 1);
			PlayerPrefs.Save();
		}

        // Loaded straight into the field, bypassing CoinParam, so no sound plays and the round
        // tally is untouched.
        coins = PlayerPrefs.GetInt("Coins");
        MonkeyUIController.instance.SetCoinsText(coins.ToString());

		// If we are still in Three Death State, do not show interstitial. 
		bool ThreeDeath = false;
		// With the remote switch on, rounds 0 to 2 never show an interstitial.
		if (RemoteSync.ThreeDeathInterstital && totalRoundsPlayed < 3)
		{
			ThreeDeath = true;
		}

		//Interstitial ad cooldown set at earliest availability
		if (RemoteSync.ThreeDeathInterstital && totalRoundsPlayed == 3)
		{
			// At round 3 the cooldown is cleared so an ad can show right away.
			AdManager.NextInterstitial = System.DateTime.Now;
		}

        if (System.DateTime.Now >= AdManager.NextInterstitial && !ThreeDeath )
        {


            if (AdManager.HZInitialized() && AdManager.InterstitialAdAvailable())
            {
                InputBlocker.instance.SetActive(true);
                AdManager.ShowIntersitialAd(()=> {
                    InputBlocker.instance.SetActive(false);
                    // Set after the ad closes so ad time isn't counted in the round.
                    roundStart = Time.time;

                    //Cooldown update regardless of if ad was showed or not
                    AdManager.NextInterstitial = System.DateTime.Now.AddSeconds(RemoteSync.InterstitialCooldown);
                    PlayerPrefs.Save();
				},()=> {
                    InputBlocker.instance.SetActive(false);
                    roundStart = Time.time;

                    //Cooldown update regardless of if ad was showed or not
                    AdManager.NextInterstitial = System.DateTime.Now.AddSeconds(RemoteSync.InterstitialCooldown);
                    PlayerPrefs.Save();
				});
            }
            else
            {
                roundStart = Time.time;
            }
        }
        else
        {
            roundStart = Time.time;
        }
        
        //showing banner (if banner is enabled)
        if (BannerRemoteSetting.instance.BannerEnabled()) {
            AdManager.ShowBannerAd();
        }
        BannerRemoteSetting.instance.UpdateUI();
    }

    void LateUpdate()
    {
		//Debug code for testing coin levels
		if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.Alpha9))
		{
			CoinParam += 100;
		}

        // Cleared after every frame's updates, so InputConsumed lasts only for the frame in which
        // it was set.
        InputConsumed = false;
    }

	/// <summary>
	/// Handles all largely updates tied to Game Over moments.
	/// Called from PlayerController
	/// </summary>
    public void Die()
    {

        defaultAudioSnapshot.TransitionTo(0.30f);
        //Increment overall plays per session counter
        totalRoundsPlayed++;
        // Counted before the reset so PreGameTasks checks popups and the three-round rule against
        // the new count.
        PlayerPrefs.SetInt("RoundsPlayed", totalRoundsPlayed);

        // Update exp
        if (currentState != GameStates.EOR)
        {
            PlayerController.instance.UpdateEXP(false);
        }
        currentState = GameStates.SOR;

        if (!inChallengeLevel)
        {
            FullReset();
        }
        else
        {
            ChallengeReset();
        }
    }
    /// <summary>
	/// Starts a challenge level with a given prefab reference.
	/// </summary>
    public void StartChallengeLevel(GameObject prefab)
    {
        Analytics.CustomEvent("challenge_start", new Dictionary<string, object>
        {
            { "name", prefab.name}
        });

        GroundSpawner.instance.ClearPlatforms();
        Vector2 startPos = GroundSpawner.instance.getTopRightPos();

        GroundSpawner.instance.SpawnNewPlatform(prefab, true);

        // Must be set before Die so that Die picks ChallengeReset.
        inChallengeLevel = true;
        currentState = GameStates.SOR;
        // Example: a top-right x of 12.7 gives 120.
        UIChallengeScoreUpdater.inst.SetTotalPlatforms(Mathf.FloorToInt(GroundSpawner.instance.getTopRightPos().x)*10 );
        UIHandler.instance.UpdateUI();
        MonkeyUIController.instance.gameUIController.SetChallengeUI();

        // Die starts the level through ChallengeReset; this also counts as a round played.
        Die();
    }
    /// <summary>
    /// Alternative version of <see cref="QuitChallengeMode(bool)" /> w/o displaying the UI
    /// </summary>
    public void QuitChallengeMode()
    {
        // Cleared before Die so that Die runs FullReset.
        inChallengeLevel = false;
        Destroy(ChallengeModePrefab.inst.gameObject);
        MonkeyUIController.instance.gameUIController.SetGameUI();

        Die();
    }
    /// <summary>
    /// Quits the challenge mode based on the challenge type, enabling the base UI based on the challenge received.
    /// </summary>
    public void QuitChallengeMode(bool showLevelSelect)
    {
        // Read before QuitChallengeMode destroys the prefab that holds it.
        challengeTypes type = ChallengeModePrefab.inst.challengeType; //fetch current type
        QuitChallengeMode(); //quit challenge mode
        if (showLevelSelect)
        {   
           ChallengeModeLevelSelect.Get(type).SetActive(true); //activate next UI based on previous challenge type
        }
    }
    void FullReset()
    {

        // Without a Distance instance the whole reset is skipped, PreGameTasks included.
        if (Distance.Inst == null)
        {
            return;
        }

        Distance.Inst.Init();

        //Save run score
        PlayerController.instance.SaveScore();

        // The run score is saved above before it is zeroed here.
        PlayerController.instance.SetScore(0);
        UIHandler.instance.UpdateUI();
        GroundSpawner.instance.Reset();
        CameraScript.instance.Reset();
        SkyBoxTile.instance.Reset();
        JackpotBonus.instance.Reset();
        PlayerController.instance.ResetPlayers();
        if (!AudioController.IsPlaying("Amb_Jungle"))
        {
            AudioController.Play("Amb_Jungle");
        }
        if (AudioController.IsPlaying("Amb_Cave"))
        {
            AudioController.Stop("Amb_Cave");
        }
        if (AudioController.IsPlaying("SFX_Amb_Beach"))
        {
            AudioController.Stop("SFX_Amb_Beach");
        }
        if (AudioController.IsPlaying("SFX_Amb_Sewer"))
        {
            AudioController.Stop("SFX_Amb_Sewer");
        }
        if (AudioController.IsPlaying("SFX_Amb_Bits"))
        {
            AudioController.Stop("SFX_Amb_Bits");
        }
        AudioOnStart.instance.PlayInitialAudio();
        defaultAudioSnapshot.TransitionTo(0.3f);

        PreGameTasks();

        AudioController.Stop("Underwater_Loop");
        
        AudioController.SetCategoryVolume("SFX", 1f);
        AudioController.SetCategoryVolume("VO", 1f);
    }

    void ChallengeReset()
    {

        //revert our score
        PlayerController.instance.SetScore(0);
        UIHandler.instance.UpdateUI();
        CameraScript.instance.Reset();
        SkyBoxTile.instance.Reset();
        JackpotBonus.instance.Reset();
        PlayerController.instance.ResetPlayers();
        if (AudioController.IsPlaying("Amb_Jungle"))
        {
            AudioController.Stop("Amb_Jungle");
        }
        if (ChallengeModePrefab.inst.challengeType == challengeTypes.Beach)
        {
            AudioController.Play("SFX_Amb_Beach");
            AudioController.Stop("Amb_Lp");
        }
        if (ChallengeModePrefab.inst.challengeType == challengeTypes.BitsLand)
        {
            AudioController.Play("SFX_Amb_Bits");
            AudioController.Stop("Amb_Lp");
		}

        PreGameTasks();

        AudioController.Stop("Underwater_Loop");

        AudioController.SetCategoryVolume("SFX", 1f);
        AudioController.SetCategoryVolume("VO", 1f);
		
        // reload the challenge level prefab
        ChallengeModePrefab.inst.gameObject.SetActive(false);
        ChallengeModePrefab.inst.gameObject.SetActive(true);
        UIChallengeScoreUpdater.inst.UpdateText("0");
    }

    public void Pause()
    {
        StartCoroutine(PauseRoutine());
    }

    private void OnApplicationQuit()
    {
    }
    
    /// <summary>
    /// Updates Notification to latest language 
    /// </summary>
    public void UpdateNotificationText()
    {
        TitleText = Localisation.Inst.GetLocalisedString("Bouncy Ropes");
        // Integer Random.Range excludes the maximum, so the index stays in range; each text array
        // must hold at least one entry.
        EnoughCoinsToUnlock = Localisation.Inst.GetLocalisedString(CoinNotificationText[UnityEngine.Random.Range(0, CoinNotificationText.Length)]);
        ThreeDaysNoPlay = Localisation.Inst.GetLocalisedString(MonkeyFactNotifications[UnityEngine.Random.Range(0, MonkeyFactNotifications.Length)]);
    }

    public IEnumerator PauseRoutine()
	{
        // Toggles: a running game pauses and a paused one resumes.
        yield return new WaitForEndOfFrame();
		if(Time.timeScale > 0)
		{
			Time.timeScale = 0;
			PAUSE = true;
		}
		else if(Time.timeScale == 0)
		{
			Time.timeScale = 1;
			PAUSE = false;
		}
	}

	public void SetGameStateCharacterSelect()
    {
        currentState = GameStates.CHARSELECT;
    }

    public void RecyclePFXAfterSeconds( GameObject obj, float seconds)
	{
		StartCoroutine(WaterRendererCoroutineFix(obj, seconds));
	}

	public IEnumerator WaterRendererCoroutineFix(GameObject obj, float seconds)
	{
		// Real time, so pooled effects are still recycled while timeScale is 0.
		yield return new WaitForSecondsRealtime(seconds);
		PoolManager.Recycle(obj);
	}

    public void OnApplicationPause(bool pause)
	{
		// On resume the interstitial cooldown restarts from now, unless the share flag is set.
		if (!pause)
		{
			//Resume cooldowns in code here
			if (RemoteSync.ResumeResetCooldown && PlayerPrefs.GetInt("isShare") == 0)
			{
				AdManager.NextInterstitial = System.DateTime.Now.AddSeconds(RemoteSync.InterstitialCooldown);
                PlayerPrefs.Save();
            }
		}
		if (!pause)
		{
			// Runs on every resume so the SDK records an app open.
			BaseTenjin instance = Tenjin.getInstance("YOUR_TENJIN_API_KEY");
			//Calling connect will make Tenjin track an INSTALL or and OPEN
			instance.Connect();

		}
	}
}
