/*
 * Checks the menu flow that follows GameController.currentState and UIHandler: which panels show
 * in each state, the ambient audio, the back key, closing overlays, popups, the round reset and
 * pausing. Tests either set the state directly or click named buttons through Host, then step a
 * frame before checking, because switching panels happens on the next frame and not when the state
 * is assigned. The assembly attribute turns off parallel test runs; the tests share static state
 * such as currentState, PlayerPrefs, the audio log and the analytics events.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MenuTests
{
    /// <summary>
    /// A panel counts as shown when Host.Find returns it; the tests rely on hidden panels giving
    /// null.
    /// </summary>
    static bool Shown(string panel) { return Host.Find(panel) != null; }

    [Fact]
    public void StartsOnMainMenuAndPlayOpensStartOfRound()
    {
        GameScene.Start();
        Assert.Equal(GameStates.MAIN_MENU, GameController.currentState);
        Assert.True(Shown("MainMenu"));
        // Cave ambience is started so the test can see that Play stops it.
        AudioController.Play("Amb_Cave");
        Assert.True(Host.Click("Play"));
        Host.Frame();
        Assert.Equal(GameStates.SOR, GameController.currentState);
        // Where keeps only the shown panels in list order, so the expected array has to follow
        // that order.
        Assert.Equal(new[] { "StartOfRound" }, new[] { "MainMenu", "StartOfRound", "GameUI", "EndOfRound", "CharacterSelect" }.Where(Shown));
        Assert.True(AudioController.IsPlaying("Amb_Jungle"));
        Assert.False(AudioController.IsPlaying("Amb_Cave"));
        // Going to the start of round again must not restart the jungle ambience, and the
        // first_interaction event and the FirstInteraction pref are recorded only once.
        UIHandler.instance.GoToStartOfRound();
        Assert.Equal(1, AudioController.played.Count(s => s == "Amb_Jungle"));
        Assert.Equal(1, Analytics.events.Count(e => e.Key == "first_interaction"));
        Assert.Equal(1, PlayerPrefs.GetInt("FirstInteraction"));
    }

    [Fact]
    public void ScreensFollowTheState()
    {
        GameScene scene = GameScene.Start();
        // The log is cleared so that the Intro check below can only come from the return to the
        // main menu.
        AudioController.played.Clear();
        (GameStates state, string[] panels)[] cases =
        {
            (GameStates.SOR, new[] { "StartOfRound" }), (GameStates.EOR, new[] { "GameUI", "EndOfRound" }),
            (GameStates.PLAYING, new[] { "GameUI" }), (GameStates.CHARSELECT, new[] { "CharacterSelect" }),
        };
        foreach (var c in cases)
        {
            GameController.currentState = c.state;
            Host.Frame();
            // EOR keeps GameUI visible under the end-of-round panel; every other state shows a
            // single panel.
            Assert.Equal(c.panels, new[] { "StartOfRound", "GameUI", "EndOfRound", "CharacterSelect" }.Where(Shown));
        }
        GameController.currentState = GameStates.MAIN_MENU;
        Host.Frame();
        Assert.True(Shown("MainMenu"));
        Assert.Contains("Intro", AudioController.played);

        // Opening character select takes effect on the next frame, while leaving it acts at once
        // and brings back StartOfRound.
        UIHandler.instance.OpenCharacterSelect();
        Assert.False(Shown("CharacterSelect"));
        Host.Frame();
        Assert.True(Shown("CharacterSelect"));
        UIHandler.instance.leaveCharacterSelect();
        Assert.False(Shown("CharacterSelect"));
        Assert.True(Shown("StartOfRound"));

        GameObject newUI = new GameObject("NewGameUI");
        GameController.currentState = GameStates.PLAYING;
        Host.Frame();
        // After SetGameUI swaps in a new object during play, the old UI is hidden, and the new one
        // is the one hidden when play ends.
        UIHandler.instance.SetGameUI(newUI);
        Assert.False(scene.gameUI.activeSelf);
        GameController.currentState = GameStates.SOR;
        Host.Frame();
        Assert.False(newUI.activeSelf);
    }

    [Fact]
    public void BackKeyQuitsGoesBackOrEndsTheRound()
    {
        GameScene.Start();
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        // Escape on the main menu asks for confirmation; the right button closes the popup without
        // quitting, and the left button quits.
        Assert.True(Shown("PopupPanel"));
        Assert.StartsWith("Are you sure you want to quit", Host.Find("PopupText").GetComponent<UnityEngine.UI.Text>().text);
        Host.Click("PopupRight");
        Host.Frame();
        Assert.False(Shown("PopupPanel"));
        Assert.False(Application.quitRequested);
        Assert.Equal(GameStates.MAIN_MENU, GameController.currentState);
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Host.Click("PopupLeft");
        Assert.True(Application.quitRequested);

        GameController.currentState = GameStates.CHARSELECT;
        Host.Frame();
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        // Escape in character select goes back to the start of round.
        Assert.Equal(GameStates.SOR, GameController.currentState);
        GameController.currentState = GameStates.PLAYING;
        Host.Frame();
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        // Escape during play ends the round, which counts as one round played.
        Assert.Equal(1, PlayerPrefs.GetInt("RoundsPlayed"));
        Assert.Equal(GameStates.SOR, GameController.currentState);
    }

    [Fact]
    public void EscapeClosesOnlyTheOverlayOfferFirst()
    {
        GameScene scene = GameScene.Start();
        Host.Click("Play");
        Host.Frame();
        scene.offer.SetActive(true);
        scene.rate.SetActive(true);
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        // The first Escape closes only the offer and leaves the rate overlay; the second closes
        // that overlay, and neither one opens the quit popup or changes the state.
        Assert.False(scene.offer.activeSelf);
        Assert.True(scene.rate.activeSelf);
        Assert.False(Shown("PopupPanel"));
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.False(scene.rate.activeSelf);
        Assert.False(Shown("PopupPanel"));
        Assert.Equal(GameStates.SOR, GameController.currentState);
    }

    [Fact]
    public void PopupsShowTheirTextsAndRunCallbacksAfterHiding()
    {
        GameScene.Start();
        string Text(string name) { return Host.Find(name).GetComponent<UnityEngine.UI.Text>().text; }
        int stale = 0, okay = 0;
        UIPopup.DisplayTextSingleButton("first", "Okay", () => stale++);
        // A second popup replaces the first, so only the newer callback runs; the callback checks
        // that the panel is already hidden when it runs.
        UIPopup.DisplayTextSingleButton("Hello", "Got it", () => { okay++; Assert.False(Shown("PopupPanel")); });
        Assert.Equal("Hello", Text("PopupText"));
        Assert.Equal("Got it", Text("PopupOkayLabel"));
        // A single-button popup hides the two option buttons and the coin text.
        Assert.False(Shown("PopupLeft") || Shown("PopupRight") || Shown("PopupCoins"));
        Host.Click("PopupOkay");
        Assert.Equal((0, 1), (stale, okay));

        string chosen = null;
        UIPopup.DisplayTextOptions("Pick", () => chosen = Shown("PopupPanel") + "left", () => chosen = "right", "A", "B");
        Assert.Equal(("A", "B"), (Text("PopupLeftLabel"), Text("PopupRightLabel")));
        Assert.False(Shown("PopupOkay"));
        Host.Click("PopupLeft");
        // Concatenating a bool gives "False", so this proves the panel was hidden before the left
        // callback ran.
        Assert.Equal("Falseleft", chosen);

        // This overload only sets the labels, with no callbacks.
        UIPopup.DisplayTextOptions("Labels", "Sure", "Never");
        Assert.Equal(("Sure", "Never"), (Text("PopupLeftLabel"), Text("PopupRightLabel")));
        // The left callback may be null; only the right one is clicked here.
        UIPopup.DisplayCoinRewardedTextOptions("Double?", "+50", "Watch", "Skip", null, () => chosen = "skip");
        Assert.Equal(("Double?", "+50", "Watch", "Skip"), (Text("PopupText"), Text("PopupCoins"), Text("PopupLeftLabel"), Text("PopupRightLabel")));
        Host.Click("PopupRight");
        Assert.Equal("skip", chosen);
        Assert.False(Shown("PopupPanel"));
    }

    [Fact]
    public void RoundResetPutsTheLevelBack()
    {
        GameScene scene = GameScene.Start();
        Host.Click("Play");
        GameController.currentState = GameStates.PLAYING;
        Host.Frame();
        scene.players.score = 700;
        scene.player1.transform.position = new Vector3(30, 5, 0);
        AudioController.Play("Amb_Cave");
        AudioController.Play("Underwater_Loop");
        Host.Click("Reset");
        Assert.Equal(1, PlayerPrefs.GetInt("RoundsPlayed"));
        // A score of 700 adds 70 EXP, a tenth of the score, and becomes the high score; player 1
        // goes back to its start at (-4, 1, 0).
        Assert.Equal(70, PlayerPrefs.GetInt("PlayerEXP_Monkeys"));
        Assert.Equal(GameStates.SOR, GameController.currentState);
        Assert.Equal(0, scene.players.score);
        Assert.Equal(700, PlayerPrefs.GetInt("HighScore"));
        Assert.Equal(new Vector3(-4, 1, 0), scene.player1.transform.position);
        Assert.True(AudioController.IsPlaying("Amb_Jungle"));
        Assert.False(AudioController.IsPlaying("Amb_Cave") || AudioController.IsPlaying("Underwater_Loop"));
        // The reset also returns the mixer to its Default snapshot and the VO volume to full.
        Assert.Equal("Default", UnityEngine.Audio.AudioMixerSnapshot.active.name);
        Assert.Equal(1f, AudioController.categoryVolumes["VO"]);

        // At EOR the end-of-round panel already added the EXP.
        GameController.currentState = GameStates.EOR;
        Host.Frame();
        int exp = PlayerPrefs.GetInt("PlayerEXP_Monkeys");
        GameController.instance.Die();
        Assert.Equal(exp, PlayerPrefs.GetInt("PlayerEXP_Monkeys"));

        // Without Distance the reset is skipped.
        scene.players.score = 300;
        // Destroying the Distance object is what makes Die skip the reset, so the score stays at
        // 300.
        Object.Destroy(Distance.Inst.gameObject);
        GameController.instance.Die();
        Assert.Equal(300, scene.players.score);
    }

    [Fact]
    public void PauseTogglesAtEndOfFrameAndStopsPlayerUpdate()
    {
        // Pausing is tested in a debug build.
        GameScene.Start(debugBuild: true);
        GameController.currentState = GameStates.PLAYING;
        Host.Frame();
        Assert.True(Host.Click("Pause"));
        // The click only requests a pause; PAUSE turns on, and timeScale drops to 0, after the
        // next frame.
        Assert.False(GameController.PAUSE);
        Host.Frame();
        Assert.True(GameController.PAUSE);
        Assert.Equal(0f, Time.timeScale);
        Host.PressKey(KeyCode.RightArrow);
        Host.Frame();
        // The skin stays 0 after the right arrow, which shows that player input is not handled
        // while paused.
        Assert.Equal(0, PlayerController.currentSkin);
        GameController.instance.Pause();
        Host.Frame();
        // Calling Pause again unpauses on the next frame and sets timeScale back to 1.
        Assert.False(GameController.PAUSE);
        Assert.Equal(1f, Time.timeScale);
    }
}
