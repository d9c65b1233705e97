/*
 * Switches the top-level UI panels to match GameController.currentState, which Update polls each
 * frame. It routes the Escape key to quitting, stepping back or ending a round. It also gates a
 * timed FPP offer by comparing a start time read from PlayerPrefs with the current Unix time,
 * against a remotely set duration in hours. Button handlers change the state, show popups and send
 * analytics events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using UnityEngine.Purchasing.Security;
using Facebook.Unity;

public class UIHandler : MonoBehaviour
{
    [SerializeField]
    private GameObject Game_UI, SOR_UI, EOR_UI, CharacterSelect_UI, MainMenu_UI, FPP_UI;
    public GameObject FPP_SOR_Button;
    [SerializeField]
    private GameObject Rate_UI;
    [SerializeField]
    private GameObject[] reward_UIToInit;
    public GameObject AdventSkipUI, AdventUnlockPopup;
    public FirstPushNotification firstPushNotification;

    public GameObject challengeMode;


    GameStates currentUIState;
    public static int FPPStartTime;
    public static bool FirstInteraction
    {
        get { return PlayerPrefs.GetInt("FirstInteraction", 0) == 1; }
        set { PlayerPrefs.SetInt("FirstInteraction", value ? 1 : 0); }
    }

    public static bool CanUnlockFppChar
    {
        get
        {
            // Elapsed whole seconds since FPPStartTime, which is taken as seconds since the Unix
            // epoch. A value of zero means the timer never started and gives false. Example: a
            // duration of 24 hours gives a limit of 86400 seconds.
            if (FPPStartTime != 0 && Mathf.Abs((int)(DateTime.UtcNow - new System.DateTime(1970, 1, 1).ToUniversalTime()).TotalSeconds - FPPStartTime) > 3600 * RemoteSync.FppTimerDurationHours)
            {
                return true;
            }
            return false;
        }
    }

    const string popupID = "KittenCharacter";
    public static UIHandler instance = null;
    public static bool ESCConsumed;

    //Event functions-----

    void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
        else
        {
            // Destroy(this) removes only this component, leaving the duplicate's GameObject in
            // place.
            Destroy(this);
        }

        for (int i = 0; i < reward_UIToInit.Length; i++)
        {
            // Activating these objects lets their own Awake and OnEnable run before Start hides
            // them again.
            reward_UIToInit[i].SetActive(true);
        }

        FPPStartTime = PlayerPrefs.GetInt("FPPTime");
    }

    void Start()
    {
        UpdateUI();
        for (int i = 0; i < reward_UIToInit.Length; i++)
        {
            reward_UIToInit[i].SetActive(false);
        }

        FPPStartTime = PlayerPrefs.GetInt("FPPTime");
        if (PlayerPrefs.GetString("popupID") != popupID)
        {
            PlayerPrefs.SetString("popupID", popupID);
        }
    }
    void LateUpdate()
    {
        //Get the escape key to close things or navigate backward between states
        if (Input.GetKeyDown(KeyCode.Escape) && !ESCConsumed)
        {
            // The state switch runs only when no overlay is open. Otherwise only the FPP or Rate
            // panel is closed, and the Advent popups are left as they are.
            if (!Rate_UI.activeInHierarchy && !FPP_UI.activeInHierarchy && !AdventSkipUI.activeInHierarchy && !AdventUnlockPopup.activeInHierarchy)
            {
                switch (currentUIState)
                {
                    case GameStates.SOR:
                    case GameStates.MAIN_MENU:
                        if (!ESCConsumed)
                        {
                            // Confirming quits the application; either button also closes the
                            // popup through its Close listener.
                            UIPopup.DisplayTextOptions("Are you sure you want to quit\nBouncy Ropes?", () => Application.Quit(), UIPopup.Close, "Yes", "No");
                            ESCConsumed = true;
                        }
                        break;
                    case GameStates.CHARSELECT:
                        GameController.currentState = GameStates.SOR;
                        ESCConsumed = true;
                        break;
                    case GameStates.PLAYING:
                        ESCConsumed = true;
                        GameController.instance.Die();
                        break;
                    case GameStates.EOR:
                        if (!ESCConsumed)
                        {
                            ESCConsumed = true;
                            GameController.instance.Die();
                        }
                        break;
                }
            }
            if (FPP_UI.activeInHierarchy)
            {
                FPP_UI.SetActive(false);
                ESCConsumed = true;
            }
            else if (Rate_UI.activeInHierarchy)
            {
                Rate_UI.SetActive(false);
                ESCConsumed = true;
            }
        }

        // ESCConsumed is static and cleared every frame. Another script that sets it earlier in
        // the frame therefore keeps this handler from acting on the same key press.
        ESCConsumed = false;
    }

    void Update()
    {
        // State changes made elsewhere, including by OpenCharacterSelect, are shown here on the
        // next frame.
        if (currentUIState != GameController.currentState)
        {
            UpdateUI();
        }

        currentUIState = GameController.currentState;
    }

    public void UpdateUI()
    {
        // Only MAIN_MENU touches MainMenu_UI, so other states leave it as it was. EOR keeps
        // Game_UI visible under the end panel.
        switch (GameController.currentState)
        {
            case GameStates.MAIN_MENU:
                Game_UI.SetActive(false);
                SOR_UI.SetActive(false);
                EOR_UI.SetActive(false);
                CharacterSelect_UI.SetActive(false);
                MainMenu_UI.SetActive(true);
                AudioController.Play("Intro");
                break;
            case GameStates.SOR:
                Game_UI.SetActive(false);
                SOR_UI.SetActive(true);
                EOR_UI.SetActive(false);
                CharacterSelect_UI.SetActive(false);
                ValidateFPPTimer();
                break;
            case GameStates.EOR:
                Game_UI.SetActive(true);
                SOR_UI.SetActive(false);
                EOR_UI.SetActive(true);
                CharacterSelect_UI.SetActive(false);
                break;
            case GameStates.PLAYING:
                Game_UI.SetActive(true);
                SOR_UI.SetActive(false);
                EOR_UI.SetActive(false);
                CharacterSelect_UI.SetActive(false);
                break;
            case GameStates.CHARSELECT:
                Game_UI.SetActive(false);
                SOR_UI.SetActive(false);
                EOR_UI.SetActive(false);
                CharacterSelect_UI.SetActive(true);
                break;
        }
    }

    void ValidateFPPTimer()
    {
        // The button hides once the offer has expired or HasFPP is 1, and shows only while a
        // started timer is still running. With FPPStartTime 0, the elapsed value is the full time
        // since the epoch.
        if (Mathf.Abs((int)(DateTime.UtcNow - new System.DateTime(1970, 1, 1).ToUniversalTime()).TotalSeconds - FPPStartTime) > 3600*RemoteSync.FppTimerDurationHours || PlayerPrefs.GetInt("HasFPP") == 1)
        {
            FPP_SOR_Button.SetActive(false);
        }
        else if (FPPStartTime > 0)
        {
            FPP_SOR_Button.SetActive(true);
        }
    }

    //The button event functions
    public void leaveCharacterSelect()
    {
        GameController.currentState = GameStates.SOR;
        UpdateUI();
    }
    public void GoToStartOfRound()
    {
        if (!FirstInteraction)
        {
            // The flag lives in PlayerPrefs, so the analytics first-interaction event is sent once
            // unless that stored key is cleared.
            FirstInteraction = true;
            AnalyticsEvent.FirstInteraction(null, null);
        }
        GameController.currentState = GameStates.SOR;
        if (!AudioController.IsPlaying("Amb_Jungle"))
        {
            AudioController.Play("Amb_Jungle");
        }
        AudioController.Stop("Amb_Cave");
        UpdateUI();
    }

    public void PopupFPP()
    {
        FPP_UI.SetActive(true);
    }

    public void RateMePopup()
    {
        // The analytics event is recorded whether the native review prompt or the in-game panel is
        // used.
        if (GameController.iOS11Device)
        {
            NativeReviewRequest.RequestReview();
        }
        else
        {
            Rate_UI.SetActive(true);
        }

        Analytics.CustomEvent("rate_me_panel", new Dictionary<string, object>{ { "action", "shown" } });
    }

    public void OpenCharacterSelect()
    {
        GameController.currentState = GameStates.CHARSELECT;
    }

    public void SetGameUI(GameObject newUI)
    {
        // The old panel is hidden, and the new one is not activated here; it shows at the next
        // UpdateUI.
        Game_UI.SetActive(false);
        Game_UI = newUI;
    }
}
