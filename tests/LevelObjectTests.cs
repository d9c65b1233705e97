/*
 * Exercises level objects in a hosted scene: ground platforms and their spawner, falling and
 * tipping platforms, the crocodile, timers, the crystal trap, the train scenery, the warning sign
 * and the checkpoint reset. Most tests start a fresh GameScene, place the players or set the score
 * by hand, and then advance time with Host.Frame or Host.Run before asserting on transforms,
 * layers, rigidbody flags and the audio log. Because positions are written directly, each
 * assertion shows what the scene's scripts did with them in the frames that followed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelObjectTests
{
    /// <summary>
    /// Tests index into this array (first platform, the last one spawned, the platforms at indices
    /// 3 to 5), so they rely on the order Object.FindObjectsOfType returns.
    /// </summary>
    static GroundScorer[] Platforms() { return Object.FindObjectsOfType<GroundScorer>(); }

    /// <summary>Puts the players where the engine's physics would carry them, so that the camera, which follows them, ends at x.</summary>
    static void CameraTo(GameScene scene, float x)
    {
        // The two players stay 3 units apart; for x = 0 this gives the start positions -4 and -1,
        // which the reset tests expect after a round reset.
        scene.player1.transform.position = new Vector3(x - 4, 1, 0);
        scene.player2.transform.position = new Vector3(x - 1, 1, 0);
        // One frame lets the following camera read the new positions before the caller asserts.
        Host.Frame();
    }

    [Fact]
    public void PlatformsAreLaidEndToEndByScoreAndCleanedUpFarBehindTheCameraThatFollowsThePlayers()
    {
        GameScene scene = GameScene.Start();
        Host.Click("Play");
        Host.Tap();
        Host.Frame();
        // After the first tap, the right edge of the laid ground is at x 20 and the first platform
        // is 10 wide.
        Assert.Equal((new Vector2(20, 0.5f), 10f), (GroundSpawner.instance.getTopRightPos(), Platforms()[0].xSize));
        // A score of 1500 makes the spawner pick kit index 1, whose new platform is FALLING, and
        // the edge moves on by one 10-wide platform from 20 to 30.
        scene.players.score = 1500;
        GroundSpawner.instance.SpawnGround();
        Assert.Equal((1, new Vector2(30, 0.5f), groundType.FALLING), (GroundSpawner.instance.lastAddedKitIndex, GroundSpawner.instance.getTopRightPos(), Platforms().Last().myType));
        // After a reset and one frame, three platforms remain and the edge is back at 20.
        GroundSpawner.instance.Reset();
        Host.Frame();
        Assert.Equal((3, new Vector2(20, 0.5f)), (Platforms().Length, GroundSpawner.instance.getTopRightPos()));
        // The root object is kept because the GroundScorer sits on a child; Unity's overloaded ==
        // reports a destroyed object as null, which the check after the next frame relies on.
        GameObject first = Platforms()[0].transform.parent.gameObject;
        CameraTo(scene, 45);
        // The camera takes the players' x but keeps its fixed y of 5 and z of -10.
        Assert.Equal(new Vector3(45, 5, -10), scene.mainCam.transform.position);
        Host.Frame();
        // With the camera at 45, the platform that started at the far left is destroyed and a new
        // one is laid, so the count stays 3 while the edge moves from 20 to 30.
        Assert.True(first == null);
        Assert.Equal((3, new Vector2(30, 0.5f)), (Platforms().Length, GroundSpawner.instance.getTopRightPos()));
        Host.Click("Reset");
        // The Reset button brings the camera back to x 0.
        Assert.Equal(new Vector3(0, 5, -10), scene.mainCam.transform.position);
    }

    [Fact]
    public void LandedFallingPlatformShakesThenSinksAndTippingOneWobblesThenDrops()
    {
        // Two spawns at score 1500 and one at 2500 add three platforms to the three that start the
        // level, so indices 3, 4 and 5 are taken as the falling, idle and tipping platforms.
        GameScene scene = GameScene.Start();
        scene.players.score = 1500;
        GroundSpawner.instance.SpawnGround();
        GroundSpawner.instance.SpawnGround();
        scene.players.score = 2500;
        GroundSpawner.instance.SpawnGround();
        Host.Frame();
        GroundScorer[] all = Platforms();
        GroundScorer falling = all[3], idle = all[4], tipping = all[5];
        // The parent is kept because a dropped tipping platform is expected to be detached from
        // it.
        GameObject tippingRoot = tipping.transform.parent.gameObject;
        Vector3 start = falling.transform.position, idleStart = idle.transform.position;
        // Each player is put one unit above the platform it should land on.
        scene.player1.transform.position = start + Vector3.up;
        scene.player2.transform.position = tipping.transform.position + Vector3.up;
        // A tipping time of 1.2 s lets the test cover both phases: after 0.5 s the platform only
        // wobbles, after 1.1 s its body is still kinematic, and after 1.5 s it has dropped.
        tipping.tippingTime = 1.2f;
        Host.Run(0.5f);
        // The landed falling platform shakes sideways by at most about 0.2 and not at all
        // vertically during its first half second.
        Assert.InRange(falling.transform.position.x - start.x, -0.201f, 0.201f);
        Assert.NotEqual(start.x, falling.transform.position.x);
        Assert.Equal(start.y, falling.transform.position.y);
        float wobble = tipping.transform.rotation.eulerAngles.z;
        // Euler angles are reported in 0 to 360, so a tilt of -1 degree reads as 359; the check
        // accepts up to one degree either way.
        Assert.True(wobble <= 1.001f || wobble >= 358.999f);
        Host.Run(0.6f);
        Assert.True(tipping.GetComponent<Rigidbody2D>().isKinematic);
        Host.Run(0.4f);
        // After 1.5 s in all, it has sunk 0.4 to 0.6 units, and its Rigidbody2D position matches
        // the transform.
        Assert.InRange(start.y - falling.transform.position.y, 0.4f, 0.6f);
        Assert.Equal((Vector2)falling.transform.position, falling.GetComponent<Rigidbody2D>().position);
        Assert.Equal(idleStart, idle.transform.position);
        // The dropped tipping platform loses its parent, moves to the Ground layer and becomes
        // dynamic, while its former parent is left on layer 0.
        Assert.Equal((null, LayerMask.NameToLayer("Ground"), false), (tipping.transform.parent, tipping.gameObject.layer, tipping.GetComponent<Rigidbody2D>().isKinematic));
        Assert.Equal(0, tippingRoot.layer);
    }

    [Fact]
    public void CrocodileOpensAndClosesButHoldsAndBobsWhileAPlayerTouchesIt()
    {
        GameScene scene = GameScene.Start();
        GameObject croc = Host.Find("Crocodile");
        Animator jaws = croc.GetComponentInChildren<Animator>();
        // After 2.1 s the jaws are open and the crocodile is on the Hazard layer; one second later
        // they are closed and it is Ground again.
        Host.Run(2.1f);
        Assert.Equal(("Open", LayerMask.NameToLayer("Hazard")), (jaws.state, croc.layer));
        Host.Run(1f);
        Assert.Equal(("Close", LayerMask.NameToLayer("Ground")), (jaws.state, croc.layer));
        // While a player stands on it for 3 s, the jaws stay closed, the jaw object bobs to y 0.5
        // and the collider offset moves to -0.5.
        scene.player1.transform.position = croc.transform.position;
        Host.Run(3f);
        Assert.Equal(("Close", 0.5f, -0.5f), (jaws.state, jaws.transform.position.y, croc.GetComponent<BoxCollider2D>().offset.y));
        // Disabling and re-enabling the object puts the jaws back at y 0.
        croc.SetActive(false);
        croc.SetActive(true);
        Assert.Equal(0f, jaws.transform.position.y);
    }

    [Fact]
    public void TimerFiresOnTheCrossingStepThenLoopsOrWaitsForReset()
    {
        int fired = 0;
        Timer loop = new Timer(1f, Timer.TimerType.Loop, () => fired++);
        // Tuple elements are evaluated left to right, so fired is read after the second Update.
        // The expected values show the loop starting again from zero after it fires: 0.5, then
        // 1.25 fires, then 0.75 falls short, and 0.75 + 0.25 = 1.0 fires, because reaching the
        // duration exactly counts, as the ManualReset case shows.
        Assert.Equal((false, true, 1, false, true), (loop.Update(0.5f), loop.Update(0.75f), fired, loop.Update(0.75f), loop.Update(0.25f)));
        Timer once = new Timer(1f, Timer.TimerType.ManualReset);
        // A ManualReset timer fires once on reaching its duration and then stays silent, however
        // much time passes, until Reset.
        Assert.Equal((true, false), (once.Update(1f), once.Update(5f)));
        once.Reset();
        Assert.True(once.Update(1f));
        Timer auto = GameScene.SerializedTimer(1f, Timer.TimerType.ManualReset, Timer.StartType.AutomaticStart);
        Timer manual = GameScene.SerializedTimer(1f, Timer.TimerType.ManualReset, Timer.StartType.ManualStart);
        // An AutomaticStart timer runs at once (0.5 + 0.5 fires), while a ManualStart timer
        // ignores updates until Reset is called.
        Assert.Equal((false, true, false), (auto.Update(0.5f), auto.Update(0.5f), manual.Update(5f)));
        manual.Reset();
        Assert.True(manual.Update(1f));
    }

    [Fact]
    public void CrystalTripsOnceAndFalls()
    {
        GameScene scene = GameScene.Start();
        CrystalNotifier trip = Host.Find("CrystalTrip").GetComponent<CrystalNotifier>();
        FallingCrystal crystal = Host.Find("Crystal").GetComponent<FallingCrystal>();
        Host.Run(0.2f);
        // Until the trip is touched, the crystal stays at its resting height of 11.
        Assert.Equal(11f, crystal.transform.position.y);
        scene.player1.transform.position = trip.transform.position;
        Host.Run(0.2f);
        // Touching the trip disables the notifier and enables the crystal, which starts to fall.
        Assert.True(!trip.enabled && crystal.enabled && crystal.transform.position.y < 11f);
        // The crystal is switched off and the player leaves and touches the trip again; because
        // the notifier is already disabled, the crystal is not enabled a second time.
        crystal.enabled = false;
        scene.player1.transform.position = Vector3.zero;
        Host.Frame();
        scene.player1.transform.position = trip.transform.position;
        Host.Frame();
        Assert.False(crystal.enabled);
    }

    [Fact]
    public void TrainSceneryScrollsAndWrapsInItsRangeWithItsSoundsOnce()
    {
        GameScene scene = GameScene.Start();
        TrainParallax train = Host.Find("Train").GetComponent<TrainParallax>();
        List<Transform> buildings = train.sets[0].transforms;
        CameraTo(scene, 1011);
        Host.Frame();
        // The buildings start at 1000, 1004 and 1008; one frame with the camera at 1011 already
        // scrolls the first one back by 0.05.
        Assert.Equal((999.95f, 0.1f), (buildings[0].position.x, SkyBoxTile.parallaxSpeed));
        // Entering the train's range plays the start sound and the running loop.
        Assert.True(AudioController.played.Contains("SFX_Train_Starting") && AudioController.IsPlaying("SFX_Train_Running_Lp"));
        CameraTo(scene, 1029);
        Host.Run(0.1f);
        // The expected x values, rounded to two decimals, are still 4 apart, but the first
        // building has moved to the back of the row.
        Assert.Equal(new[] { 1007.15f, 999.15f, 1003.15f }, buildings.Select(b => (float)System.Math.Round(b.position.x, 2)));
        Assert.True(AudioController.played.Contains("SFX_Train_Stopping") && !AudioController.IsPlaying("SFX_Train_Running_Lp"));
        AudioController.played.Clear();
        CameraTo(scene, 1011);
        Host.Run(0.1f);
        // Coming back into range after the stop does not replay any train sound.
        Assert.DoesNotContain(AudioController.played, s => s.StartsWith("SFX_Train"));
        train.gameObject.SetActive(false);
        train.gameObject.SetActive(true);
        // Re-enabling the object puts the buildings back at their start positions.
        Assert.Equal(new[] { 1000f, 1004f, 1008f }, buildings.Select(b => b.position.x));
        Application.isPlaying = false;
        buildings.Reverse();
        train.SendMessage("OnDrawGizmos");
        // With play mode off, OnDrawGizmos lays the buildings out 4 apart in list order, so after
        // the list is reversed the buildings are laid out again to keep 1000, 1004, 1008 in the
        // new order.
        Assert.Equal(new[] { 1000f, 1004f, 1008f }, buildings.Select(b => b.position.x));
        Host.frameTime = 0.01f;
        Host.Frame();
        // A 0.01 s frame moves the first building from 1000 to 999.975.
        Assert.Equal(999.975f, buildings[0].position.x, 3);
    }

    [Fact]
    public void WarningSignSitsAtTheRightEdgeAtItsHeight()
    {
        GameScene scene = GameScene.Start();
        scene.gameUI_.SetWarningPos(0.25f);
        scene.gameUI_.ToggleWarning(true);
        // Setting anchorMin and anchorMax to the same point (1, height) pins the sign to the right
        // edge at a quarter of the screen's height.
        Assert.Equal((new Vector2(1, 0.25f), new Vector2(1, 0.25f), true), (scene.gameUI_.warning.anchorMin, scene.gameUI_.warning.anchorMax, scene.gameUI_.warning.gameObject.activeSelf));
        scene.gameUI_.ToggleWarning(false);
        Assert.False(scene.gameUI_.warning.gameObject.activeSelf);
    }

    [Fact]
    public void MenuButtonResetsTheCheckpointAndSaves()
    {
        string path = Path.GetTempFileName();
        GameScene.Start(path);
        PlayerPrefs.SetInt("CheckPoint", 4);
        Assert.True(Host.Click("ResetCheckpoints"));
        // The test reads the file passed to GameScene.Start and expects a saved line with the key,
        // a tab and the value 0.
        Assert.Contains("CheckPoint\t0", File.ReadAllLines(path));
        File.Delete(path);
    }
}
