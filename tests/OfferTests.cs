/*
 * Covers the first-purchase offer: when it pops up, the time window that starts the first time it
 * opens, buying through AppStore, and when the offer button shows. Times are Unix seconds from
 * Now, and the FPPTime and HasFPP prefs are seeded through the setup callback of GameScene.Start,
 * so they are in place before the scene's scripts read them.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OfferTests
{
    /// <summary>
    /// Unix time in whole seconds, the same scale as the stored FPPTime.
    /// </summary>
    static int Now() { return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds; }
    static string Shown(string name) { return Host.Find(name).GetComponent<Text>().text; }

    [Fact]
    public void OfferPopsUpOnItsRoundUnlessOwned()
    {
        GameScene scene = GameScene.Start(setup: () => PlayerPrefs.SetInt("RoundsPlayed", 4));
        // With 4 rounds played, dying opens the offer, unless HasFPP says it is already owned.
        GameController.instance.Die();
        Assert.True(scene.offer.activeSelf);
        scene = GameScene.Start(setup: () => { PlayerPrefs.SetInt("RoundsPlayed", 4); PlayerPrefs.SetInt("HasFPP", 1); });
        GameController.instance.Die();
        Assert.False(scene.offer.activeSelf);
    }

    [Fact]
    public void FirstOpeningStartsTheWindowAndBuyButtonBuysOnce()
    {
        GameScene scene = GameScene.Start();
        scene.offer.SetActive(true);
        int start = PlayerPrefs.GetInt("FPPTime");
        // The first opening stores the current time; the range allows for the clock ticking
        // between the store and this check.
        Assert.InRange(start, Now() - 2, Now());
        Assert.Equal(start, UIHandler.FPPStartTime);
        scene.offer.SetActive(false);
        // Once a start time exists, opening the offer again does not overwrite it.
        PlayerPrefs.SetInt("FPPTime", start - 100);
        scene.offer.SetActive(true);
        Assert.Equal(start - 100, PlayerPrefs.GetInt("FPPTime"));
        Assert.Equal("$4.99", Shown("BuyOfferLabel"));
        // With AppStore.pays left off, the single product request fails, a failure popup shows,
        // and nothing is granted.
        Host.Click("BuyOffer");
        Assert.Equal("cityropes_first_purchase_package", AppStore.requests.Single());
        Assert.Equal("Purchase Failed", Shown("PopupText"));
        Assert.DoesNotContain("Coffee Cups", SkinManager.unlockedCharacters);
        Assert.Equal(0, PlayerPrefs.GetInt("HasFPP"));
    }

    [Fact]
    public void PaidOfferGrantsCharactersCoinsOnceAndNoAds()
    {
        // The window was started a minute ago, so the offer button is shown.
        GameScene scene = GameScene.Start(setup: () => PlayerPrefs.SetInt("FPPTime", Now() - 60));
        Host.Click("Play");
        Host.Frame();
        Assert.True(Host.Click("OfferButton"));
        AppStore.pays = true;
        Host.Click("BuyOffer");
        // The 3000 coins go to the total and not to this round's count, and FPPTime is set to 1,
        // which the button cases below treat as not running.
        Assert.Equal(3000, scene.game.CoinParam);
        Assert.Equal(0, scene.players.coinsCollectedThisRound);
        Assert.True(new[] { "Avocado on Toast", "Croczilla and Royal Ape", "Coffee Cups" }.All(PlayerPrefs.GetString("UnlockedCharacters").Contains));
        Assert.Equal((1, 1, 1), (PlayerPrefs.GetInt("FPPTime"), PlayerPrefs.GetInt("noAds"), PlayerPrefs.GetInt("HasFPP")));
        Assert.False(scene.offerButton.activeSelf);
        Assert.Equal("Purchase successful!", Shown("PopupText"));
        // A second click on BuyOffer does not grant the coins again.
        Host.Click("BuyOffer");
        Assert.Equal(3000, scene.game.CoinParam);
    }

    [Fact]
    public void NoThanksShowsTheOfferTimer()
    {
        GameScene scene = GameScene.Start();
        scene.offer.SetActive(true);
        Host.Click("NoThanks");
        Assert.True(scene.offerTimer.activeSelf);
        Assert.False(scene.offer.activeSelf);
    }

    [Fact]
    public void OfferButtonShowsOnlyWhileTheWindowRuns()
    {
        // The cases bracket the window: one hour ago it is running, 25 hours ago it has ended but
        // the characters can be unlocked, owning the offer hides it, and a start of 0 means it
        // never opened.
        foreach ((int start, int owned, bool shown, bool canUnlock) c in new[] { (Now() - 3600, 0, true, false), (Now() - 25 * 3600, 0, false, true),
                                  (Now() - 3600, 1, false, false), (0, 0, false, false) })
        {
            GameScene scene = GameScene.Start(setup: () => { PlayerPrefs.SetInt("FPPTime", c.start); PlayerPrefs.SetInt("HasFPP", c.owned); });
            Host.Click("Play");
            Assert.Equal(c.shown, scene.offerButton.activeSelf);
            Assert.Equal(c.canUnlock, UIHandler.CanUnlockFppChar);
        }
    }
}
