/*
 * Drives a started GameScene through the Play and Challenge buttons into challenge levels and
 * checks what entering, retrying and leaving a level change: analytics events, the level's
 * platforms versus the endless ones, the score label, round count, player and camera positions,
 * ambience tracks and the leaderboard. The tests only press buttons, run frames and set fields,
 * then read the results.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class ChallengeTests
{
    static string Shown(string name) { return Host.Find(name).GetComponent<Text>().text; }

    [Fact]
    public void LevelButtonStartsTheLevelRetryRestartsItAndLeaveGoesBackToTheEndlessLevel()
    {
        GameScene scene = GameScene.Start();
        Host.Click("Play");
        Host.Click("Challenge");
        // The player is moved and the score made non-zero before entering, so the asserts below
        // can show that starting the level puts the player at (-4, 1, 0) and zeroes the score.
        scene.player1.transform.position = new Vector3(50, 9, 0);
        scene.players.score = 300;
        Host.Run(0.8f);
        // Started here so the level start can be seen to stop it in favour of the beach ambience.
        AudioController.Play("Amb_Lp");
        Assert.True(Host.Click("ChallengeLevel1"));
        Host.Frame();
        Assert.Equal("BeachLevel", Analytics.events.Last(e => e.Key == "challenge_start").Value["name"]);
        Assert.Equal(3, Object.FindObjectsOfType<GroundScorer>().Count(g => g.GetComponentInParent<ChallengeModePrefab>()));
        Assert.Empty(Object.FindObjectsOfType<PlatformDistanceDeleter>());
        Assert.Equal("0 / 240", Shown("ChallengeScore"));
        Assert.Equal((true, false), (Host.Find("Retry") != null, scene.gameUI_.scores[0].gameObject.activeSelf));
        Assert.Equal((1, 0), (GameController.totalRoundsPlayed, scene.players.score));
        Assert.Equal((new Vector3(-4, 1, 0), new Vector3(0, 5, -10)), (scene.player1.transform.position, scene.mainCam.transform.position));
        Assert.Equal((true, false, false), (AudioController.IsPlaying("SFX_Amb_Beach"), AudioController.IsPlaying("Amb_Lp"), AudioController.IsPlaying("Amb_Jungle")));

        // 200 of the level's 240 shows on the label after half a second of play.
        scene.players.score = 200;
        Host.Run(0.5f);
        Assert.Equal("200 / 240", Shown("ChallengeScore"));
        Host.Click("Retry");
        Assert.Equal((2, 0, "0 / 240"), (GameController.totalRoundsPlayed, scene.players.score, Shown("ChallengeScore")));

        // Set just before leaving: Leave reports this 400 to the leaderboard and then zeroes the
        // score.
        scene.players.score = 400;
        Host.Click("Leave");
        Host.Frame();
        Assert.Empty(Object.FindObjectsOfType<ChallengeModePrefab>());
        Assert.Equal((false, true), (Host.Find("Retry") != null, scene.gameUI_.scores[0].gameObject.activeSelf));
        Assert.Equal((400, 0), (Social.scores["YOUR_LEADERBOARD_ID"], scene.players.score));
        Assert.Equal(3, Object.FindObjectsOfType<PlatformDistanceDeleter>().Length);
        Assert.True(AudioController.IsPlaying("Amb_Jungle"));
    }

    [Fact]
    public void BitsLevelPlaysItsAmbienceAndLevelsOpensItsLevelSelect()
    {
        GameScene scene = GameScene.Start();
        Host.Click("Play");
        Host.Click("Challenge");
        Assert.True(Host.Click("ChallengeLevel2"));
        Assert.Equal((true, false), (AudioController.IsPlaying("SFX_Amb_Bits"), AudioController.IsPlaying("SFX_Amb_Beach")));
        Assert.True(Host.Click("Levels"));
        Assert.True(Host.Find("BitsLevels") != null && Host.Find("BeachLevels") == null);
        Assert.True(ChallengeModePrefab.inst == null);
    }
}
