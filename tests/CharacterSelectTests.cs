/*
 * Opens the character select screen from a started GameScene and checks the carousel of ten
 * character pairs it builds: the camera swap, its size and scroll position, per-pair scale and
 * tint, and the name, cost and badge that follow the centred pair. Next and Previous move the
 * strip one pair at a time, and the cost button selects an owned skin, sends a purchase to the
 * store, or opens challenge mode. The helpers click, then run the game briefly so setup and glides
 * finish before asserting.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CharacterSelectTests
{
    static GameScene Open()
    {
        GameScene scene = GameScene.Start();
        Host.Click("Characters");
        Host.Run(0.1f);
        return scene;
    }

    static string Shown(string name) { return Host.Find(name).GetComponent<Text>().text; }

    static void Next(int times = 1)
    {
        // 0.3 s per click is enough for the glide, which the glide test shows arriving within 0.22
        // s.
        for (int i = 0; i < times; i++) { Host.Click("Next"); Host.Run(0.3f); }
    }

    /// <summary>
    /// Reads the colour of the first mesh under carousel child pair, which is how a pair that is
    /// not unlocked shows as dark grey.
    /// </summary>
    static Color Tint(int pair) { return Host.Find("Carousel").transform.GetChild(pair).GetComponentInChildren<MeshRenderer>().sharedMaterial.color; }

    [Fact]
    public void OpeningBuildsTheCarouselAroundTheSavedSkin()
    {
        GameScene scene = Open();
        Assert.False(scene.mainCam.enabled);
        Assert.True(scene.selectCam.enabled);
        RectTransform carousel = (RectTransform)Host.Find("Carousel").transform;
        Assert.Equal(10, carousel.childCount);
        // Ten pairs in 2000 units gives 200 per pair, the step one Next moves the strip (-900 to
        // -700 in the glide test).
        Assert.Equal(2000f, carousel.sizeDelta.x);
        Assert.Equal(-900f, carousel.anchoredPosition.x);
        Transform pandas = carousel.GetChild(3);
        Assert.Equal(new[] { "Pandas1(Clone)", "Pandas2(Clone)" }, pandas.Cast<Transform>().Select(t => t.name));
        Assert.Equal(Vector3.one * 22, pandas.GetChild(0).localScale);
        // Pair 3, not unlocked, is tinted (50, 50, 50)/255, while pair 0, the Monkeys skin the
        // screen opens on, keeps white.
        Assert.Equal(new Color(50 / 255f, 50 / 255f, 50 / 255f), Tint(3));
        Assert.Equal(Color.white, Tint(0));
        LineRenderer rope = carousel.GetChild(2).GetComponentInChildren<LineRenderer>();
        Assert.Equal(("LizardsRope", 3), (rope.sharedMaterial.name, rope.positionCount));
        Assert.All(carousel.GetComponentsInChildren<Transform>().Skip(1), t => Assert.Equal(5, t.gameObject.layer));
        Assert.Equal(("Monkeys", "Select", "$2.99"), (Shown("CharacterName"), Shown("CostLabel"), Shown("RemoveAdsLabel")));
        Assert.Contains("Tick", AudioController.played);
        Assert.False(Host.Find("BouncyDownload") != null || Host.Find("IcyDownload") != null);
        UIHandler.instance.leaveCharacterSelect();
        Assert.True(scene.mainCam.enabled && !scene.selectCam.enabled);

        // A second start with the noAds pref set must build the screen without the remove-ads
        // button.
        GameScene.Start(setup: () => PlayerPrefs.SetInt("noAds", 1));
        Host.Click("Characters");
        Host.Run(0.1f);
        Assert.True(Host.Find("RemoveAds") == null);
    }

    [Fact]
    public void CentredPairDrivesNameBadgeAndCostButton()
    {
        Open();
        Transform carousel = Host.Find("Carousel").transform;
        Next();
        Assert.Equal(("Frogs", "Locked"), (Shown("CharacterName"), Shown("CostLabel")));
        Assert.False(Host.Find("Cost").GetComponent<Button>().interactable);
        // The centred pair is at full scale and the others shrink to 0.4.
        Assert.Equal(Vector3.one, carousel.GetChild(1).localScale);
        Assert.Equal(Vector3.one * 0.4f, carousel.GetChild(0).localScale);
        Next();
        Assert.Equal(("Lizards", "$0.99"), (Shown("CharacterName"), Shown("CostLabel")));
        Assert.Equal(2f, carousel.GetChild(2).GetComponentInChildren<LineRenderer>().startWidth);
        Next();
        Assert.Equal("RARE", Host.Find("RarityBadge").GetComponent<Image>().sprite.name);
        Assert.True(Host.Find("BouncyDownload") != null);
        // Six more steps from pair 3 reach the last pair, 9, whose cost button leads to challenge
        // mode instead of a purchase.
        Next(6);
        Assert.Equal(("Robots", "Challenge Mode!"), (Shown("CharacterName"), Shown("CostLabel")));
        Assert.True(Host.Click("Cost"));
        Assert.Equal(GameStates.SOR, GameController.currentState);
        Assert.True(Host.Find("Challenges") != null);
    }

    [Fact]
    public void NextThenPreviousGlidesBackToTheFirstPair()
    {
        Open();
        RectTransform carousel = (RectTransform)Host.Find("Carousel").transform;
        Host.Find("Scroll").GetComponent<ScrollRect>().velocity = Vector2.one;
        Host.Click("Next");
        Host.Run(0.1f);
        // Between the start and the end, so the strip is still gliding after 0.1 s, and the click
        // has cleared the scroll velocity set above.
        Assert.InRange(carousel.anchoredPosition.x, -890f, -710f);
        Assert.Equal(Vector2.zero, Host.Find("Scroll").GetComponent<ScrollRect>().velocity);
        Host.Run(0.12f);
        Assert.Equal(-700f, carousel.anchoredPosition.x);
        Host.Click("Previous");
        Host.Run(0.3f);
        Assert.Equal(-900f, carousel.anchoredPosition.x);
        Assert.Equal("Monkeys", Shown("CharacterName"));
    }

    [Fact]
    public void SelectSetsTheSkinAndGoesBackToStartOfRound()
    {
        Open();
        SkinManager.UnlockChar("Frogs");
        Next();
        Assert.True(Host.Click("Cost"));
        Assert.Equal((1, 1, GameStates.SOR), (PlayerController.currentSkin, PlayerPrefs.GetInt("LastCharacter"), GameController.currentState));
        Assert.Equal("Select", AudioController.played.Last());
    }

    [Fact]
    public void PurchaseGoesThroughTheStore()
    {
        GameScene scene = Open();
        Next(2);
        Host.Click("Cost");
        // With pays not yet set the store fails the purchase, so the first attempt must leave
        // Lizards locked and still among the uncommons.
        Assert.Equal("lizards", AppStore.requests.Single());
        Assert.Equal("Purchase Failed: Lizards", Shown("PopupText"));
        Host.Click("PopupOkay");
        Assert.True(Host.Find("PopupPanel") == null);
        Assert.DoesNotContain("Lizards", SkinManager.unlockedCharacters);
        Assert.Contains(2, scene.players.uncommons);

        AppStore.pays = true;
        Host.Click("Cost");
        Assert.Equal(("Purchase Successful", "Select"), (Shown("PopupText"), Shown("CostLabel")));
        Assert.Contains("Lizards", PlayerPrefs.GetString("UnlockedCharacters"));
        Assert.DoesNotContain(2, scene.players.uncommons);
        Assert.Equal(Color.white, Tint(2));
    }

    [Fact]
    public void ReopeningRetintsAndForceUpdateRebuildsTheButton()
    {
        GameScene scene = Open();
        UIHandler.instance.leaveCharacterSelect();
        Host.Frame();
        SkinManager.UnlockChar("Frogs");
        UIHandler.instance.OpenCharacterSelect();
        Host.Run(0.1f);
        Assert.Equal(Color.white, Tint(1));
        // The label is spoiled by hand so only the forced update on the next frame can restore it.
        scene.select.cost.text = "stale";
        scene.select.SetForceUpdate();
        Host.Frame();
        Assert.Equal("Select", Shown("CostLabel"));
    }
}
