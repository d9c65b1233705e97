/*
 * Exercises scoring and level progression in a hosted game scene. Each test builds a fresh scene
 * with GameScene.Start, changes player state or PlayerPrefs, advances time with Host.Frame or
 * Host.Run, and then checks UI text, the sounds recorded in AudioController.played and the values
 * saved to PlayerPrefs. LandOn is the shared helper for moving a player onto a chosen platform.
 * The level-table test injects its own CSV before the scene starts.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScoreTests
{
    /// <summary>
    /// Lifts the player to height 50 and runs a frame before placing them one unit above the
    /// platform, so each call is a separate landing; the repeat landings in
    /// LandingScoresOncePerPlatformWithSkipBonus rely on this. First throws if no GroundScorer has
    /// the given groundID.
    /// </summary>
    internal static void LandOn(PlayerObject player, int groundID)
    {
        player.transform.position = new Vector3(0, 50, 0);
        Host.Frame();
        GroundScorer platform = Object.FindObjectsOfType<GroundScorer>().First(g => g.groundID == groundID);
        player.transform.position = platform.transform.position + new Vector3(0, 1, 0);
        Host.Frame();
    }

    [Fact]
    public void ScoreTicksUpGrowsAndShrinksBackAndKeepsTheHighScore()
    {
        GameScene scene = GameScene.Start();
        Text text = scene.gameUI_.scores[0];
        // Clearing the shared list keeps sounds from scene start out of the Contains and Last
        // checks below.
        AudioController.played.Clear();
        scene.players.score = 100;
        // At 0.1 s the count is still rising: the text shows a value between 1 and 99 and the
        // label is scaled up. By 0.3 s in total it has settled at 100, the scale is back to one,
        // the end sound is the last one played and the high score is saved.
        Host.Run(0.1f);
        Assert.True(text.rectTransform.localScale.x > 1f);
        Assert.InRange(int.Parse(text.text), 1, 99);
        Assert.Contains("Score_Tick", AudioController.played);
        Host.Run(0.2f);
        Assert.Equal("100", text.text);
        Assert.Equal(Vector3.one, text.rectTransform.localScale);
        Assert.Equal("Score_End", AudioController.played.Last());
        Assert.Equal(100, PlayerPrefs.GetInt("HighScore"));
    }

    [Fact]
    public void LandingScoresOncePerPlatformWithSkipBonus()
    {
        GameScene scene = GameScene.Start();
        Host.Frame();
        GroundSpawner.instance.SpawnGround();
        Host.Frame();
        // Presetting the last platform to 1 makes the landing on 3 skip platform 2, which gives
        // 250; the later ordinary landing on 1 adds only 100 (250 to 350).
        PlayerObject.lastBlockLanded = 1;
        AudioController.played.Clear();
        LandOn(scene.player1, 3);
        Assert.Equal(250, scene.players.score);
        Assert.Contains("Complete", AudioController.played);
        Assert.Equal(3, PlayerObject.lastBlockLanded);
        // A second landing on platform 3, by either player, adds nothing even after
        // lastBlockLanded is reset, but the tracker still moves to 3.
        LandOn(scene.player1, 3);
        Assert.Equal(250, scene.players.score);
        PlayerObject.lastBlockLanded = 1;
        LandOn(scene.player2, 3);
        Assert.Equal(250, scene.players.score);
        Assert.Equal(3, PlayerObject.lastBlockLanded);
        // Landing on platform 0 scores nothing, yet it sets the tracker to 0, so the next landing
        // on 1 counts.
        LandOn(scene.player2, 0);
        Assert.Equal(250, scene.players.score);
        Assert.Equal(0, PlayerObject.lastBlockLanded);
        LandOn(scene.player1, 1);
        Assert.Equal(350, scene.players.score);
    }

    [Fact]
    public void DistanceScoreRisesWithTheFartherPlayerOnly()
    {
        GameScene scene = GameScene.Start();
        // With player2 at x 12.7 the score is 120. Moving that player back to x 2 leaves the score
        // at 120, so the score only ever rises.
        scene.player2.transform.position = new Vector3(12.7f, 1, 0);
        scene.players.UpdateScore();
        Assert.Equal(120, scene.players.score);
        scene.player2.transform.position = new Vector3(2, 1, 0);
        scene.players.UpdateScore();
        Assert.Equal(120, scene.players.score);
    }

    [Fact]
    public void MenuShowsTheSavedHighScore()
    {
        GameScene scene = GameScene.Start();
        Assert.Equal("0", Host.Find("HighScore").GetComponent<Text>().text);
        PlayerPrefs.SetInt("HighScore", 555);
        // Turning the menu off and on again makes it read the saved high score once more.
        scene.mainMenu.SetActive(false);
        scene.mainMenu.SetActive(true);
        Assert.Equal("555", Host.Find("HighScore").GetComponent<Text>().text);
    }

    [Fact]
    public void LevelTableReadsRowsAndFallsBackToTheLevelBelow()
    {
        Host.Restart();
        // Under de-DE a comma is the decimal separator, so loading "20.5" here checks that the CSV
        // is parsed without regard to culture. The table is put into the private levelData field
        // by reflection before loading. The blank row is skipped, and the missing level 1 falls
        // back to level 0.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Host.Load(() => typeof(PlayerLevelController).GetField("levelData", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(new GameObject("Levels").AddComponent<PlayerLevelController>(), new TextAsset("level,exp,rope,pull\r\n0,0,20.5,40\r\n\r\n2,500,30,60\r\n")));
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.Equal(new[] { 0, 2 }, PlayerLevelController.allLevels.Keys);
        Assert.Equal(20.5f, PlayerLevelController.GetLevelData(1).ropeLen);
        Assert.Equal(60f, PlayerLevelController.GetLevelData(2).maxPullSpeed);
        Assert.Equal(0, PlayerLevelController.GetCurrentLevelFromExp(499));
        Assert.Equal(2, PlayerLevelController.GetCurrentLevelFromExp(500));
        Assert.Equal(0, PlayerLevelController.GetExpRequiredForLevel(1));
        Assert.Equal(500, PlayerLevelController.GetExpRequiredForLevel(2));

        // With 350 exp, Pandas (skin 3) gets rope 22 and pull 44. In a debug build, Alpha0 raises
        // the exp from 350 to 600.
        GameScene scene = GameScene.Start(debugBuild: true, setup: () => PlayerPrefs.SetInt("PlayerEXP_Pandas", 350));
        scene.players.SetSkin(3);
        Assert.Equal((22f, 44f), (scene.players.ropeLen, scene.players.maxRopePull));
        Host.PressKey(KeyCode.Alpha0);
        Host.Frame();
        Assert.Equal(600, scene.players.GetCurrentExp());
    }

    [Fact]
    public void RoundEndAddsExpAndTheSliderGlidesToIt()
    {
        GameScene scene = GameScene.Start();
        // A round-end score of 1500 adds 150 exp to Monkeys, and the fill glides to 1.5 over about
        // 0.4 s.
        scene.players.SetScore(1500);
        GameController.currentState = GameStates.EOR;
        Host.Frame();
        Assert.Equal(150, PlayerPrefs.GetInt("PlayerEXP_Monkeys"));
        Image fill = Host.Find("Fill").GetComponent<Image>();
        Host.Run(0.1f);
        Assert.InRange(fill.fillAmount, 0.1f, 1.4f);
        Host.Run(0.3f);
        Assert.Equal(1.5f, fill.fillAmount);

        CustomSlider slider = Host.Find("ExpSlider").GetComponent<CustomSlider>();
        // Going from 0 to 1 at speed 2 takes 0.5 s, so at 0.26 s the fill is about halfway. After
        // repeated UpdateEXP calls with a large score, the fill still rests at 1.
        slider.LerpSliderBySpeed(0f, 1f, 2f);
        Host.Run(0.26f);
        Assert.InRange(fill.fillAmount, 0.45f, 0.6f);
        Host.Run(0.5f);
        Assert.Equal(1f, fill.fillAmount);
        scene.players.SetScore(20000);
        scene.players.UpdateEXP();
        scene.players.UpdateEXP();
        Host.Run(0.3f);
        Assert.Equal(1f, fill.fillAmount);
    }
}
