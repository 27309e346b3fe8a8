/*
 * Drives the MainMenu shop for bows, axe packs, shields, special arrows and skills. Each test
 * checks the coin text, the preview figure and the PlayerPrefs keys. Open seeds the balance and
 * calls Restart, which starts a new process, loads the menu and taps Shop. Calling Restart again
 * within a test shows what survives a fresh run. All paths are relative to S, and Worn and Icon
 * read sprite names from the figure's renderers and the panel's images.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    const string S = "Canvas/ShopPanel/";

    /// <summary>Starts the program with a saved balance (and any other saved prefs), then taps the menu's Shop button.</summary>
    void Open(int coins)
    {
        PlayerPrefs.SetInt("money_count", coins);
        Restart();
    }

    void Restart()
    {
        // NewProcess before loading makes the scene read the prefs as a new run would.
        NewProcess();
        Load("MainMenu");
        Host.Click("Canvas/MainPanel/Shop");
    }

    static void Tap(string path) { Host.Click(S + path); }
    static bool Active(string path) { return GameObject.Find(S + path) != null; }
    /// <summary>The sprite a renderer of the preview figure shows (the figure's parts may be hidden by its animation).</summary>
    static string Worn(string part) { return Host.Find(S + "Player").transform.Find(part).GetComponent<SpriteRenderer>().sprite.name; }
    /// <summary>
    /// Returns null for an image without a sprite, as a cleared battle slot has.
    /// </summary>
    static string Icon(string path) { Sprite s = Host.Find(S + path).GetComponent<Image>().sprite; return s == null ? null : s.name; }

    [Fact]
    public void BowIsBoughtEquippedOnTheFigureAndKeptAfterRestart()
    {
        Open(500);
        Assert.Equal("500", Text("Canvas/Coins"));
        // The two buys together cost 300 (500 → 200). The figure wears bow 1 until Equip on slot 2
        // switches it to bow 2.
        Tap("BowsPanel/Bows/Slot_2/Buy");
        Tap("BowsPanel/Bows/Slot_1/Buy");
        Assert.Equal("200", Text("Canvas/Coins"));
        Assert.Equal("bow_1", Worn("Bow"));
        Tap("BowsPanel/Bows/Slot_2/Equip");
        Assert.Equal("bow_2", Worn("Bow"));

        // After the restart, the balance and the equipped bow 2 persist, and slot 1 offers Equip
        // instead of Buy.
        Restart();
        Assert.Equal("200", Text("Canvas/Coins"));
        Assert.Equal("bow_2", Worn("Bow"));
        Assert.False(Active("BowsPanel/Bows/Slot_1/Buy"));
        Assert.True(Active("BowsPanel/Bows/Slot_1/Equip"));
    }

    [Fact]
    public void AxePacksFillBattleSlotsTwoAndThreeAndAClearedSlotStaysClearAfterRestart()
    {
        Open(1000);
        // Two 5-packs of axe 2 make X10. With one pack each of axes 3 and 4, the four packs cost
        // 550 in all (1000 → 450).
        Tap("AxePanel/Axes/Slot_2/Pack_5");
        Tap("AxePanel/Axes/Slot_2/Pack_5");
        Assert.Equal("X10", Text(S + "AxePanel/Axes/Slot_2/Count"));
        Tap("AxePanel/Axes/Slot_3/Pack_5");
        Tap("AxePanel/Axes/Slot_4/Pack_5");
        Assert.Equal("450", Text("Canvas/Coins"));
        Assert.Equal("Axes2", Icon("AxePanel/Slot2/Axe"));
        Assert.Equal("Axes3", Icon("AxePanel/Slot3/Axe"));
        Assert.Equal("axe_3", Worn("Axe"));   // both slots taken: axe 4 stays out
        Assert.Equal("axe_3", Host.Find(S + "Player").GetComponent<PlayerAimingSpear>().spear_bullet.name);
        // Clear empties battle slot 2's icon, and it stays empty after the restart while axe 4
        // keeps its count of 5. Equipping axe 4 then fills the free slot 2 and saves id 4.
        Tap("AxePanel/Slot2/Clear");
        Assert.Null(Icon("AxePanel/Slot2/Axe"));

        Restart();
        Assert.Null(Icon("AxePanel/Slot2/Axe"));
        Assert.Equal("Axes3", Icon("AxePanel/Slot3/Axe"));
        Assert.Equal("X5", Text(S + "AxePanel/Axes/Slot_4/Count"));
        Tap("AxePanel/Axes/Slot_4/Equip");
        Assert.Equal("Axes4", Icon("AxePanel/Slot2/Axe"));
        Assert.Equal(4, PlayerPrefs.GetInt("current_axe_slot2_id"));
    }

    [Fact]
    public void ShieldIsBoughtWornOnTheFigureAndKeptAfterRestart()
    {
        // Best score 100 opens shield 3. Buying it costs 300 (400 → 100) and puts an unrotated
        // clone of its prefab as the first child of the figure's ShieldController.
        PlayerPrefs.SetInt("best_score", 100);
        Open(400);
        Tap("ShieldsPanel/Shields/Slot_3/Buy");
        Assert.Equal("100", Text("Canvas/Coins"));
        Assert.Equal("shield_3(Clone)", Host.Find(S + "Player/ShieldController").transform.GetChild(0).name);
        Assert.Equal(Quaternion.identity, Host.Find(S + "Player/ShieldController").transform.GetChild(0).localRotation);

        Restart();
        Assert.Equal("shield_3(Clone)", Host.Find(S + "Player/ShieldController").transform.GetChild(0).name);
        Assert.False(Active("ShieldsPanel/Shields/Slot_3/Buy"));
    }

    [Fact]
    public void ShieldLocksFollowBestScoreApplesAndHeadshotsAndAnOwnedShieldStaysOpen()
    {
        // Each lock reads a saved statistic: best score, total apples or total headshots. Slot 3
        // still shows 60 of 100, and slot 7 shows 10 of 50, so both stay locked. Slot 4 is set as
        // owned through shield_4, so it opens regardless of its 200 requirement.
        PlayerPrefs.SetInt("best_score", 60);
        PlayerPrefs.SetInt("total_apples_count", 20);
        PlayerPrefs.SetInt("total_headshots_count", 10);
        PlayerPrefs.SetInt("shield_4", 1);
        Open(5000);
        Assert.False(Active("ShieldsPanel/Shields/Slot_2/Lock"));          // best score 50
        Assert.Equal("Best score: 60/100", Text(S + "ShieldsPanel/Shields/Slot_3/Lock"));
        Assert.False(Active("ShieldsPanel/Shields/Slot_3/Buy"));
        Assert.False(Active("ShieldsPanel/Shields/Slot_4/Lock"));          // 200, but owned
        Assert.False(Active("ShieldsPanel/Shields/Slot_5/Lock"));          // 20 apples
        Assert.False(Active("ShieldsPanel/Shields/Slot_6/Lock"));          // 10 headshots
        Assert.Equal("Make 10/50", Text(S + "ShieldsPanel/Shields/Slot_7/Lock"));
        Assert.True(Active("ShieldsPanel/Shields/Slot_7/Locked"));
    }

    [Fact]
    public void SpecialArrowsFillTheTwoWeaponSlotsAndAreKeptAfterRestart()
    {
        Open(1000);
        // The buys fill the two weapon slots in order, so arrow 3 gets none. Deleting slot 1 frees
        // it for arrow 3's Equip, and all this takes the balance from 1000 to 820.
        Tap("ArrowPanel/Arrow_1/Buy");
        Tap("ArrowPanel/Arrow_2/Buy");
        Tap("ArrowPanel/Arrow_3/Buy");
        Assert.Equal("x 5", Text(S + "ArrowPanel/Arrow_3/Count"));
        Assert.Equal("weapon_1", Icon("ArrowPanel/Slot_1"));
        Assert.Equal("weapon_2", Icon("ArrowPanel/Slot_2"));   // no slot left for arrow 3
        Tap("ArrowPanel/Slot_1/Delete");
        Assert.Equal("empty_slot", Icon("ArrowPanel/Slot_1"));
        Tap("ArrowPanel/Arrow_3/Equip");
        Assert.Equal("820", Text("Canvas/Coins"));

        // After the restart the slot order, each slot's Delete button and the bought count of 5
        // all persist.
        Restart();
        Assert.Equal("weapon_3", Icon("ArrowPanel/Slot_1"));
        Assert.Equal("weapon_2", Icon("ArrowPanel/Slot_2"));
        Assert.Equal("x 5", Text(S + "ArrowPanel/Arrow_1/Count"));
        Assert.True(Active("ArrowPanel/Slot_1/Delete"));
    }

    [Fact]
    public void SkillIsBoughtShownOnTheFigureAndKeptAfterRestart()
    {
        Open(600);
        // Skill 1 shows no Equip before skill 0 is bought. After the buys the balance is 100 (600
        // → 100), and the skill 1 equipped last is what the figure shows after the restart.
        Tap("SkillsPanel/Skill_1/Buy");
        Assert.False(Active("SkillsPanel/Skill_1/Equip"));
        Tap("SkillsPanel/Skill_0/Buy");
        Assert.Equal("skill_0", Icon("Skill"));
        Assert.Equal("100", Text("Canvas/Coins"));
        Tap("SkillsPanel/Skill_1/Equip");

        Restart();
        Assert.Equal("skill_1", Icon("Skill"));
        Assert.True(Active("SkillsPanel/Skill_0/Equip"));
    }

    [Fact]
    public void WithoutEnoughCoinsNothingIsBoughtOrSlotted()
    {
        // A negative saved balance reads as 0 and is written back as 0; the default -1 is not
        // returned, so the key exists. Every buy, pack, equip and skill tap then changes nothing:
        // the keys stay 0, the arrow slot stays empty and the figure keeps bow 0.
        Open(-5);
        Assert.Equal("0", Text("Canvas/Coins"));
        Assert.Equal(0, PlayerPrefs.GetInt("money_count", -1));
        Tap("BowsPanel/Bows/Slot_1/Buy");
        Tap("AxePanel/Axes/Slot_1/Pack_5");
        Tap("ShieldsPanel/Shields/Slot_1/Buy");
        Tap("ArrowPanel/Arrow_1/Buy");
        Tap("ArrowPanel/Arrow_1/Equip");
        Tap("SkillsPanel/Skill_0/Buy");
        Assert.Equal("0", Text("Canvas/Coins"));
        foreach (string key in new[] { "bow_1", "axe_1", "shield_1", "weapon_count_1", "weapon_slots_1", "protective_skill_0" })
            Assert.Equal(0, PlayerPrefs.GetInt(key));
        Assert.Equal("empty_slot", Icon("ArrowPanel/Slot_1"));
        Assert.Equal("bow_0", Worn("Bow"));
    }

    [Fact]
    public void ShopGridsFitTheirSlotsAndTheIconPreviewShowsEachIcon()
    {
        Open(0);
        // AutoGridLayout sets the bow grid's cells to 110 × 150. The skills icon preview holds 6
        // children, and icon3 shows skill_3.
        Assert.Equal(new Vector2(110f, 150f), Host.Find(S + "BowsPanel/Bows").GetComponent<AutoGridLayout>().cellSize);
        Assert.Equal(6, Host.Find(S + "SkillsPanel/Icons").transform.childCount);
        Assert.Equal("skill_3", Icon("SkillsPanel/Icons/icon3"));
    }
}
