/*
 * Tests character skins: how the skin list and rarity tiers are set up at start, switching skins
 * with the arrow keys, lookups by name, unlocking from the tiers, and how unlocks persist across
 * restarts through a prefs file. Model reads the player's second child, which is where the tests
 * expect the instantiated skin model, named after the skin plus "(Clone)".
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SkinTests
{
    static string Model(PlayerObject player) { return player.transform.GetChild(1).name; }

    [Fact]
    public void SkinListIsSetUpAtStartAndInTheEditor()
    {
        // LastCharacter 3 brings Pandas back at start. HIDDEN skins are removed from the list.
        // Missing second death, offset and trail fields are copied from the first ones, and a
        // missing trail is logged as an error. The tiers come out as commons 1, uncommons 2 and 8,
        // rares 3 and epics 7, which joins to "1|2,8|3|7".
        GameScene scene = GameScene.Start(setup: () => PlayerPrefs.SetInt("LastCharacter", 3));
        PlayerController pc = scene.players;
        Assert.Equal(10, pc.skinInfo.Length);
        Assert.DoesNotContain(pc.skinInfo, s => s.rarity == RarityLevel.HIDDEN);
        Assert.Equal("Monkeys_Death", pc.skinInfo[0].death2);
        Assert.Equal(pc.skinInfo[0].ropeOffset, pc.skinInfo[0].ropeOffset2);
        Assert.Same(pc.skinInfo[0].playerTrail, pc.skinInfo[0].playerTrail2);
        Assert.Contains("Error: ERROR: No playerTrail set for Robots character!", Debug.log);
        Assert.Contains("Monkeys", SkinManager.unlockedCharacters);
        Assert.Equal(3, PlayerController.currentSkin);
        Assert.Equal("Pandas1(Clone)", Model(scene.player1));
        Assert.Equal("1|2,8|3|7", string.Join("|", new[] { pc.commons, pc.uncommons, pc.rares, pc.epics }.Select(l => string.Join(",", l))));

        // OnValidate is driven by hand: the hidden skin is sorted last, a null puffColors becomes
        // white and grey, and a fully transparent explodyBits colour is replaced by white while
        // the other colours are kept.
        GameSkin plain = pc.skinInfo[0], hidden = pc.skinInfo[1], empty = pc.skinInfo[2];
        hidden.rarity = RarityLevel.HIDDEN;
        empty.puffColors = null;
        empty.explodyBitsColors = new[] { new Color(0, 0, 0, 0), Color.green };
        pc.skinInfo = new[] { plain, hidden, empty };
        pc.SendMessage("OnValidate");
        Assert.Equal(new[] { plain, empty, hidden }, pc.skinInfo);
        Assert.Equal(new[] { Color.white, Color.grey }, empty.puffColors);
        Assert.Equal(new[] { Color.white, Color.green }, empty.explodyBitsColors);
    }

    [Fact]
    public void SkinChangesWithTheArrowKeysAndTakesRopeAndLevel()
    {
        GameScene scene = GameScene.Start(debugBuild: true, setup: () => PlayerPrefs.SetInt("PlayerEXP_Frogs", 150));
        // RightArrow moves from skin 0 to 1 (Frogs) and saves LastCharacter. The old model is
        // replaced rather than added, so there are still two children. The rope takes the Frogs
        // material, width and offset, and at 150 exp the rope length and pull are 21 and 42. The
        // rope end sits 0.5 above player2, which matches ropeOffset2.
        Host.PressKey(KeyCode.RightArrow);
        Host.Frame();
        Assert.Equal(1, PlayerPrefs.GetInt("LastCharacter"));
        Assert.Equal(("Frogs1(Clone)", "Frogs2(Clone)"), (Model(scene.player1), Model(scene.player2)));
        Assert.Equal(2, scene.player1.transform.childCount);
        LineRenderer rope = Rope.instance.GetComponent<LineRenderer>();
        Assert.Equal("FrogsRope", rope.sharedMaterial.name);
        Assert.Equal((0.5f, new Vector2(0, 0.5f)), (Rope.instance.lineWidth, Rope.instance.ropeOffset2));
        Assert.Equal((21f, 42f, 21f), (scene.players.ropeLen, scene.players.maxRopePull, Rope.instance.renderLen));
        Assert.Equal(0.5f, rope.startWidth);
        Assert.Equal(scene.player2.transform.position + new Vector3(0, 0.5f, 0), rope.GetPosition(1));
        // Two left presses from skin 1 wrap around: 1 to 0, then 0 to 9, the last of the ten
        // skins.
        Host.PressKey(KeyCode.LeftArrow);
        Host.Frame();
        Host.PressKey(KeyCode.LeftArrow);
        Host.Frame();
        Assert.Equal(9, PlayerController.currentSkin);
    }

    [Fact]
    public void SkinLookups()
    {
        PlayerController pc = GameScene.Start().players;
        // GetSkinByName matches the name without spaces and returns the skin whose name has
        // spaces. GetSkinBySkinName matches the spaced name. Both return null when nothing
        // matches.
        Assert.Equal("Avocado on Toast", pc.GetSkinByName("AvocadoonToast").name);
        Assert.Null(pc.GetSkinByName("Avocado on Toast"));
        Assert.Equal("Avocado on Toast", pc.GetSkinBySkinName("Avocado on Toast").name);
        Assert.Null(pc.GetSkinBySkinName("Nobody"));
    }

    [Fact]
    public void DebugKeyUnlocksEverything()
    {
        GameScene scene = GameScene.Start(debugBuild: true);
        // Five skins are still locked at start. In a debug build, U unlocks all ten and saves the
        // list under UnlockedCharacters.
        Assert.Equal(5, scene.players.NumRemainingCharactersToUnlock());
        Host.PressKey(KeyCode.U);
        Host.Frame();
        Assert.Equal(10, SkinManager.unlockedCharacters.Count);
        Assert.True(scene.players.AllCharactersUnlocked());
        Assert.Contains("Robots", PlayerPrefs.GetString("UnlockedCharacters"));
    }

    [Fact]
    public void UnlockDrawsFromTheTierAndEquipNowConfirms()
    {
        GameScene scene = GameScene.Start();
        PlayerController pc = scene.players;
        // The only common is 1, so Frogs is drawn and revealed, with both player models shown as
        // rewards. EquipNow equips it, adds one to RoundsPlayed, saves the unlock, removes it from
        // commons and hides the reveal. Removing 2 as well leaves 3 of the 5.
        pc.Unlock(RarityLevel.COMMON, true);
        Assert.True(scene.reveal.activeSelf);
        Assert.Equal("Frogs", Host.Find("RevealName").GetComponent<Text>().text);
        Assert.Equal(new[] { "Frogs1(Clone)", "Frogs2(Clone)" }, Host.Find("RewardMeshes").GetComponentsInChildren<MeshRenderer>().Select(r => r.transform.parent.name));
        int rounds = PlayerPrefs.GetInt("RoundsPlayed");
        Host.Click("EquipNow");
        Assert.Equal(1, PlayerController.currentSkin);
        Assert.Equal(rounds + 1, PlayerPrefs.GetInt("RoundsPlayed"));
        Assert.Contains("Frogs", PlayerPrefs.GetString("UnlockedCharacters"));
        Assert.Empty(pc.commons);
        Assert.False(scene.reveal.activeSelf);
        pc.RemoveCharacterFromUnlockables(2);
        Assert.Equal(3, pc.NumRemainingCharactersToUnlock());
    }

    [Fact]
    public void EmptyTiersFallBack()
    {
        PlayerController pc = GameScene.Start().players;
        // Overwrites all four tier lists, unlocks without a reveal, and returns the name of the
        // skin at CharacterReroll.Id, the id that was drawn.
        string Drawn(RarityLevel level, int[] commons, int[] uncommons, int[] rares, int[] epics)
        {
            pc.commons = commons.ToList(); pc.uncommons = uncommons.ToList(); pc.rares = rares.ToList(); pc.epics = epics.ToList();
            pc.Unlock(level, false);
            return pc.skinInfo[CharacterReroll.Id].name;
        }
        int[] none = new int[0];
        // When the requested tier is empty, another tier is used. Where the tiers on both sides
        // have entries, the drawn skin comes from the lower one: Frogs for UNCOMMON, Lizards for
        // RARE. With no lower tier it comes from the higher one: Lizards for COMMON, Pandas for
        // UNCOMMON. A duplicated epic id still draws Dragons.
        Assert.Equal("Lizards", Drawn(RarityLevel.COMMON, none, new[] { 2 }, none, none));
        Assert.Equal("Frogs", Drawn(RarityLevel.UNCOMMON, new[] { 1 }, none, new[] { 3 }, none));
        Assert.Equal("Pandas", Drawn(RarityLevel.UNCOMMON, none, none, new[] { 3 }, none));
        Assert.Equal("Lizards", Drawn(RarityLevel.RARE, none, new[] { 2 }, none, new[] { 7 }));
        Assert.Equal("Dragons", Drawn(RarityLevel.RARE, none, none, none, new[] { 7, 7 }));
        Assert.Equal("Frogs", Drawn(RarityLevel.RARE, new[] { 1 }, none, none, none));
        Assert.Equal("Pandas", Drawn(RarityLevel.EPIC, none, none, new[] { 3 }, none));
        // The FPP window never ran: a last epic counts as none, and Croczilla is never drawn.
        Assert.Equal("Pandas", Drawn(RarityLevel.EPIC, none, none, new[] { 3 }, new[] { 7 }));
        // Repeating the draw 20 times checks that Dragons (7) is picked every time and id 6 never
        // is.
        for (int i = 0; i < 20; i++)
            Assert.Equal("Dragons", Drawn(RarityLevel.EPIC, none, none, none, new[] { 6, 7 }));
    }

    [Fact]
    public void SavedUnlocksComeBackAfterARestart()
    {
        // Both starts share one temporary prefs file. Unlocking Pandas twice stores it only once,
        // and after the restart Pandas (3) is gone from the rares list.
        string prefs = Path.GetTempFileName();
        GameScene.Start(prefs);
        SkinManager.UnlockChar("Pandas");
        SkinManager.UnlockChar("Pandas");
        SkinManager.SavePurchases();
        PlayerController pc = GameScene.Start(prefs).players;
        File.Delete(prefs);
        Assert.Equal(new[] { "Monkeys", "Pandas" }, SkinManager.unlockedCharacters);
        Assert.Empty(pc.rares);
    }
}
