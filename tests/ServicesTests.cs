/*
 * Covers the main menu's promo list, coin purchases through Billing, and their backup to a
 * PlayGamesPlatform saved game. The promo tests wait with Until because the list is read off the
 * frame thread. The cloud tests write or read the saved-game file at
 * PlayGamesPlatform.SavedGamePath. They use NewProcess with cleared or preset PlayerPrefs to act
 * as a fresh run of the game. Billing.Store is static and is set before the scene loads.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ServicesTests : GameTest
{
    /// <summary>The store answering paid, as only a test may.</summary>
    public class PaidStore : IStore
    {
        /// <summary>
        /// The callback runs synchronously with true, so the purchase completes inside the click.
        /// </summary>
        public void Purchase(string productId, Action<bool> paid) { paid(true); }
    }

    /// <summary>
    /// Transform.Find also reaches inactive children, unlike GameObject.Find, so the content is
    /// found even while the promo panel is hidden.
    /// </summary>
    static Transform PromoContent { get { return GameObject.Find("Canvas").transform.Find("Promo/Content"); } }

    /// <summary>Runs frames until the condition holds (the promo file is read off the frame thread).</summary>
    static void Until(Func<bool> done)
    {
        // The loop makes at most 200 tries of a 10 ms sleep plus one frame, about 2 s of wall
        // time. It returns silently, so the caller's assertions report a condition that never
        // held.
        for (int i = 0; i < 200 && !done(); i++) { Thread.Sleep(10); Engine.Step(Engine.FrameTime); }
    }

    void LoadMenuWithPromo()
    {
        Load("MainMenu");
        Until(() => PromoContent.childCount > 0);
    }

    static void WriteCloudSave(byte[] data)
    {
        // The directory is created first because File.WriteAllBytes does not create missing
        // folders.
        string path = PlayGamesPlatform.SavedGamePath("AutosavedTheVikings");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, data);
    }

    [Fact]
    public void PromoCanvasShowsTheGamesScrollsThemAndATapOpensTheStore()
    {
        LoadMenuWithPromo();
        Host.Click("Canvas/PromoToggle");
        Assert.Equal("The Stickman Ninja", Text("Canvas/Promo/Name"));
        // 4 s of frames lets the list scroll on to its next entry, whose name then shows.
        Engine.Step(4f);
        Assert.Equal("The Stickman Wizard", Text("Canvas/Promo/Name"));
        Host.Click("Canvas/Promo/Content/com.GalvaTro.TheStickmanWizard");
        // A tap opens the market URL built from the entry's package id, read here through
        // Application.LastOpenedURL.
        Assert.Equal("market://details?id=com.GalvaTro.TheStickmanWizard", Application.LastOpenedURL);
        Host.Click("Canvas/PromoToggle");
        Assert.Equal("Canvas/Promo: not active", Host.Show("Canvas/Promo", null));
    }

    [Fact]
    public void ADraggedPromoListSnapsToASlotAndScrollsBackFromTheEnd()
    {
        LoadMenuWithPromo();
        Host.Click("Canvas/PromoToggle");
        Transform content = Host.Find("Canvas/Promo/Content").transform;
        // The list moves 300 up with the finger, then snaps to the nearer slot.
        Host.Command("drag Canvas/Promo/Content 640 200 640 500");
        // The content ends 300 higher at 380, so it started at 80. Releasing clears the down flag,
        // and within 3.6 s the content settles at the 190 slot, whose name then shows.
        Assert.Equal(380f, content.localPosition.y);
        Assert.False(contentController.Instance.down);
        Engine.Step(3.6f);
        Assert.Equal(190f, content.localPosition.y);
        Assert.Equal("The Stickman Wizard", Text("Canvas/Promo/Name"));
    }

    [Fact]
    public void AMissingPromoListShowsNoGames()
    {
        Engine.LoadScene("MainMenu");
        // The URL is pointed at a file that does not exist, right after loading and before any
        // frame runs. The read fails, logs an "ERROR: promo" line and builds no entries.
        Promo.PromoModule.instance.UrlJson = new Uri(Path.Combine(dataPath, "none.json")).AbsoluteUri;
        Until(() => log.Any(l => l.StartsWith("ERROR: promo")));
        Assert.Contains(log, l => l.StartsWith("ERROR: promo"));
        Assert.Equal(0, PromoContent.childCount);
    }

    [Fact]
    public void BoughtCoinsAreSavedInTheCloudAndRestoredAfterAReinstall()
    {
        Billing.Store = new PaidStore();
        Load("MainMenu");
        Engine.Step(1f);
        Host.Click("Canvas/MainPanel/Shop");
        Host.Click("Canvas/ShopPanel/CoinPacks/Buy1000");
        Assert.Equal("1000", Text("Canvas/Coins"));
        Assert.Equal(1000, PlayerPrefs.GetInt("money_count"));
        // The save keeps the time played so far.
        TimeSpan played = TimeSpan.MinValue;
        // Opening the autosave slot reads back what the purchase wrote. Its played time lies
        // between 1.1 and 1.3 s, close to the second stepped before buying.
        PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution("AutosavedTheVikings", DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime, (status, save) => played = save.TotalTimePlayed);
        Assert.InRange(played.TotalSeconds, 1.1, 1.3);

        // Clearing all prefs and starting a new process acts as a reinstall, so the 1000 coins can
        // only come back from the cloud save. NoAds stays hidden as well.
        PlayerPrefs.DeleteAll();
        NewProcess();
        Load("MainMenu");
        Engine.Step(1f);
        Assert.Equal(1000, PlayerPrefs.GetInt("money_count"));
        Assert.Equal("Canvas/MainPanel/NoAds: not active", Host.Show("Canvas/MainPanel/NoAds", null));
    }

    [Fact]
    public void ACloudSaveGivesOnlyTheBoughtCoinsMissingHereAndTurnsAdsOff()
    {
        // The cloud holds 1500 against 1000 in local_savedCoins, with a balance of 200, so only
        // the 500 difference is added: 200 + 500 = 700. The second run adds nothing more, so the
        // difference is not paid twice.
        WriteCloudSave(new byte[] { 1, (byte)'A' }.Concat(BitConverter.GetBytes(1500f)).ToArray());
        PlayerPrefs.SetFloat("local_savedCoins", 1000f);
        PlayerPrefs.SetInt("money_count", 200);
        NewProcess();
        Load("MainMenu");
        Engine.Step(1f);
        Assert.Equal(700, PlayerPrefs.GetInt("money_count"));
        Assert.Equal("Canvas/MainPanel/NoAds: not active", Host.Show("Canvas/MainPanel/NoAds", null));

        NewProcess();
        Load("MainMenu");
        Engine.Step(1f);
        Assert.Equal(700, PlayerPrefs.GetInt("money_count"));
    }

    [Fact]
    public void AnUnpaidPurchaseGivesNothingAndWritesNoSave()
    {
        Load("MainMenu");
        Engine.Step(1f);
        Host.Click("Canvas/MainPanel/Shop");
        Host.Click("Canvas/ShopPanel/CoinPacks/Buy1000");
        // With the default store the purchase is not paid. Money stays 0, no save file is written,
        // and the refusal is logged.
        Assert.Equal(0, PlayerInventory.money_count);
        Assert.False(File.Exists(PlayGamesPlatform.SavedGamePath("AutosavedTheVikings")));
        Assert.Contains("Billing: coins_1000 not paid", log);
    }
}
