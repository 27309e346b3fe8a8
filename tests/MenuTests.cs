/*
 * Checks the main menu and the scenes around it, driven by clicks and Escape through the host.
 * Saved PlayerPrefs and files carry across NewProcess, which lets the tests check what a later
 * start restores. The clock is stepped explicitly, so delayed scene changes and quits can be
 * checked just before and after they happen. Remote flags come from a file URL written into the
 * test's data folder, polled with StepUntil. Host.CheckValueUrl is static, so the class saves its
 * first value and restores it after each test.
 */
using System;
using System.IO;
using System.Threading;
using Assets.All_Scripts;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest, IDisposable
{
    /// <summary>
    /// This is read once, when the class is first used, before any test has changed the URL.
    /// </summary>
    static readonly string shippedFlags = Host.CheckValueUrl;

    /// <summary>
    /// The class lists IDisposable again, so this explicit method is what the interface calls. It
    /// restores the URL and then runs the base cleanup, which deletes dataPath and the flags file
    /// with it.
    /// </summary>
    void IDisposable.Dispose()
    {
        Host.CheckValueUrl = shippedFlags;
        Dispose();
    }

    static string Shown(string path) { return Host.Show(path, null); }
    /// <summary>
    /// Host.Show reports state as "path: active" or "path: not active", and this compares against
    /// the first form.
    /// </summary>
    static bool Active(string path) { return Shown(path) == path + ": active"; }
    static void Key() { Host.Command("key Escape"); }

    /// <summary>Into the scene between menu and games, and back with Escape.</summary>
    void VisitMenuAgain()
    {
        // After level0 loads, Escape leads back to the menu within the 0.1 s step.
        Load("level0");
        Key();
        Engine.Step(0.1f);
    }

    /// <summary>Frames until a file read (WWW) has done what it was for.</summary>
    static void StepUntil(Func<bool> done)
    {
        // The loop runs at most 1000 rounds of a 5 ms sleep plus one frame. The sleep gives the
        // background read time to finish between frames. It returns quietly if done never turns
        // true, leaving the failure to the caller's assert.
        for (int i = 0; i < 1000 && !done(); i++)
        {
            Thread.Sleep(5);
            Engine.Step(Engine.FrameTime);
        }
    }

    [Fact]
    public void BootLoadsSavedStatisticsAndShowsTheMenu()
    {
        PlayerPrefs.SetInt("best_score", 42);
        PlayerPrefs.SetInt("money_count", 300);
        // The values saved before the restart are what the boot must show.
        NewProcess();
        Load("MainMenu");
        Assert.Equal("Best score: 42", Text("Canvas/MainPanel/Statistics/BestScore"));
        Assert.Equal("300", Text("Canvas/Coins"));
        Assert.True(Active("Canvas/MainPanel/NoAds"));
    }

    [Fact]
    public void ASecondVisitOfTheMenuLoadsTheListsAnew()
    {
        Load("MainMenu");
        VisitMenuAgain();
        Assert.Equal("MainMenu", Engine.ActiveScene);
        // Exactly 11 bows and 6 axes are expected after two visits.
        Assert.Equal(11, PlayerInventory.bows.Count);
        Assert.Equal(6, PlayerInventory.axe_count.Count);
    }

    [Fact]
    public void NoAdsIsBoughtOnlyWhenPaidAndThenHidesTheButtonForGood()
    {
        Load("MainMenu");
        Host.Click("Canvas/MainPanel/NoAds");
        // With the default store the purchase is only logged as not paid, and the button stays.
        Assert.Contains("Billing: no_ads not paid", log);
        Assert.True(Active("Canvas/MainPanel/NoAds"));
        // Once the store reports payment, the button hides, and it stays hidden after a restart.
        UnityEngine.Purchasing.Billing.Store = new ServicesTests.PaidStore();
        Host.Click("Canvas/MainPanel/NoAds");
        Assert.False(Active("Canvas/MainPanel/NoAds"));
        NewProcess();
        Load("MainMenu");
        Assert.False(Active("Canvas/MainPanel/NoAds"));
    }

    [Fact]
    public void SettingsAreKeptAndAppliedOnTheNextStart()
    {
        PlayerPrefs.SetInt("background_id", 2);
        Load("MainMenu");
        Host.Click("Canvas/MainPanel/Settings");
        foreach (string button in new[] { "Sound", "Music", "Hand", "Invitation", "AimingTip", "Background" })
            Host.Click("Canvas/SettingsPanel/" + button);
        Assert.Equal("False", Host.Show("BackgroundMusic", "isPlaying"));
        Assert.Equal("Background OFF", Text("Canvas/SettingsPanel/Background/Text"));
        Host.Click("Canvas/SettingsPanel/Background");
        // The Background setting cycles. From the saved 2, one click gives OFF and the next gives
        // 1, and that 1 is what the restart shows.
        Assert.Equal("Background 1", Text("Canvas/SettingsPanel/Background/Text"));

        NewProcess();
        Load("MainMenu");
        Assert.Equal("False", Host.Show("BackgroundMusic", "isPlaying"));
        Assert.True(Active("Background/Background1"));
        Assert.False(Active("Background/Background2"));
        // The Hand click switched the hand, and after the restart the camera orientation reads
        // false.
        Assert.False(Status_Scene.Inst.MainCamera_orientation);
        Host.Click("Canvas/MainPanel/Settings");
        Assert.Equal("Right hand", Text("Canvas/SettingsPanel/Hand/Text"));
        Assert.Equal("Aiming Tip", Text("Canvas/SettingsPanel/AimingTip/Text"));
        Assert.StartsWith("invitation_on", Host.Show("Canvas/SettingsPanel/Invitation", "sprite"));
        Assert.StartsWith("sound_off", Host.Show("Canvas/SettingsPanel/Sound", "sprite"));
        Host.Click("Canvas/MainPanel/Play");
        // Sound was switched off, so the button sound stays silent on Play.
        Assert.Equal("False", Host.Show("ButtonSound", "isPlaying"));
    }

    [Fact]
    public void FirstStartTurnsSoundAndMusicOnAndShowsBackgroundOneOrTwo()
    {
        Load("MainMenu");
        Assert.Equal("True", Host.Show("BackgroundMusic", "isPlaying"));
        Assert.True(GlobalVariables.sound && GlobalVariables.player_potision);
        int id = PlayerPrefs.GetInt("background_id");
        Assert.InRange(id, 1, 2);
        Assert.True(Active("Background/Background" + id));
        // 3 - id picks the other of the two backgrounds, 1 or 2.
        Assert.False(Active("Background/Background" + (3 - id)));
        Host.Click("Canvas/MainPanel/Play");
        Assert.Equal("True", Host.Show("ButtonSound", "isPlaying"));
    }

    [Fact]
    public void GdprConsentIsKeptAcrossARestart()
    {
        Load("MainMenu");
        Host.Click("Canvas/GDPR/GoogleAnl");
        Host.Click("Canvas/GDPR/Submit");
        NewProcess();
        Load("MainMenu");
        Assert.True(Host.Find("Canvas/GDPR/GoogleAnl").GetComponent<UnityEngine.UI.Toggle>().isOn);
        Assert.False(Host.Find("Canvas/GDPR/AdMob").GetComponent<UnityEngine.UI.Toggle>().isOn);
        // Consent saved before the restart lets the next menu load send its scene event.
        Assert.Contains("Scene/MainMenu//0", GoogleAnalyticsV4.Events);
    }

    [Fact]
    public void AnalyticsSendsNothingWithoutConsent()
    {
        Load("MainMenu");
        Host.Click("Canvas/MainPanel/NoAds");
        Assert.Empty(GoogleAnalyticsV4.Events);
        Host.Click("Canvas/GDPR/GoogleAnl");
        Host.Click("Canvas/GDPR/Submit");
        Host.Click("Canvas/MainPanel/NoAds");
        Assert.Equal(new[] { "Button/NO_ADS//0" }, GoogleAnalyticsV4.Events);
        Host.Click("Canvas/GDPR/GoogleAnl");
        Host.Click("Canvas/GDPR/Submit");
        Host.Click("Canvas/MainPanel/NoAds");
        // Withdrawing consent sends StopSession and stops the button event from being recorded.
        Assert.Equal(new[] { "Button/NO_ADS//0", "StopSession" }, GoogleAnalyticsV4.Events);
    }

    [Fact]
    public void PlayWaitsForTheClickEscapeBringsBackTheMenuAndExitQuits()
    {
        Load("MainMenu");
        // Time.timeScale is 0 here, yet the scene still changes 0.35 s after the click.
        Time.timeScale = 0f;
        Host.Click("Canvas/MainPanel/Play");
        Assert.Equal("MainMenu", Engine.ActiveScene);
        Engine.Step(0.35f);
        Assert.Equal("level0", Engine.ActiveScene);
        Key();
        Engine.Step(0.1f);
        Assert.Equal("MainMenu", Engine.ActiveScene);
        // The return to the menu is counted once.
        Assert.Equal(1, SELNONO_ScenesLoader.Instance.countSceneMainForRateUs);
        Key();
        Host.Click("Canvas/ExitPanel/Yes");
        // The quit, like Play, only happens after 0.35 s.
        Assert.False(Engine.QuitRequested);
        Engine.Step(0.35f);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void Level0LeadsToEachGame()
    {
        // Each pair names the level0 button and the scene it must open.
        foreach (string[] game in new[] { new[] { "SinglePlayer", "level1" }, new[] { "Vikings", "level_tower" }, new[] { "Archers", "ArcherDuel" }, new[] { "Online", "Online" } })
        {
            Load("MainMenu");
            Host.Click("Canvas/MainPanel/Play");
            Engine.Step(0.35f);
            Host.Click("Canvas/" + game[0]);
            Engine.Step(0.35f);
            Assert.Equal(game[1], Engine.ActiveScene);
        }
    }

    [Fact]
    public void EscapeInTheOnlineLobbyGoesBackToTheMenuAfterTheClick()
    {
        Load("Online");
        Key();
        // Escape does not leave the lobby at once; the menu comes 0.35 s later.
        Assert.Equal("Online", Engine.ActiveScene);
        Engine.Step(0.35f);
        Assert.Equal("MainMenu", Engine.ActiveScene);
    }

    [Fact]
    public void EscapeInTheMenuClosesTheShopThenAsksThenQuits()
    {
        Load("MainMenu");
        Host.Click("Canvas/MainPanel/Shop");
        Key();
        Assert.False(Active("Canvas/ShopPanel"));
        Assert.True(Active("Canvas/MainPanel"));
        Assert.False(Active("Canvas/ExitPanel"));
        Key();
        Assert.True(Active("Canvas/ExitPanel"));
        Assert.False(Active("Canvas/MainPanel"));
        Host.Click("Canvas/ExitPanel/No");
        Assert.True(Active("Canvas/MainPanel/Statistics"));
        // After No, the first Escape only brings the question back, and the second one quits.
        Key();
        Assert.False(Engine.QuitRequested);
        Key();
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void RateNowGivesTheCoinsOnceAndOpensTheStore()
    {
        Load("MainMenu");
        Host.Click("Canvas/MainPanel/Shop");
        // Escape closes the shop, and the rate-us panel of the first menu visit is clicked next.
        Key();
        Host.Click("Canvas/RateUsPanel/RateNow");
        Assert.Equal("market://details?id=com.GalvaTro.TheStickmanVikings", Application.LastOpenedURL);
        // The reward is 1000 coins, kept and not given again after a restart.
        Assert.Equal("1000", Text("Canvas/Coins"));
        Assert.False(Active("Canvas/RateUsPanel"));
        NewProcess();
        Load("MainMenu");
        Assert.False(Active("Canvas/RateUsPanel"));
        Assert.Equal("1000", Text("Canvas/Coins"));
    }

    [Fact]
    public void RemindLaterComesBackEverySecondVisitAndNeverEndsIt()
    {
        Load("MainMenu");
        Assert.True(Active("Canvas/RateUsPanel"));
        Host.Click("Canvas/RateUsPanel/Later");
        // After Later, the next visit has no panel, and the one after shows it again.
        VisitMenuAgain();
        Assert.False(Active("Canvas/RateUsPanel"));
        VisitMenuAgain();
        Host.Click("Canvas/RateUsPanel/Never");
        VisitMenuAgain();
        VisitMenuAgain();
        Assert.False(Active("Canvas/RateUsPanel"));
        // Neither Later nor Never gives any coins.
        Assert.Equal(0, PlayerPrefs.GetInt("money_count"));
    }

    [Fact]
    public void OtherAppsButtonsOpenTheStoreAndGiveTheirCoinsOnce()
    {
        Load("MainMenu");
        // Only App2 is offered at first. After it has been opened, App1 takes its place.
        Assert.False(Active("Canvas/MainPanel/Apps/App1"));
        Host.Click("Canvas/MainPanel/Apps/App2");
        Assert.Equal("market://details?id=com.GalvaTro.TheStickmanWizard", Application.LastOpenedURL);
        Assert.Equal("999", Text("Canvas/Coins"));
        Assert.False(Active("Canvas/MainPanel/Apps/App2"));
        NewProcess();
        Load("MainMenu");
        Assert.False(Active("Canvas/MainPanel/Apps/App2"));
        Host.Click("Canvas/MainPanel/Apps/App1");
        // Each app button gives 999 coins once: 999 + 999 = 1998. After both have been used,
        // neither is shown.
        Assert.Equal("1998", Text("Canvas/Coins"));
        NewProcess();
        Load("MainMenu");
        Assert.False(Active("Canvas/MainPanel/Apps/App1") || Active("Canvas/MainPanel/Apps/App2"));
    }

    string Flags(bool button1, bool button4)
    {
        string file = Path.Combine(dataPath, "flags.json");
        // Every call overwrites the same flags.json with the two booleans and returns its file
        // URL.
        File.WriteAllText(file, "{\"fields\":[{\"SendLogPressButton1\":" + (button1 ? "true" : "false") + ",\"SendLogPressButton4\":" + (button4 ? "true" : "false") + "}]}");
        return new Uri(file).AbsoluteUri;
    }

    [Fact]
    public void RemoteFlagsAreFetchedAtMostOnceADayAndKept()
    {
        Host.CheckValueUrl = Flags(true, false);
        Load("MainMenu");
        StepUntil(() => CheckValue._is_pressButton1);
        Assert.True(CheckValue._is_pressButton1);
        // The file changes before the restart, yet the saved values stay, since no new fetch is
        // made on the same day.
        Flags(false, true);
        NewProcess();
        Load("MainMenu");
        StepUntil(() => CheckValue._is_pressButton1);
        Assert.True(CheckValue._is_pressButton1);
        Assert.False(CheckValue._is_pressButton4);
    }

    [Fact]
    public void AFailedFetchIsRetriedAMinuteLater()
    {
        // The URL points at flags.json before it exists, so the first fetch fails and logs an
        // error starting "ERROR: value".
        Host.CheckValueUrl = new Uri(Path.Combine(dataPath, "flags.json")).AbsoluteUri;
        Load("MainMenu");
        StepUntil(() => log.Exists(l => l.StartsWith("ERROR: value")));
        Flags(false, true);
        Engine.Step(55f);
        // At 55 s the retry has not come yet; after 60 s it reads the new file and saves the fetch
        // date.
        Assert.False(CheckValue._is_pressButton4);
        Engine.Step(5f);
        StepUntil(() => CheckValue._is_pressButton4);
        Assert.True(CheckValue._is_pressButton4);
        Assert.True(PlayerPrefs.HasKey("DateCheckValue"));
    }
}
