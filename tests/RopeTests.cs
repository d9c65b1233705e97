/*
 * Tests the rope that ties the two players: its pull when stretched, the death after staying
 * stretched, the chain of RopeSegment links, jumping in turns, and the gravity setting. Stretched
 * starts a scene and puts the players a given distance apart on one line, which the pull and death
 * tests then keep or change frame by frame. Velocities are read straight from each player's
 * Rigidbody2D after a frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class RopeTests
{
    static GameScene Stretched(float distance)
    {
        GameScene scene = GameScene.Start();
        scene.player1.transform.position = new Vector3(0, 1, 0);
        // Player 2 is placed behind player 1 so the rope lies along x.
        scene.player2.transform.position = new Vector3(-distance, 1, 0);
        return scene;
    }

    static Vector2 Velocity(PlayerObject p) { return p.GetComponent<Rigidbody2D>().velocity; }

    [Fact]
    public void StretchedRopePullsBothPlayersTogether()
    {
        GameScene scene = Stretched(25);
        Host.Frame();
        // (25 - 20) / 10 * 0.5 * mass 1
        Assert.Equal(new Vector2(-0.25f, 0), Velocity(scene.player1));
        Assert.Equal(new Vector2(0.25f, 0), Velocity(scene.player2));
        // A falling player gets twice the pull, 0.5 instead of 0.25, while the running one keeps
        // 0.25.
        scene.player2.currentState = PlayerObject.PlayerStates.Falling;
        Host.Frame();
        Assert.Equal(new Vector2(-0.25f, 0), Velocity(scene.player1));
        Assert.Equal(new Vector2(0.5f, 0), Velocity(scene.player2));
        scene.player1.currentState = PlayerObject.PlayerStates.Falling;
        scene.player2.currentState = PlayerObject.PlayerStates.Jumping;
        Host.Frame();
        // With player 1 falling and player 2 jumping, player 1's velocity picks up 0.25 in y.
        Assert.Equal(0.25f, Velocity(scene.player1).y);
        // maxRopePull caps the size of the pull at 0.1.
        scene.players.maxRopePull = 0.1f;
        Host.Frame();
        Assert.Equal(0.1f, Velocity(scene.player2).magnitude, 4);

        scene.player2.transform.position = new Vector3(-5, 1, 0);
        Host.Frame();
        // At 5 apart the rope is slack, so no pull is applied this frame and player 2 keeps the
        // velocity from the previous frame.
        Assert.False(scene.players.pullFrame);
        Assert.Equal(0.1f, Velocity(scene.player2).magnitude, 4);
    }

    [Fact]
    public void StayingStretchedForThreeSecondsKillsBothPlayers()
    {
        GameScene scene = Stretched(25);
        scene.players.coinsCollectedThisRound = 3;
        // After 2.9 s the players still run; by 3.1 s both are dead and the round has ended.
        Host.Run(2.9f);
        Assert.Equal(PlayerObject.PlayerStates.Running, scene.player1.currentState);
        Host.Run(0.2f);
        Assert.Equal(PlayerObject.PlayerStates.Dead, scene.player1.currentState);
        Assert.Equal(PlayerObject.PlayerStates.Dead, scene.player2.currentState);
        Assert.Equal(GameStates.EOR, GameController.currentState);
        // One Monkeys_Death per player is logged before Jungle_Death.
        Assert.Equal(2, AudioController.played.TakeWhile(s => s != "Jungle_Death").Count(s => s == "Monkeys_Death"));
        Assert.Contains("Jungle_Death", AudioController.played);
        Assert.Equal(1f, AudioController.categoryVolumes["SFX"]);
        var levelEnd = Analytics.events.First(e => e.Key == "level_end").Value;
        Assert.Equal(GroundSpawner.instance.lastAddedKitIndex, levelEnd["diffculty"]);
        // time_played is in minutes, so 2.9 to 3.2 seconds become these values divided by 60.
        Assert.InRange((double)levelEnd["time_played"], 2.9 / 60, 3.2 / 60);
        Assert.Equal(3, levelEnd["coins_collected"]);
    }

    [Fact]
    public void MovingOrSlackRopeKeepsPlayersAlive()
    {
        GameScene scene = Stretched(25);
        for (int i = 0; i < 200; i++)
        {
            // Moving forward a little each frame keeps the pair alive even though the rope stays
            // stretched.
            scene.player1.transform.position += new Vector3(0.001f, 0, 0);
            Host.Frame();
        }
        Assert.Equal(PlayerObject.PlayerStates.Running, scene.player1.currentState);

        scene = Stretched(25);
        Host.Run(2.5f);
        // One slack frame between two 2.5 s stretches restarts the count, so the 5 s in total do
        // not kill the players.
        scene.player2.transform.position = new Vector3(-5, 1, 0);
        Host.Frame();
        scene.player2.transform.position = new Vector3(-25, 1, 0);
        Host.Run(2.5f);
        Assert.Equal(PlayerObject.PlayerStates.Running, scene.player1.currentState);
    }

    [Fact]
    public void RopeIsBuiltBetweenThePlayersAndLinksPullBack()
    {
        GameScene scene = GameScene.Start();
        CustomRopeSegmentSpawn spawn = new GameObject("Rope2").AddComponent<CustomRopeSegmentSpawn>();
        spawn.ropeSegments = 4;
        spawn.ropeLength = 8;
        spawn.ropeStretchLength = 12;
        spawn.stiffness = 2;
        spawn.ropeDrag = 1;
        spawn.players = new RopeSegment[0];
        spawn.LineRendererMaterial = new Material("Line");
        RopeSegment[] before = UnityEngine.Object.FindObjectsOfType<RopeSegment>();
        // Start is sent by hand because the component is added after the scene has started.
        spawn.SendMessage("Start");
        // Except removes the segments that existed before, such as the players' own, leaving only
        // the new links.
        RopeSegment[] links = UnityEngine.Object.FindObjectsOfType<RopeSegment>().Except(before).ToArray();
        RopeSegment p1 = scene.player1.GetComponent<RopeSegment>(), p2 = scene.player2.GetComponent<RopeSegment>();
        Assert.Equal(4, links.Length);
        // Each link gets ropeLength / segments = 8 / 4 = 2 as its distance and ropeStretchLength /
        // segments = 12 / 4 = 3 as its limit.
        Assert.All(links, l => Assert.Equal((2f, 3f, 2f, 1f), (l.distance, l.maxDistance, l.stiffnes, l.drag)));
        Assert.All(links, l => Assert.Equal("Line", l.GetComponent<LineRenderer>().sharedMaterial.name));
        // The chain runs p1, link 0, link 1, through link 3 to p2; connectedTo[0] points back and
        // connectedTo[1] points forward.
        Assert.Same(p1, links[0].connectedTo[0]);
        Assert.Same(links[0], p1.connectedTo[0]);
        Assert.Same(links[1], links[0].connectedTo[1]);
        Assert.Same(links[0], links[1].connectedTo[0]);
        Assert.Same(p2, links[3].connectedTo[1]);
        Assert.Same(links[3], p2.connectedTo[0]);
        // The last link is placed 2 × 4 × 0.95 = 7.6 ahead of player 1 and 1.5 above it.
        Assert.Equal(p1.transform.position + new Vector3(2 * 4 * 0.95f, 1.5f, 0), links[3].transform.position);

        links[1].transform.position += new Vector3(0, 10, 0);
        float stretch = Vector3.Distance(links[1].transform.position, links[0].transform.position);
        Host.Frame();
        // After a link is lifted 10 units, one frame pulls it back toward its neighbour.
        Assert.True(Vector3.Distance(links[1].transform.position, links[0].transform.position) < stretch);
    }

    [Fact]
    public void TapJumpsThePlayerWhoseTurnItIsAndLandingPassesTheTurn()
    {
        GameScene scene = GameScene.Start();
        Host.Click("Play");
        Host.Tap();
        Host.Frame();
        Assert.Equal((GameStates.PLAYING, true), (GameController.currentState, scene.gameUI.activeSelf));
        // The first tap starts play and jumps player 1 with velocity (4, 10).
        Assert.Equal((PlayerObject.PlayerStates.Jumping, true, new Vector2(4, 10)), (scene.player1.currentState, scene.player1.hasJumped, Velocity(scene.player1)));
        Assert.Equal("Monkeys_Jump", AudioController.played.Last());
        Host.Tap();
        Host.Frame();
        // A second tap while player 1 is in the air does not jump player 2.
        Assert.False(scene.player2.hasJumped);
        scene.player1.GetComponent<Rigidbody2D>().velocity = new Vector2(4, -1);
        Host.Frame();
        // A downward velocity turns Jumping into Falling.
        Assert.Equal(PlayerObject.PlayerStates.Falling, scene.player1.currentState);
        ScoreTests.LandOn(scene.player1, 0);
        Assert.Equal((false, "Monkeys_Land", Vector2.zero), (scene.player1.hasJumped, AudioController.played.Last(), Velocity(scene.player1)));
        // After each landing the turn passes: player 2 jumps next, then player 1 again.
        foreach (PlayerObject next in new[] { scene.player2, scene.player1 })
        {
            Host.Tap();
            Host.Frame();
            Assert.Equal(PlayerObject.PlayerStates.Jumping, next.currentState);
            ScoreTests.LandOn(next, 0);
        }

        scene.players.score = 100;
        Host.Run(0.5f);
        scene.player2.transform.position = new Vector3(50, 50, 0);
        Host.Tap();
        Host.Frame();
        Host.Click("Reset");
        // After a reset, the score text reads 0 and player 2 is back at (-1, 1, 0), standing still
        // and able to jump.
        Assert.Equal(("0", new Vector3(-1, 1, 0), Vector2.zero, true), (scene.gameUI_.scores[0].text, scene.player2.transform.position, Velocity(scene.player2), PlayerController.CanJump));
    }

    [Fact]
    public void GravityFromTheDebugPanel()
    {
        GameScene scene = GameScene.Start();
        // The text value is parsed and applied both to the shared modifier and to each player's
        // Rigidbody2D gravity scale.
        scene.players.SetGravityMod("2.5");
        Assert.Equal(2.5f, PlayerObject.gravityModifier);
        Assert.Equal(2.5f, scene.player2.GetComponent<Rigidbody2D>().gravityScale);
    }
}
