/*
 * Drives a two-player game joined by a rope. It reads taps to make the player whose turn it is
 * jump, applies rope forces each physics step, tracks and animates the score, and keeps the high
 * score and per-character experience in PlayerPrefs. Character skins come from the skinInfo array:
 * it is tidied in the editor, stripped of hidden entries in Awake and completed in Start, where
 * still-locked characters are also sorted into rarity lists of skinInfo indices that Unlock draws
 * from. SetSkin ties the chosen character to the rope look and, through its stored experience, to
 * the rope length and pull cap in PlayerLevelController's CSV-loaded table, which must be filled
 * before SetSkin or UpdateEXP runs.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using UnityEngine.Analytics;


public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Shared gate for input: Update clears it when a jump starts and only ResetCanJump sets it
    /// back, so one tap yields one jump per turn.
    /// </summary>
    public static bool CanJump = true;

    /// <summary>
    /// Set by the first instance to wake; later instances leave it unchanged.
    /// </summary>
    public static PlayerController instance;

    /// <summary>
    /// Replaced in Start by every PlayerObject in the scene; the code indexes 0 and 1, so at least
    /// two are expected.
    /// </summary>
    public PlayerObject[] Players = new PlayerObject[2];
    /// <summary>
    /// Rigidbodies of Players 0 and 1, cached in Start for the rope forces in FixedUpdate and the
    /// gravity setter.
    /// </summary>
    private Rigidbody2D[] playerRigidBodys = new Rigidbody2D[2];

    /// <summary>
    /// Index of the player who jumps on the next tap; ResetCanJump cycles it.
    /// </summary>
    private int playerTurn;

    /// <summary>
    /// Player positions stored at the end of the last stretched physics step, used to tell whether
    /// a player has stayed put while the rope is taut.
    /// </summary>
    private Vector3[] playerPositions = new Vector3[2];

    /// <summary>
    /// Rope length past which FixedUpdate pulls; SetSkin overwrites it from the character's level
    /// data.
    /// </summary>
    public float ropeLen = 20.0f;
    /// <summary>
    /// Cap on each rigidbody's speed after a rope pull; SetSkin also overwrites it.
    /// </summary>
    public float maxRopePull = 40.0f;
    /// <summary>
    /// Extra stretch over which the pull force grows by 0.5 times the mass, and over which Update's
    /// colour fade runs.
    /// </summary>
    public float ropeTolerance = 10.0f;

    private float maxVelocityTime;
    private float velocityPerFrame;

    private LineRenderer lineRend;

    public GameObject scorePopupPrefab;
    private Vector3 defaultScoreFontSize;
    public GameObject playerModel;
    public RuntimeAnimatorController animatorControllerPref;

    /// <summary>
    /// Index of the player seen jumping most recently, updated in FixedUpdate.
    /// </summary>
    private int lastJump;

    private int m_score;

    /// <summary>
    /// Assigning animates the on-screen number from the old to the new value and records a new high
    /// score; the raw value is stored at once, before the animation ends.
    /// </summary>
    public int score
    {
        get { return m_score; }
        set
        {
            string newStr = value.ToString();
            // Animation time is 0.002 s per point gained, so going from 100 to 600 takes 1 s; a
            // zero or negative change gives no positive time and the count-up loop is skipped.
            StartCoroutine(UpdateScoreText(m_score, value, (value - m_score) * 0.002f));
            m_score = value;
            if (m_score > PlayerPrefs.GetInt("HighScore"))
            {
                PlayerPrefs.SetInt("HighScore", m_score);
				// Read by SaveScore so the leaderboard only gets a report when this run beat the
				// stored best.
				highScoreBeaten = true;
			}
			PlayerPrefs.Save();
        }
    }

    public GameSkin[] skinInfo;
    public static int currentSkin = 0;
	private bool highScoreBeaten;

    private int currentExp;
    private float timeStayingStill;
    private float stretchTime;
    [HideInInspector]
    public bool pullFrame;
    public int coinsCollectedThisRound;

	/// <summary>
	/// Editor-time tidy-up of skinInfo: every skin gets two-entry colour arrays, empty entries are
	/// copied from skin 0, and hidden-rarity skins move to the end while the others keep their
	/// order.
	/// </summary>
	private void OnValidate()
    {
        //Ensure that all colors are set up for explodey bits and puff clouds
        for (int i = 0; i < skinInfo.Length; i++)
        {
            // Arrays that are missing or of the wrong length are replaced with two default
            // colours, which the loop below then fills from skin 0.
            if (skinInfo[i].explodyBitsColors == null || skinInfo[i].explodyBitsColors.Length != 2)
            {
                skinInfo[i].explodyBitsColors = new Color[2];
            }
            if (skinInfo[i].explodyBitsColors2 == null || skinInfo[i].explodyBitsColors2.Length != 2)
            {
                skinInfo[i].explodyBitsColors2 = new Color[2];
            }
            if (skinInfo[i].puffColors == null || skinInfo[i].puffColors.Length != 2)
            {
                skinInfo[i].puffColors = new Color[2];
            }
            if (skinInfo[i].puffColors2 == null || skinInfo[i].puffColors2.Length != 2)
            {
                skinInfo[i].puffColors2 = new Color[2];
            }

            for (int j = 0; j < 2; j++)
            {
                if (IcyUtils.IsEmpty(skinInfo[i].explodyBitsColors[j]))
                {
                    skinInfo[i].explodyBitsColors[j] = skinInfo[0].explodyBitsColors[j];
                }
                if (IcyUtils.IsEmpty(skinInfo[i].explodyBitsColors2[j]))
                {
                    skinInfo[i].explodyBitsColors2[j] = skinInfo[0].explodyBitsColors2[j];
                }
                if (IcyUtils.IsEmpty(skinInfo[i].puffColors[j]))
                {
                    skinInfo[i].puffColors[j] = skinInfo[0].puffColors[j];
                }
                if (IcyUtils.IsEmpty(skinInfo[i].puffColors2[j]))
                {
                    skinInfo[i].puffColors2[j] = skinInfo[0].puffColors2[j];
                }
            }
        }
        List<GameSkin> worldInfo = new List<GameSkin>();
        List<GameSkin> hidden = new List<GameSkin>();

        int length = skinInfo.Length;
        // Splitting into two lists and writing them back keeps the order within each group; e.g.
        // [A, H, B] with H hidden becomes [A, B, H].
        for (int i = 0; i < length; i++)
        {
            if (skinInfo[i].rarity == RarityLevel.HIDDEN)
                hidden.Add(skinInfo[i]);
            else
                worldInfo.Add(skinInfo[i]);
        }

        // Populate normal list of skins
        for (int i = 0; i < worldInfo.Count; i++)
        {
            skinInfo[i] = worldInfo[i];
        }

        // Populate hidden character at end of list, hides from lists of purchasable skins
        for (int i = 0; i < hidden.Count; i++)
        {
            skinInfo[i + worldInfo.Count] = hidden[i];
        }
    }


    /// <summary>
    /// Start leaves characters with these names out of the unlock pools while
    /// UIHandler.CanUnlockFppChar is false.
    /// </summary>
    private string[] FPPCharacters = { "Croczilla and Royal Ape", "Avocado on Toast", "Coffee Cups" };

    /// <summary>
    /// Indices into skinInfo of characters still locked, one list per rarity; built in Start and
    /// shrunk by RemoveCharacterFromUnlockables.
    /// </summary>
    [System.NonSerialized]
    public List<int> commons = new List<int>();
    [System.NonSerialized]
    public List<int> uncommons = new List<int>();
    [System.NonSerialized]
    public List<int> rares = new List<int>();
    [System.NonSerialized]
    public List<int> epics = new List<int>();

    /// <summary>
    /// Removes hidden skins at runtime, so the indices used by the rarity lists, SetSkin and skin
    /// cycling refer only to non-hidden characters.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        // Remove all hidden rarity characters
        List<GameSkin> arr = new List<GameSkin>();
        for (int i = 0; i < skinInfo.Length; ++i)
        {
            if (skinInfo[i].rarity != RarityLevel.HIDDEN)
                arr.Add(skinInfo[i]);
        }
        skinInfo = arr.ToArray();
    }

    /// <summary>
    /// When false, FixedUpdate skips all rope forces until both players are grounded, then clears
    /// the stretch timer and sets it back to true.
    /// </summary>
    private bool connected = true;
    
    // Use this for initialization
    void Start()
    {
        // Time scale is global, so this restores normal speed in case SetTimeScale changed it
        // earlier.
        Time.timeScale = 1.0f;
        Time.fixedDeltaTime = 0.02f;

        Players = FindObjectsOfType<PlayerObject>();
        playerRigidBodys[0] = Players[0].GetComponent<Rigidbody2D>();
        playerRigidBodys[1] = Players[1].GetComponent<Rigidbody2D>();

        defaultScoreFontSize = MonkeyUIController.instance.gameUIController.scores[0].rectTransform.localScale;


        // A skin index of 0 counts as unset, so the character last saved by SetSkin is loaded;
        // GetInt gives 0 if that key was never written.
        if (currentSkin == 0)
            currentSkin = PlayerPrefs.GetInt("LastCharacter");

        // Each second-player field left empty borrows the first-player value, so later code can
        // read the second variants directly; a skin with neither trail only logs an error and
        // keeps a null trail.
        for (int i = 0; i < skinInfo.Length; i++)
        {
            if (String.IsNullOrEmpty(skinInfo[i].death2))
                skinInfo[i].death2 = skinInfo[i].death;

            if (String.IsNullOrEmpty(skinInfo[i].exert2))
                skinInfo[i].exert2 = skinInfo[i].exert;

            if (String.IsNullOrEmpty(skinInfo[i].impact2))
                skinInfo[i].impact2 = skinInfo[i].impact;

            if (String.IsNullOrEmpty(skinInfo[i].jump2))
                skinInfo[i].jump2 = skinInfo[i].jump;

            if (String.IsNullOrEmpty(skinInfo[i].land2))
                skinInfo[i].land2 = skinInfo[i].land;

            if (String.IsNullOrEmpty(skinInfo[i].pain2))
                skinInfo[i].pain2 = skinInfo[i].pain;

            if (skinInfo[i].playerAnimatorController2 == null)
                skinInfo[i].playerAnimatorController2 = skinInfo[i].playerAnimatorController;

            if (skinInfo[i].playerTrail2 == null)
            {
                if (skinInfo[i].playerTrail != null)
                {
                    skinInfo[i].playerTrail2 = skinInfo[i].playerTrail;
                }
                else
                {
                    Debug.LogError("ERROR: No playerTrail set for " + skinInfo[i].name + " character!");
                }
            }

            if (skinInfo[i].ropeOffset2 == Vector2.zero)
                skinInfo[i].ropeOffset2 = skinInfo[i].ropeOffset;

            // Free characters are unlocked here, before the loop below checks the unlocked set, so
            // they never enter a rarity pool.
            if (skinInfo[i].isFree)
            {
                // Unlock all characters which are free
                SkinManager.UnlockChar(skinInfo[i]);
            }
        }

        SetSkin(currentSkin);

        coinsCollectedThisRound = 0;

        // Builds the unlock pools from characters not yet unlocked; any rarity without a case
        // below is ignored.
        for (int i = 0; i < skinInfo.Length; i++)
        {
            if (SkinManager.unlockedCharacters.Contains(skinInfo[i].name)) continue; // Continue if its already unlocked

			if (!UIHandler.CanUnlockFppChar && Array.Exists(FPPCharacters, element => element == skinInfo[i].name)) continue;
            switch (skinInfo[i].rarity)
            {
                case RarityLevel.COMMON:
                    commons.Add(i);
                    break;
                case RarityLevel.UNCOMMON:
                    uncommons.Add(i);
                    break;
                case RarityLevel.RARE:
                    rares.Add(i);
                    break;
                case RarityLevel.EPIC:
                    epics.Add(i);
                    break;
            }
        }

        // Starts the round at zero; SetScore also writes the text directly, not only through the
        // animation.
        SetScore(0);
    }

    // Update is called once per frame
    void Update()
    {
        if (GameController.PAUSE) return;
        // A jump starts only on the first frame of a new first touch, while jumping is allowed and
        // the state is SOR or PLAYING; the state then becomes PLAYING.
        if (CanJump && (GameController.currentState == GameStates.SOR || GameController.currentState == GameStates.PLAYING)
            && Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            CanJump = false;
            GameController.currentState = GameStates.PLAYING;
            Players[playerTurn].Jump();
        }
        float distBetweenPlayers = Vector3.Distance(Players[0].transform.position, Players[1].transform.position);
        Color lineCol = new Color();
        if (distBetweenPlayers < ropeLen)
        {
            lineCol = Color.grey;
        }
        else
        {
            lineCol = Color.Lerp(new Color(0, 1, 0), new Color(1, 0, 0), (distBetweenPlayers - ropeLen) / ropeTolerance);
        }

        // Debug builds only: the arrows cycle skins, U or a second finger unlocks every character
        // and empties the pools, and 0 sets experience to the next level's threshold.
        if (Debug.isDebugBuild)
        {
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                NextSkin();
            }
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                PreviousSkin();
            }

            if (Input.GetKeyDown(KeyCode.U) || (Input.touchCount >= 2 && Input.GetTouch(1).phase == TouchPhase.Began))
            {
                for (int i = 0; i < skinInfo.Length; ++i)
                {
                    SkinManager.UnlockChar(skinInfo[i]);
                    RemoveCharacterFromUnlockables(i);
                }
                SkinManager.SavePurchases();
            }


            if (Input.GetKeyDown(KeyCode.Alpha0))
            {
                // At the top level GetExpRequiredForLevel falls back to the highest defined level,
                // so the key then leaves experience at that level's threshold.
                currentExp = PlayerLevelController.GetExpRequiredForLevel(PlayerLevelController.GetCurrentLevelFromExp(currentExp) + 1);
            }
        }
    }

    /// <summary>
    /// The score is ten times the furthest x reached by either player and never drops, because the
    /// current score is part of the Max; e.g. an x of 12.7 truncates to 12 and gives 120.
    /// </summary>
    public void UpdateScore()
    {
        score = Mathf.Max(score,
            (int)Players[0].transform.position.x * 10,
            (int)Players[1].transform.position.x * 10);
    }

    /// <summary>
    /// Zeroing the backing field first makes the setter animate up from 0 to val instead of from
    /// the previous round's score.
    /// </summary>
    public void SetScore(int val)
    {
        m_score = 0;
        score = val;
        Text[] scoreTexts = MonkeyUIController.instance.gameUIController.scores;
        for (int i = 0; i < scoreTexts.Length; i++)
        {
            scoreTexts[i].text = score.ToString();
        }
    }

    /// <summary>
    /// Counts the score text from old to new while growing it, then shrinks it back to the size
    /// saved in Start over a fifth of the count time. Each assignment to score starts its own copy,
    /// so copies can overlap on the same texts.
    /// </summary>
    IEnumerator UpdateScoreText(float oldScore, float newScore, float timeToLerp)
    {
        Text[] textObject = MonkeyUIController.instance.gameUIController.scores;

        float timer = 0;
        while (timer < timeToLerp)
        {
            AudioController.Play("Score_Tick");
            timer += Time.deltaTime;
            for (int i = 0; i < textObject.Length; i++)
            {
                // The "000" format pads to at least three digits, so 7 becomes "007"; the
                // challenge score display gets the same string.
                string val = Mathf.Lerp(oldScore, newScore, timer / timeToLerp).ToString("000");
                textObject[i].text = val;

				if(UIChallengeScoreUpdater.inst != null)
					UIChallengeScoreUpdater.inst.UpdateText(val);

				RectTransform rect = textObject[i].rectTransform;
				// Grows by 0.5 scale units per second while counting.
				rect.localScale = rect.localScale + Vector3.one * Time.deltaTime * 0.5f;
            }

            yield return null;
        }


        timer = 0;
        // The shrink starts from the first text's scale and applies the same scale to all texts.
        Vector3 size = textObject[0].rectTransform.localScale;
        while (timer < timeToLerp * 0.2f)
        {
            timer += Time.deltaTime;
            for (int i = 0; i < textObject.Length; i++)
            {
                textObject[i].rectTransform.localScale = Vector3.Lerp(size, defaultScoreFontSize, timer / (timeToLerp * 0.2f));
            }
            yield return null;
        }

        AudioController.Play("Score_End");
    }

    void FixedUpdate()
    {
        if (Players[0].hasJumped && lastJump != 0)
        {
            lastJump = 0;
        }
        else if (Players[1].hasJumped && lastJump != 1)
        {
            lastJump = 1;
        }

        if (!connected)
        {
            if (Players[0].isGrounded && Players[1].isGrounded)
            {
                stretchTime = 0;
                connected = true;
            }
            else
                return;
        }

        // Only a rope stretched to ropeLen or beyond pulls; below that, all stretch tracking
        // resets.
        float distBetweenPlayers = Vector3.Distance(Players[0].transform.position, Players[1].transform.position);
        if (distBetweenPlayers >= ropeLen)
        {
            Vector2 dir = (Players[0].transform.position - Players[1].transform.position).normalized;

            // E.g. ropeLen 20, tolerance 10, distance 25 and mass 1 give (5 / 10) * 0.5 * 1 = 0.25
            // impulse, applied to both players using player 0's mass. dir points from player 1 to
            // player 0, so -dir pulls player 0 toward player 1 and dir pulls player 1 toward
            // player 0.
            float force = ((distBetweenPlayers - ropeLen) / (ropeTolerance)) * 0.5f * playerRigidBodys[0].mass;
            
            playerRigidBodys[0].AddForce(-dir * force, ForceMode2D.Impulse);
            playerRigidBodys[0].velocity = Vector2.ClampMagnitude(playerRigidBodys[0].velocity, maxRopePull);

            // Matching the stored position means player 0 has not moved since the previous taut
            // step; pullFrame makes this match only on consecutive taut steps. The x speed is then
            // replaced with the pull toward the partner.
            if (Players[0].transform.position == playerPositions[0] && Players[0].currentState == PlayerObject.PlayerStates.Running && pullFrame && Players[1].currentState == PlayerObject.PlayerStates.Falling)
            {
                // Lose speed if the other player is falling
                Vector2 vel = playerRigidBodys[0].velocity;
                vel.x = (dir.x * (force));
                vel.x *= -1;
                playerRigidBodys[0].velocity = vel;
            }


            if (Players[0].transform.position == playerPositions[0] && Players[0].currentState == PlayerObject.PlayerStates.Falling && pullFrame && Players[1].currentState == PlayerObject.PlayerStates.Jumping)
            {
                // Get a little down boost if the other player is jumping above you
                Vector2 vel = playerRigidBodys[0].velocity;
                vel.y = force;
                playerRigidBodys[0].velocity = vel;
            }

            playerRigidBodys[1].AddForce(dir * force, ForceMode2D.Impulse);
            playerRigidBodys[1].velocity = Vector2.ClampMagnitude(playerRigidBodys[1].velocity, maxRopePull);


            if (Players[1].transform.position == playerPositions[1] && Players[1].currentState == PlayerObject.PlayerStates.Running && pullFrame && Players[0].currentState == PlayerObject.PlayerStates.Falling)
            {
                // Gain speed if the other player is falling
                Vector2 vel = playerRigidBodys[1].velocity;
                // The sign differs from player 0's case because dir points toward player 0, so
                // each player gets x speed toward the other.
                vel.x = (dir.x * (force));
                playerRigidBodys[1].velocity = vel;
            }
            if (Players[1].transform.position == playerPositions[1] && Players[1].currentState == PlayerObject.PlayerStates.Falling && pullFrame && Players[0].currentState == PlayerObject.PlayerStates.Jumping)
            {
                // Get a little down boost if the other player is jumping above you
                Vector2 vel = playerRigidBodys[1].velocity;
                vel.y = force;
                playerRigidBodys[1].velocity = vel;
            }

            // Time builds only while both players are still and stretched beyond 110% of ropeLen;
            // it resets only when the rope goes slack, so still spells separated by movement add
            // up. Past 3 s both players die.
            if (playerPositions[0] == Players[0].transform.position && playerPositions[1] == Players[1].transform.position && distBetweenPlayers > ropeLen * 1.1f)
            {
                timeStayingStill += Time.fixedDeltaTime;
                if (timeStayingStill > 3.0f)
                {
                    KillBothPlayers("Died by streched for too long");
                }
            }


            // Marks this step as taut and stores positions for the next step's stillness checks.
            pullFrame = true;
            playerPositions[0] = Players[0].transform.position;
            playerPositions[1] = Players[1].transform.position;
        }
        else
        {
            pullFrame = false;
            timeStayingStill = 0;
            stretchTime = 0;
        }
    }

    /// <summary>
    /// Kills both players with the same reason, stops looping sounds, restores SFX and VO volume to
    /// full, and sends a level_end event with the last ground kit index, total play minutes and
    /// this round's coins.
    /// </summary>
    public void KillBothPlayers(string _reason)
    {
        Players[0].Die(_reason);
        Players[1].Die(_reason);
        AudioController.Play("Jungle_Death");
        AudioController.Stop("Underwater_Loop");
		AudioController.Stop("SFX_Train_Running_Lp");
        AudioController.SetCategoryVolume("SFX", 1.0f);
        AudioController.SetCategoryVolume("VO", 1.0f);

        string eventName = "level_end";

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("diffculty", GroundSpawner.instance.lastAddedKitIndex);
        parameters.Add("time_played", PlayTimeTracker.GlobalPlayTime.TotalMinutes ); // Time played in minutes
        parameters.Add("coins_collected", coinsCollectedThisRound );
            
        Analytics.CustomEvent(eventName, parameters );
        
    }

    public void ResetPlayers()
    {
        Players[0].Reset();
        Players[1].Reset();
    }

    /// <summary>
    /// Reports only in non-challenge runs that beat the best since the last call; the flag and the
    /// coin count reset on every call.
    /// </summary>
    public void SaveScore()
    {
        if (ChallengeModePrefab.inst == null && highScoreBeaten)
        {
            string GPGS_UNLOCK_STAR_SHOWCASE = "YOUR_LEADERBOARD_ID";
            Social.ReportScore(m_score, GPGS_UNLOCK_STAR_SHOWCASE, ( didSucceed ) => {}); // Report the run
        }

        // Now set highscore to false so it will not spam call highscores
        highScoreBeaten = false;
        coinsCollectedThisRound = 0;
        
    }

    /// <summary>
    /// Ends a turn: stops the player who just jumped, moves the turn to the next index with
    /// wrap-around (1 goes to 0 with two players), and stops the new player too.
    /// </summary>
    public void ResetCanJump()
    {
        CanJump = true;
        Players[playerTurn].Stop();
        playerTurn++;
        if (playerTurn > Players.Length - 1)
        {
            playerTurn = 0;
        }
        Players[playerTurn].Stop();
    }

    /// <summary>
    /// Cycles forward; the last index wraps to 0.
    /// </summary>
    public void NextSkin()
    {
        currentSkin++;
        if (currentSkin == skinInfo.Length)
        {
            currentSkin = 0;
        }

        SetSkin(currentSkin);
    }

    /// <summary>
    /// Cycles backward; index 0 wraps to the last skin.
    /// </summary>
    public void PreviousSkin()
    {
        currentSkin--;
        if (currentSkin == -1)
        {
            currentSkin = skinInfo.Length - 1;
        }

        SetSkin(currentSkin);
    }

    public GameSkin GetCurrentSkinInfo()
    {
        return skinInfo[currentSkin];
    }

    /// <summary>
    /// Saves the choice, reskins both players and copies the rope look from the skin. It then loads
    /// that character's stored experience to set rope length and pull cap from its level, so each
    /// character's level changes the rope. skinID must be a valid skinInfo index.
    /// </summary>
    public void SetSkin(int skinID)
    {
        currentSkin = skinID;
        PlayerPrefs.SetInt("LastCharacter", currentSkin);
        PlayerPrefs.Save();

        Players[0].SwapSkin();
        Players[1].SwapSkin();

        Rope.instance.SetRopeMat(skinInfo[currentSkin].ropeMat);
        Rope.instance.ropeOffset = skinInfo[currentSkin].ropeOffset;
        Rope.instance.ropeOffset2 = skinInfo[currentSkin].ropeOffset2;
        Rope.instance.lineWidth = skinInfo[currentSkin].ropeWidth;
        Rope.instance.UVScrollRate = skinInfo[currentSkin].UVScrollRate;
        Rope.instance.needsFlip = skinInfo[currentSkin].ropeNeedsFlip;

        const string EXPString = "PlayerEXP_";
        // Experience is keyed by character name and starts at 0 for a character never played.
        currentExp = PlayerPrefs.GetInt(EXPString + skinInfo[currentSkin].name, 0);
        int currentLevel = PlayerLevelController.GetCurrentLevelFromExp(currentExp);
        ropeLen = PlayerLevelController.GetLevelData(currentLevel).ropeLen;
        maxRopePull = PlayerLevelController.GetLevelData(currentLevel).maxPullSpeed;
        Rope.instance.SetRopeRenderLen(ropeLen);
    }

    /// <summary>
    /// Strips commas and spaces from the skin name only, so "Ab, Cd" matches "AbCd" but not "Ab
    /// Cd"; returns null when nothing matches.
    /// </summary>
    public GameSkin GetSkinByName(string name)
    {
        for (int i = 0; i < skinInfo.Length; i++)
        {
            if (skinInfo[i].name.Replace(",", string.Empty).Replace(" ", string.Empty).Equals(name))
                return skinInfo[i];
        }

        return null;
    }

    /// <summary>
    /// Exact, case-sensitive match on the name; returns null when none matches.
    /// </summary>
    public GameSkin GetSkinBySkinName(string name)
    {
        for (int i = 0; i < skinInfo.Length; i++)
        {
            if (skinInfo[i].name.Equals(name))
                return skinInfo[i];
        }

        return null;
    }

    public void SetGravityMod(float gravityMod)
    {
        PlayerObject.gravityModifier = gravityMod;
        playerRigidBodys[0].gravityScale = gravityMod;
        playerRigidBodys[1].gravityScale = gravityMod;
    }
    public void SetGravityMod(string gravityMod)
    {
        // float.Parse uses the current culture and throws on text it cannot read.
        SetGravityMod(float.Parse(gravityMod));
    }

    public void SetTimeScale(float scale)
    {
        Time.timeScale = scale;
    }

    public void DeletePrefs()
    {
        // Clears every stored key, including high score, last character and all experience.
        PlayerPrefs.DeleteAll();
    }

    #region EXP
    public int GetCurrentExp()
    {
        return currentExp;
    }

    /// <summary>
    /// Adds a tenth of the score (integer division, so 1234 gives 123) to the current character's
    /// experience and stores it under that character's key. It can then animate the end-of-round
    /// bar from the old to the new fraction of the level band.
    /// </summary>
    public void UpdateEXP(bool updateSlider = true)
    {
        // The current level's data and the next level's, both taken from the experience before
        // this run is added.
        LevelData currentLevel = PlayerLevelController.GetLevelData(PlayerLevelController.GetCurrentLevelFromExp(currentExp));
        LevelData nextLevel = PlayerLevelController.GetLevelData(PlayerLevelController.GetCurrentLevelFromExp(currentExp) + 1);

        int previousExp = currentExp;
        currentExp += score / 10;

        const string EXPString = "PlayerEXP_";
        PlayerPrefs.SetInt(EXPString + skinInfo[currentSkin].name, currentExp);

        if(updateSlider)
        {
            // Fractions use the level held before this run, so crossing a threshold gives an end
            // value above 1; e.g. thresholds 100 and 300 with experience going from 150 to 273
            // give 0.25 to 0.865.
            float startSliderVal = (float)(previousExp - currentLevel.expRequiredForLevel) / (nextLevel.expRequiredForLevel - currentLevel.expRequiredForLevel);
            float endSliderVal = (float)(currentExp - currentLevel.expRequiredForLevel) / (nextLevel.expRequiredForLevel - currentLevel.expRequiredForLevel);
            // The highest level has no next threshold, so its bar shows full.
            if (nextLevel == currentLevel)
                startSliderVal = endSliderVal = 1f;

            EndOfRound.instance.UpdateEXPSlider(startSliderVal, endSliderVal, 0.25f);
        }
    }
    #endregion

    #region Monkey Confiscator
    
    /// <summary>
    /// Remove the character from all lists of unlockable characters
    /// </summary>
    /// <param name="characterID">Character unlocked</param>
    public void RemoveCharacterFromUnlockables(int characterID)
    {
        // Remove skin from corresponding list
        if (commons.Contains(characterID))
            commons.Remove(characterID);
        if (uncommons.Contains(characterID))
            uncommons.Remove(characterID);
        if (rares.Contains(characterID))
            rares.Remove(characterID);
        if (epics.Contains(characterID))
            epics.Remove(characterID);
    }

    /// <summary>
    /// Check if there are still characters that unlockables that havent been purchased
    /// </summary>
    /// <returns>True if all characters are unlocked - false if there are some characters remaining that have not been </returns>
    public bool AllCharactersUnlocked()
    {
        return uncommons.Count == 0 && commons.Count == 0 && rares.Count == 0 && epics.Count == 0;
    }

    /// <summary>
    /// Total locked characters across all four pools.
    /// </summary>
    public int NumRemainingCharactersToUnlock()
    {
        return uncommons.Count + commons.Count + rares.Count + epics.Count;
    }

    /// <summary>
    /// Each empty tier falls back to a neighbouring tier. At least one unlockable character must
    /// remain, because with every list empty the tiers keep calling each other.
    /// </summary>
    public void Unlock(RarityLevel level, bool eor)
    {
        // Each tier picks a random position in its pool, records pool and position in
        // CharacterReroll, and then reaches the reveal below. Empty tiers redirect: common to
        // uncommon, uncommon to common or rare, rare to uncommon or epic, epic to rare or common.
        if (level == RarityLevel.COMMON)
        {
            if (instance.commons.Count == 0)
            {
                Unlock(RarityLevel.UNCOMMON, eor);
                return;
            }

            // The integer Range excludes its maximum, so the position is 0 to Count - 1.
            CharacterReroll.SkinIndex = UnityEngine.Random.Range(0, instance.commons.Count);
            CharacterReroll.Collection = instance.commons;
        }
        if (level == RarityLevel.UNCOMMON)
        {
            if (instance.uncommons.Count == 0)
            {
                if (instance.commons.Count != 0)
                    Unlock(RarityLevel.COMMON, eor);
                else
                    Unlock(RarityLevel.RARE, eor);
                return;
            }

            CharacterReroll.SkinIndex = UnityEngine.Random.Range(0, instance.uncommons.Count);
            CharacterReroll.Collection = instance.uncommons;
        }
        if (level == RarityLevel.RARE)
        {
            if (instance.rares.Count == 0)
            {
                if (instance.uncommons.Count != 0)
                    Unlock(RarityLevel.UNCOMMON, eor);
                else
                    Unlock(RarityLevel.EPIC, eor);
                return;
            }

            CharacterReroll.SkinIndex = UnityEngine.Random.Range(0, instance.rares.Count);
            CharacterReroll.Collection = instance.rares;
        }
        if (level == RarityLevel.EPIC)
        {
            // With one epic left while FPP characters are locked, that epic counts as unavailable,
            // so the reroll loop below never faces a pool holding only the excluded name.
            if (instance.epics.Count == 0 || (!UIHandler.CanUnlockFppChar && instance.epics.Count == 1)) 
            {
                if (instance.rares.Count != 0 || instance.uncommons.Count != 0)
                    Unlock(RarityLevel.RARE, eor);
                else
                    Unlock(RarityLevel.COMMON, eor);
                return;
            }

            CharacterReroll.SkinIndex = UnityEngine.Random.Range(0, epics.Count);
            CharacterReroll.Collection = epics;
			// Rerolls until the pick is not the excluded name; only this one name is checked here,
			// while Start's filter covers the whole list.
			while (!UIHandler.CanUnlockFppChar && skinInfo[epics[CharacterReroll.SkinIndex]].name == "Croczilla and Royal Ape") 
			{
				CharacterReroll.SkinIndex = UnityEngine.Random.Range(0, epics.Count);
				CharacterReroll.Collection = epics;
			}
        }

        // Get the chosen character
        int characterID = CharacterReroll.Id;

        // Display character to player
        RewardMeshSpawner.instance.SetObjectsToSpawn(skinInfo[characterID].player1Model, skinInfo[characterID].player2Model, skinInfo[characterID].name);
        // Shows the reward by activating the spawner's parent object.
        RewardMeshSpawner.instance.transform.parent.gameObject.SetActive(true);

        // Equip now sets skin, plays death and finishes reveal
        if (eor)
        {
            // Clears earlier listeners so a press runs only this character's action; each call
            // captures its own characterID.
            RewardMeshSpawner.instance.equipNowButton.onClick.RemoveAllListeners();
            RewardMeshSpawner.instance.equipNowButton.onClick.AddListener(() =>
            {
                SetSkin(characterID);
                GameController.instance.Die();
                CharacterReroll.Inst.ConfirmUnlock();
            });
        }
    }
    #endregion
}

#region Level Data
/// <summary>
/// One level row: the experience needed to reach the level and the rope length and pull cap it
/// grants.
/// </summary>
public class LevelData
{
    public float ropeLen;
    public float maxPullSpeed;
    public int expRequiredForLevel;
}

/// <summary>
/// Loads the level table in Awake into a static dictionary that every caller shares.
/// </summary>
public class PlayerLevelController : MonoBehaviour
{
    [SerializeField] private TextAsset levelData;

    void Awake()
    {
        ReadCSV();
    }

    private void ReadCSV()
    {
        // Expects a header row, then rows of id, experience, rope length and pull cap; e.g.
        // "2,300,24.5,45" makes level 2 start at 300. Blank rows are skipped, a repeated id keeps
        // the later row, ints parse with the current culture and floats with the invariant one.
        string levelText = levelData.text;
        levelText = levelText.Replace("\r\n", "\n");
        string[] rows = levelText.Split('\n');
        for (int row = 1; row < rows.Length; ++row)
        {
            if (String.IsNullOrEmpty(rows[row]))
                continue;
            LevelData lvl = new LevelData();

            string[] tempRowString = rows[row].Split(',');
            int rowId = int.Parse(tempRowString[0]);
            lvl.expRequiredForLevel = int.Parse(tempRowString[1]);
            lvl.ropeLen = float.Parse(tempRowString[2], CultureInfo.InvariantCulture);
            lvl.maxPullSpeed = float.Parse(tempRowString[3], CultureInfo.InvariantCulture);
            allLevels[rowId] = lvl;
        }
    }

    /// <summary>
    /// Static, so it outlives the component; another Awake overwrites entries with the same ids.
    /// </summary>
    public static Dictionary<int, LevelData> allLevels = new Dictionary<int, LevelData>();

    /// <summary>
    /// A missing level steps down to the nearest lower id present, so some id at or below the
    /// request must exist.
    /// </summary>
    public static LevelData GetLevelData(int level)
    {
        if (allLevels.ContainsKey(level))
            return allLevels[level];

        while (!allLevels.ContainsKey(level))
        {
            level--;
        }

        return allLevels[level];
    }

    /// <summary>
    /// Walks the entries in enumeration order and stops at the first threshold above exp, so rows
    /// must come in rising threshold order. With ids 0, 1 and 2 at 0, 100 and 300, an exp of 150
    /// gives 1, and anything below the first threshold gives 0.
    /// </summary>
    public static int GetCurrentLevelFromExp(int exp)
    {
        int result = 0;
        foreach (KeyValuePair<int, LevelData> keyValuePair in allLevels)
        {
            if (exp >= keyValuePair.Value.expRequiredForLevel)
            {
                result = keyValuePair.Key;
            }
            else
            {
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Uses the same step-down fallback as GetLevelData for ids that are missing.
    /// </summary>
    public static int GetExpRequiredForLevel(int level)
    {
        if (allLevels.ContainsKey(level))
            return allLevels[level].expRequiredForLevel;

        while (!allLevels.ContainsKey(level))
        {
            level--;
        }

        return allLevels[level].expRequiredForLevel;
    }
}
#endregion
