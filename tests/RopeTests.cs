using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class RopeTests
{
    static GameScene Stretched(float distance)
    {
        GameScene scene = GameScene.Start();
        scene.player1.transform.position = new Vector3(0, 1, 0);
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
        scene.player2.currentState = PlayerObject.PlayerStates.Falling;
        Host.Frame();
        Assert.Equal(new Vector2(-0.25f, 0), Velocity(scene.player1));
        Assert.Equal(new Vector2(0.5f, 0), Velocity(scene.player2));
        scene.player1.currentState = PlayerObject.PlayerStates.Falling;
        scene.player2.currentState = PlayerObject.PlayerStates.Jumping;
        Host.Frame();
        Assert.Equal(0.25f, Velocity(scene.player1).y);
        scene.players.maxRopePull = 0.1f;
        Host.Frame();
        Assert.Equal(0.1f, Velocity(scene.player2).magnitude, 4);

        scene.player2.transform.position = new Vector3(-5, 1, 0);
        Host.Frame();
        Assert.False(scene.players.pullFrame);
        Assert.Equal(0.1f, Velocity(scene.player2).magnitude, 4);
    }

    [Fact]
    public void StayingStretchedForThreeSecondsKillsBothPlayers()
    {
        GameScene scene = Stretched(25);
        scene.players.coinsCollectedThisRound = 3;
        Host.Run(2.9f);
        Assert.Equal(PlayerObject.PlayerStates.Running, scene.player1.currentState);
        Host.Run(0.2f);
        Assert.Equal(PlayerObject.PlayerStates.Dead, scene.player1.currentState);
        Assert.Equal(PlayerObject.PlayerStates.Dead, scene.player2.currentState);
        Assert.Equal(GameStates.EOR, GameController.currentState);
        Assert.Equal(2, AudioController.played.TakeWhile(s => s != "Jungle_Death").Count(s => s == "Monkeys_Death"));
        Assert.Contains("Jungle_Death", AudioController.played);
        Assert.Equal(1f, AudioController.categoryVolumes["SFX"]);
        var levelEnd = Analytics.events.First(e => e.Key == "level_end").Value;
        Assert.Equal(GroundSpawner.instance.lastAddedKitIndex, levelEnd["diffculty"]);
        Assert.InRange((double)levelEnd["time_played"], 2.9 / 60, 3.2 / 60);
        Assert.Equal(3, levelEnd["coins_collected"]);
    }

    [Fact]
    public void MovingOrSlackRopeKeepsPlayersAlive()
    {
        GameScene scene = Stretched(25);
        for (int i = 0; i < 200; i++)
        {
            scene.player1.transform.position += new Vector3(0.001f, 0, 0);
            Host.Frame();
        }
        Assert.Equal(PlayerObject.PlayerStates.Running, scene.player1.currentState);

        scene = Stretched(25);
        Host.Run(2.5f);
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
        spawn.SendMessage("Start");
        RopeSegment[] links = UnityEngine.Object.FindObjectsOfType<RopeSegment>().Except(before).ToArray();
        RopeSegment p1 = scene.player1.GetComponent<RopeSegment>(), p2 = scene.player2.GetComponent<RopeSegment>();
        Assert.Equal(4, links.Length);
        Assert.All(links, l => Assert.Equal((2f, 3f, 2f, 1f), (l.distance, l.maxDistance, l.stiffnes, l.drag)));
        Assert.All(links, l => Assert.Equal("Line", l.GetComponent<LineRenderer>().sharedMaterial.name));
        Assert.Same(p1, links[0].connectedTo[0]);
        Assert.Same(links[0], p1.connectedTo[0]);
        Assert.Same(links[1], links[0].connectedTo[1]);
        Assert.Same(links[0], links[1].connectedTo[0]);
        Assert.Same(p2, links[3].connectedTo[1]);
        Assert.Same(links[3], p2.connectedTo[0]);
        Assert.Equal(p1.transform.position + new Vector3(2 * 3 * 0.95f, 1.5f, 0), links[3].transform.position);

        links[1].transform.position += new Vector3(0, 10, 0);
        float stretch = Vector3.Distance(links[1].transform.position, links[0].transform.position);
        Host.Frame();
        Assert.True(Vector3.Distance(links[1].transform.position, links[0].transform.position) < stretch);
    }

    [Fact]
    public void PlayersResetAndTurnsPassCyclically()
    {
        GameScene scene = GameScene.Start();
        scene.player1.transform.position = new Vector3(50, 50, 0);
        scene.player1.GetComponent<Rigidbody2D>().velocity = Vector2.one;
        scene.players.ResetPlayers();
        Assert.Equal(new Vector3(-4, 1, 0), scene.player1.transform.position);
        Assert.Equal(Vector2.zero, Velocity(scene.player1));

        FieldInfo turn = typeof(PlayerController).GetField("playerTurn", BindingFlags.Instance | BindingFlags.NonPublic);
        PlayerController.CanJump = false;
        scene.player1.GetComponent<Rigidbody2D>().velocity = Vector2.one;
        scene.player2.GetComponent<Rigidbody2D>().velocity = Vector2.one;
        scene.players.ResetCanJump();
        Assert.True(PlayerController.CanJump);
        Assert.Equal((Vector2.zero, Vector2.zero), (Velocity(scene.player1), Velocity(scene.player2)));
        Assert.Equal(1, turn.GetValue(scene.players));
        scene.players.ResetCanJump();
        Assert.Equal(0, turn.GetValue(scene.players));
    }

    [Fact]
    public void GravityFromTheDebugPanel()
    {
        GameScene scene = GameScene.Start();
        scene.players.SetGravityMod("2.5");
        Assert.Equal(2.5f, PlayerObject.gravityModifier);
        Assert.Equal(2.5f, scene.player2.GetComponent<Rigidbody2D>().gravityScale);
    }
}
