/*
 * Checks what the game sets up at launch and how it behaves around services. Each test starts a
 * scene and then reads the counters and flags kept by the audio, haptics, attribution, ads,
 * analytics, notification and social classes. SecondsToNextAd measures how long from now until the
 * next interstitial is allowed.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class StartupTests
{
    static double SecondsToNextAd() { return (AdManager.NextInterstitial - DateTime.Now).TotalSeconds; }

    [Fact]
    public void GameStartSetsUpServicesAndCoins()
    {
        // With Mute 0 the global volume is 0. The 250 saved coins are shown without playing a coin
        // sound, isShare is reset to 0 and attribution connects once. Calling Start again still
        // leaves one handler on the private static RemoteSettings.Updated, read by reflection, so
        // subscriptions don't pile up. A debug build starts with 1000 coins.
        GameScene scene = GameScene.Start(setup: () => { PlayerPrefs.SetInt("Mute", 0); PlayerPrefs.SetInt("Coins", 250); PlayerPrefs.SetInt("isShare", 1); });
        Assert.True(Haptics.initialised);
        Assert.Equal(0f, AudioController.globalVolume);
        Assert.Equal(250, scene.game.CoinParam);
        Assert.Equal("250", scene.gameUI_.coinText.text);
        Assert.DoesNotContain("Coin", AudioController.played);
        Assert.Equal(0, PlayerPrefs.GetInt("isShare"));
        Assert.Equal(1, Tenjin.getInstance("YOUR_TENJIN_API_KEY").connects);
        scene.game.SendMessage("Start");
        Delegate updated = (Delegate)typeof(RemoteSettings).GetField("Updated", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        Assert.Single(updated.GetInvocationList());
        Assert.Equal(1000, GameScene.Start(debugBuild: true).game.CoinParam);
    }

    [Fact]
    public void InterstitialsFollowThreeDeathRuleAndCooldown()
    {
        // With RoundsPlayed at 1, the first death shows no ad and the death 1 s later shows one.
        // After the ad, input is unblocked, the cooldown is set about InterstitialCooldown ahead
        // and the round start is reset to the current time. A third death inside the cooldown
        // shows no ad. The banner space is shown until noAds is set and the UI is updated.
        GameScene scene = GameScene.Start(setup: () => PlayerPrefs.SetInt("RoundsPlayed", 1));
        Assert.Equal(0, AdManager.interstitialsShown);
        GameController.instance.Die();
        Assert.Equal(0, AdManager.interstitialsShown);
        Host.Run(1f);
        GameController.instance.Die();
        Assert.Equal(1, AdManager.interstitialsShown);
        Assert.False(InputBlocker.instance.activeSelf);
        Assert.InRange(SecondsToNextAd(), RemoteSync.InterstitialCooldown - 5, RemoteSync.InterstitialCooldown);
        Assert.Equal(Time.time, scene.game.roundStart);
        GameController.instance.Die();
        Assert.Equal(1, AdManager.interstitialsShown);
        Assert.True(AdManager.bannerShown);
        Assert.True(Host.Find("BannerSpace") != null);
        PlayerPrefs.SetInt("noAds", 1);
        BannerRemoteSetting.instance.UpdateUI();
        Assert.True(Host.Find("BannerSpace") == null);
    }

    [Fact]
    public void SettingsUpdateAndResumeRestartTheCooldown()
    {
        GameScene scene = GameScene.Start();
        // A forced settings update sets the cooldown 100 to 120 s ahead, and so does a resume,
        // which also reconnects attribution. With isShare set, a resume leaves the cooldown
        // expired. Once ResumeResetCooldown is false, a settings update no longer resets it.
        RemoteSettings.ForceUpdate();
        Assert.InRange(SecondsToNextAd(), 100, 120);
        AdManager.NextInterstitial = DateTime.Now;
        Host.Broadcast("OnApplicationPause", false);
        Assert.InRange(SecondsToNextAd(), 100, 120);
        Assert.Equal(2, Tenjin.getInstance("YOUR_TENJIN_API_KEY").connects);
        AdManager.NextInterstitial = DateTime.Now;
        PlayerPrefs.SetInt("isShare", 1);
        Host.Broadcast("OnApplicationPause", false);
        Assert.InRange(SecondsToNextAd(), -5, 0);
        RemoteSettings.values["ResumeResetCooldown"] = false;
        RemoteSettings.ForceUpdate();
        Assert.InRange(SecondsToNextAd(), -5, 0);
    }

    [Fact]
    public void RateMeShowsOnceOnItsRound()
    {
        // The rate panel appears on the round given by RateMeResurfaceRounds and logs
        // rate_me_panel as its last event. It does not appear again on the next death.
        GameScene scene = GameScene.Start(setup: () => { PlayerPrefs.SetInt("RoundsPlayed", 1); GameController.RateMeResurfaceRounds = 2; });
        Assert.False(scene.rate.activeSelf);
        GameController.instance.Die();
        Assert.True(scene.rate.activeSelf);
        Assert.Equal("rate_me_panel", Analytics.events.Last().Key);
        scene.rate.SetActive(false);
        PlayerPrefs.SetInt("RoundsPlayed", 1);
        GameController.instance.Die();
        Assert.False(scene.rate.activeSelf);
    }

    [Fact]
    public void AcceptedNotificationsStartOnEachLaunch()
    {
        // Accepting the prompt removes it. On the next launch with the same prefs file,
        // notifications start, one cancel is made and no prompt is shown.
        string prefs = Path.GetTempFileName();
        GameScene.Start(prefs);
        Assert.True(Host.Click("Accept"));
        Assert.True(Host.Find("Notifications") == null);
        GameScene.Start(prefs);
        File.Delete(prefs);
        Assert.True(NotificationManager.initialised);
        Assert.Equal(1, NotificationManager.cancelled);
        Assert.True(Host.Find("Notifications") == null);
    }

    [Fact]
    public void SignInAchievementsAndLeaderboard()
    {
        GameScene scene = GameScene.Start();
        // A second handler does not sign in again, so there is one sign-in.
        new GameObject("SecondGameCenter").AddComponent<GameCenterHandler>();
        Host.Frame();
        Assert.Equal(1, Social.signIns);
        Host.Click("Leaderboard");
        Assert.Equal("YOUR_LEADERBOARD_ID", PlayGamesPlatform.Instance.shownLeaderboard);

        // SaveScore reports a score only when it beats the saved high score, and it clears
        // coinsCollectedThisRound either way. Once 1500 has been reported, the same score is not
        // reported again.
        PlayerPrefs.SetInt("HighScore", 1000);
        scene.players.score = 500;
        scene.players.coinsCollectedThisRound = 4;
        scene.players.SaveScore();
        Assert.Empty(Social.scores);
        Assert.Equal(0, scene.players.coinsCollectedThisRound);
        scene.players.score = 1500;
        scene.players.SaveScore();
        Assert.Equal(1500, Social.scores["YOUR_LEADERBOARD_ID"]);
        Social.scores.Clear();
        scene.players.SaveScore();
        Assert.Empty(Social.scores);
    }
}
