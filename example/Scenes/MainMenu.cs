/*
 * Builds two scenes by pairing each scene name with a construction lambda through
 * Engine.RegisterScene. "MainMenu" creates the camera, music, click sound and panels, then hands
 * those objects to the components that use them: Scene0Controller, MainMenu, the statistics,
 * settings, social, rating and escape handlers. Objects are created before the components that
 * reference them, and the shop, services and duel builders run last, once the canvas and shop
 * panel exist. "level0" makes one button per game, and each button plays the click sound and then
 * loads that game's scene.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

// Scene "MainMenu": inventory and statistics loading, the main panel with the No-Ads button and the GDPR
// toggles, the lifetime statistics, settings, rating, other apps, remote flags, Escape and exit.
// Scene "level0": the scene between the menu and the games (one button a game), left with Escape.
public static partial class Host
{
    /// <summary>CheckValue's UrlJson (an Inspector setting): the remote flags, a file of this machine.</summary>
    public static string CheckValueUrl = new Uri(Path.Combine(AppContext.BaseDirectory, "CheckValue.json")).AbsoluteUri;

    /// <summary>The click sound that buttons play before a scene load or quit (0.3 s).</summary>
    static ButtonSound ClickSound()
    {
        // The AudioSource and the ButtonSound component share one GameObject, and ButtonSound
        // plays through the source it is given.
        AudioSource click = Add<AudioSource>("ButtonSound");
        // Each call makes a new clip and source, so each scene that calls this gets its own click
        // sound.
        click.clip = new AudioClip { length = 0.3f };
        ButtonSound sound = click.gameObject.AddComponent<ButtonSound>();
        sound.audio = click;
        return sound;
    }

    static void RegisterMainMenu()
    {
        // The whole menu is built inside this lambda, so every object below belongs to that
        // scene's construction.
        Engine.RegisterScene("MainMenu", () =>
        {
            Persistent();
            Camera cam = MainCamera();
            CameraController cameraController = cam.gameObject.AddComponent<CameraController>();
            cameraController.cam = cam;
            // Two camera colours: white and a light blue (0.6, 0.8, 1).
            cameraController.colors = new[] { Color.white, new Color(0.6f, 0.8f, 1f) };
            Add<LoadInventory>("LoadInventory");
            // UrlJson is set right after Add, pointing CheckValue at the local file URI built from
            // CheckValueUrl.
            Add<CheckValue>("CheckValue").UrlJson = CheckValueUrl;
            AudioSource music = Add<AudioSource>("BackgroundMusic");
            music.loop = true;
            music.Play();
            music.gameObject.AddComponent<BackgroundMusic>().audio = music;
            ButtonSound sound = ClickSound();
            Background background = Add<Background>("Background");
            // Both backgrounds are children of the Background object, so they move and hide with
            // it.
            background.backgrounds = new[] { Go("Background1", background.transform), Go("Background2", background.transform) };
            Transform canvas = Go("Canvas", null, typeof(Canvas)).transform;

            GameObject mainPanel = Go("MainPanel", canvas);
            GameObject shopPanel = Go("ShopPanel", canvas);
            // The shop starts hidden, and Scene0Controller holds both panels to switch between
            // them.
            shopPanel.SetActive(false);
            Scene0Controller scene0 = Add<Scene0Controller>("Scene0Controller");
            scene0.main_Panel = mainPanel;
            scene0.shop_panel = shopPanel;

            GameObject gdpr = Go("GDPR", canvas);
            MainMenu menu = Add<MainMenu>("MainMenu");
            menu.toggle_AdMob = Add<Toggle>("AdMob", gdpr.transform);
            menu.toggle_GoogleAnl = Add<Toggle>("GoogleAnl", gdpr.transform);
            Button("Submit", gdpr.transform, menu.SubmitButton);
            Button("Privacy", gdpr.transform, menu.OpenPrivacePolicy);
            GameObject noAds = Button("NoAds", mainPanel.transform, menu.Click_Button_No_Ads).gameObject;
            // No_Ads is a non-public instance field, so reflection sets it. If the field is
            // renamed, GetField returns null and SetValue throws a NullReferenceException.
            typeof(MainMenu).GetField("No_Ads", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(menu, noAds);
            Button("Exit", mainPanel.transform, menu.Exit);
            // One coins label, over the main panel and the shop.
            Text coins = Label("Coins", canvas);
            coins.gameObject.AddComponent<ShopInventoryPanel>().money_count_text = coins;
            // The Play button restores time (a scene may have left it stopped) and loads after the click sound.
            Button play = Button("Play", mainPanel.transform, menu.Play);
            // Reset is added before the load listener, and listeners run in the order added, so
            // time is restored before the click and load start.
            play.onClick.AddListener(play.gameObject.AddComponent<ResetButton>().Reset);
            play.onClick.AddListener(() => sound.PlaySoundAndLoadScene("level0"));

            Transform stats = Go("Statistics", mainPanel.transform).transform;
            MainMenuStatistics statistics = Add<MainMenuStatistics>("MainMenuStatistics");
            statistics.best_score = Label("BestScore", stats);
            statistics.best_score_2 = Label("BestScore2", stats);
            statistics.headshots = Label("Headshots", stats);
            statistics.headshots_combo = Label("HeadshotsCombo", stats);
            statistics.apples = Label("Apples", stats);
            statistics.arrows = Label("Arrows", stats);
            statistics.accuracy = Label("Accuracy", stats);
            statistics.kills = Label("Kills", stats);
            statistics.deaths = Label("Deaths", stats);
            statistics.money_earned = Label("MoneyEarned", stats);

            GameObject settingsPanel = BuildSettings(canvas, mainPanel);

            SocialButtons social = Add<SocialButtons>("Apps", mainPanel.transform);
            social.app1_bt = Button("App1", social.transform, social.OpenApp1).gameObject;
            social.app2_bt = Button("App2", social.transform, social.OpenApp2).gameObject;
            Button("MoreApps", social.transform, social.bt_MoreApp);

            GameObject rate = Go("RateUsPanel", canvas);
            rate.SetActive(false);
            RateUs rateUs = Add<RateUs>("RateUs");
            rateUs.PanelRateUs = rate;
            Button("RateNow", rate.transform, rateUs.RateNow);
            Button("Later", rate.transform, rateUs.RemindLater);
            Button("Never", rate.transform, rateUs.ForgetIt);

            // ExitScript2 receives every panel it hides or shows when Escape is pressed.
            ExitScript2 escape = Add<ExitScript2>("ExitScript2");
            escape.PlayPanel = mainPanel;
            escape.ShopPanel = shopPanel;
            escape.Privacy_preferences = gdpr;
            escape.StatisticPanel = stats.gameObject;
            escape.SettingsPanel = settingsPanel;
            escape.InfoPanel = Go("InfoPanel", canvas);
            escape.ExitPanel = Go("ExitPanel", canvas);
            // The exit prompt starts hidden and only shows when Escape is pressed.
            escape.ExitPanel.SetActive(false);
            Button("Yes", escape.ExitPanel.transform, sound.PlaySoundAndExitGame);
            // "No" undoes the exit prompt: it clears the escape handler's flag, hides the prompt
            // and shows the main panel and statistics again.
            Button("No", escape.ExitPanel.transform, () => { escape.ResetExitBool(); escape.ExitPanel.SetActive(false); mainPanel.SetActive(true); stats.gameObject.SetActive(true); });

            // These run after everything above, so the canvas and shop panel they receive already
            // exist.
            BuildShop(canvas, shopPanel);
            BuildMenuServices(canvas);
            BuildMenuDuel();
        });

        Engine.RegisterScene("level0", () =>
        {
            Persistent();
            MainCamera();
            // ExitScript handles Escape in this scene.
            Add<ExitScript>("ExitScript");
            ButtonSound sound = ClickSound();
            // The games: single player, the two local duels and the online duel.
            Transform canvas = Go("Canvas", null, typeof(Canvas)).transform;
            // Each pair is a button name and the scene it loads, for example "Vikings" loads
            // "level_tower". Since C# 5 each foreach iteration has its own mode, so each lambda
            // loads its own scene.
            foreach (string[] mode in new[] { new[] { "SinglePlayer", "level1" }, new[] { "Vikings", "level_tower" }, new[] { "Archers", "ArcherDuel" }, new[] { "Online", "Online" } })
                Button(mode[0], canvas, () => sound.PlaySoundAndLoadScene(mode[1]));
        });
    }

    // The shop panels (Scenes/Shop.cs), the services' objects (Scenes/Services.cs), the background duel (Scenes/MenuDuel.cs).
    static partial void BuildShop(Transform canvas, GameObject shopPanel);
    static partial void BuildMenuServices(Transform canvas);
    static partial void BuildMenuDuel();

    /// <summary>The settings panel (opened from the main panel) and GameSettings, which loads the settings at boot.</summary>
    static GameObject BuildSettings(Transform canvas, GameObject mainPanel)
    {
        GameObject panel = Go("SettingsPanel", canvas);
        panel.SetActive(false);
        // The Settings button on the main panel only opens the panel. Closing it is left to the
        // escape handler, which receives this panel as its return value.
        Button("Settings", mainPanel.transform, () => panel.SetActive(true));
        GameSettings settings = Add<GameSettings>("GameSettings");
        settings.sound_img = Button("Sound", panel.transform, settings.Sound).GetComponent<Image>();
        settings.music_img = Button("Music", panel.transform, settings.Music).GetComponent<Image>();
        // The Hand button holds its own text and the Left and Right images as children, all given
        // to GameSettings.
        Transform hand = Button("Hand", panel.transform, settings.PlayerPotision).transform;
        settings.player_potision_text = Label("Text", hand);
        settings.left_img = Add<Image>("Left", hand);
        settings.right_img = Add<Image>("Right", hand);
        // Invitation and AimingTip each get an image and a child text label, for GameSettings to
        // change as the settings toggle.
        Button invitation = Button("Invitation", panel.transform, settings.Button_Invitation);
        settings.invitation_img = invitation.GetComponent<Image>();
        settings.invitation_text = Label("Text", invitation.transform);
        Button tip = Button("AimingTip", panel.transform, settings.AimingTip);
        settings.aiming_tip_img = tip.GetComponent<Image>();
        settings.aiming_tip_text = Label("Text", tip.transform);
        // Only the label of the Background button is kept; ChangeBackground updates it.
        settings.background_text = Label("Text", Button("Background", panel.transform, settings.ChangeBackground).transform);
        // The sprites are new, named Sprite objects with no texture, paired on and off for sound,
        // music, hand and invitation.
        settings.sound_on = new Sprite { name = "sound_on" };
        settings.sound_off = new Sprite { name = "sound_off" };
        settings.music_on = new Sprite { name = "music_on" };
        settings.music_off = new Sprite { name = "music_off" };
        settings.player_potision_spr = new Sprite { name = "hand" };
        settings.player_potision_empty_spr = new Sprite { name = "no_hand" };
        settings.invitation_spr_on = new Sprite { name = "invitation_on" };
        settings.invitation_spr_off = new Sprite { name = "invitation_off" };
        // Only one aiming-tip sprite is set, unlike the on and off pairs above.
        settings.aiming_tip_spr_1 = new Sprite { name = "aiming_tip" };
        // The panel is returned so the main menu can pass it to ExitScript2 as SettingsPanel.
        return panel;
    }
}
