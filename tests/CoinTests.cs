/*
 * Checks coins end to end in a started GameScene: the CoinParam balance with its label, sound,
 * animation and saved pref; pickups through the 2D physics step and the indicators they show on
 * the players; coins placed along a spline in a challenge level; platforms that swap their
 * placeholder for a pooled coin or hide it; and pooled objects recycled on a timer. Pickups are
 * made by spawning a pooled coin on a collider and running a tenth of a second so a fixed step
 * finds the overlap.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CoinTests
{
    static GameObject CoinAt(GameScene scene, Vector3 pos) { return PoolManager.GetGameObject(scene.platformCoin, pos, null); }

    [Fact]
    public void CoinBalanceCountsRisesShowsAndSaves()
    {
        GameScene scene = GameScene.Start(debugBuild: true);
        scene.players.coinsCollectedThisRound = 0;
        AudioController.played.Clear();
        scene.game.CoinParam = 1300;
        // Raising the balance adds the rise, 300, to the round count; lowering it to 800 takes
        // nothing back.
        Assert.Equal(300, scene.players.coinsCollectedThisRound);
        scene.game.CoinParam = 800;
        Assert.Equal(300, scene.players.coinsCollectedThisRound);
        Assert.Equal("800", scene.gameUI_.coinText.text);
        // One Coin sound per set, including the lowering.
        Assert.Equal(2, AudioController.played.Count(s => s == "Coin"));
        Assert.Equal("Pop", CoinAnimation.m_anim.state);
        Assert.Equal(800, PlayerPrefs.GetInt("Coins"));
        // Debug builds add 100 coins on the 9 key: 800 becomes 900.
        Host.PressKey(KeyCode.Alpha9);
        Host.Frame();
        Assert.Equal(900, scene.game.CoinParam);
    }

    [Fact]
    public void PlayerPicksUpACoinOnceAndAPooledCoinComesBackWhole()
    {
        GameScene scene = GameScene.Start();
        scene.players.coinsCollectedThisRound = 0;
        GameObject coin = CoinAt(scene, scene.player1.transform.position);
        Host.Run(0.1f);
        Assert.Equal(1, scene.game.CoinParam);
        Assert.False(coin.GetComponentInChildren<MeshRenderer>().enabled);
        Assert.False(coin.transform.GetChild(1).GetComponent<ParticleSystem>().isPlaying);
        Assert.True(coin.transform.GetChild(2).GetComponent<ParticleSystem>().isPlaying);
        Assert.False(coin.GetComponent<Collider2D>().enabled);
        // The player who took the coin shows the first indicator under its first child; the other
        // player does not.
        Assert.True(Host.Find("Player1").transform.GetChild(0).GetChild(0).gameObject.activeSelf);
        Assert.False(Host.Find("Player2").transform.GetChild(0).GetChild(0).gameObject.activeSelf);

        // Deactivating and reactivating the pooled coin must re-show its mesh and re-enable its
        // collider, so it can be collected again for a balance of 2.
        coin.SetActive(false);
        coin.SetActive(true);
        Assert.True(coin.GetComponentInChildren<MeshRenderer>().enabled && coin.GetComponent<Collider2D>().enabled);
        Host.Run(0.1f);
        Assert.Equal(2, scene.game.CoinParam);

        // A collider off the Player layer collects nothing.
        GameObject rock = new GameObject("Rock");
        rock.AddComponent<BoxCollider2D>();
        rock.transform.position = new Vector3(20, 20, 0);
        CoinAt(scene, rock.transform.position);
        Host.Run(0.1f);
        Assert.Equal(2, scene.game.CoinParam);
    }

    [Fact]
    public void FifteenthCoinShowsMoneyBagOnBothPlayers()
    {
        GameScene scene = GameScene.Start();
        scene.players.coinsCollectedThisRound = 14;
        CoinAt(scene, scene.player2.transform.position);
        Host.Run(0.1f);
        Assert.Equal(15, scene.players.coinsCollectedThisRound);
        Assert.True(Host.Find("Player1").transform.GetChild(0).GetChild(1).gameObject.activeSelf);
        // Fifteen coins in a round show the money bag on both players, not only on Player2, who
        // picked up the coin.
        Assert.True(Host.Find("Player2").transform.GetChild(0).GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void SplineCoinsFollowTheCurveAndAreRecycledOnReset()
    {
        GameScene scene = GameScene.Start();
        Host.Click("Play");
        Host.Click("Challenge");
        Assert.True(Host.Click("ChallengeLevel1"));
        CoinSpline arc = Object.FindObjectsOfType<CoinSpline>().Single();
        Assert.Equal(5, arc.transform.childCount);
        Vector3[] placed = Enumerable.Range(0, 5).Select(i => arc.transform.GetChild(i).position).ToArray();
        // Coin i of five sits at curve parameter i/4: 0, 0.25, 0.5, 0.75 and 1.
        for (int i = 0; i < 5; i++) Assert.Contains(arc.GetPointOnCurve(i / 4f), placed);
        GameController.instance.Die();
        GameController.instance.Die();
        // Two deaths reset the level and the spline still holds exactly five coins, so resets
        // recycle rather than add.
        Assert.Equal(5, arc.transform.childCount);
        arc.coinsToSpawnOnSpline = 1;
        arc.SendMessage("OnValidate");
        // OnValidate raises a count of 1 to 2.
        Assert.Equal(2, arc.coinsToSpawnOnSpline);
    }

    [Fact]
    public void PlatformCoinTakesThePlaceholderOrHidesIt()
    {
        GameScene scene = GameScene.Start();
        foreach (int chance in new[] { 100, 0 })
        {
            GroundScorer template = scene.platformPrefab.GetComponentInChildren<GroundScorer>(true);
            template.coinChance = chance;
            // The template's placeholder is rotated 30° about z so the spawned coin can be shown
            // to copy the placeholder's rotation.
            template.Coin.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 30));
            GroundSpawner.instance.SpawnNewPlatform(scene.platformPrefab, false);
            Host.Frame();
            Transform platform = GroundSpawner.instance.transform.GetChild(GroundSpawner.instance.transform.childCount - 1);
            GroundScorer scorer = platform.GetComponentInChildren<GroundScorer>();
            Coin coin = scorer.GetComponentInChildren<Coin>();
            if (chance == 100)
            {
                Assert.True(scorer.Coin == null);
                Assert.Equal(new Vector3(0, 3, 0), coin.transform.localPosition);
                Assert.True(template.Coin.transform.localRotation == coin.transform.localRotation);
                scorer.Cleanup();
                Assert.False(coin.gameObject.activeSelf);
                // Cleanup hides the coin and hands it back under the pool container.
                Assert.Equal(GameController.instance.poolContainer, coin.transform.parent);
            }
            else
            {
                Assert.Null(coin);
                Assert.False(scorer.Coin.activeSelf);
            }
        }
    }

    [Fact]
    public void PooledObjectIsRecycledAfterRealSeconds()
    {
        GameScene scene = GameScene.Start();
        GameObject first = CoinAt(scene, Vector3.one);
        GameController.instance.RecyclePFXAfterSeconds(first, 0.5f);
        // With time scale 0, the delay must still pass in real seconds: active at 0.4 s, recycled
        // by 0.6 s.
        Time.timeScale = 0;
        Host.Run(0.4f);
        Assert.True(first.activeSelf);
        Host.Run(0.2f);
        Assert.False(first.activeSelf);
    }
}
