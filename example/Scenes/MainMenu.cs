using UnityEngine;
using UnityEngine.UI;

// Scene "MainMenu": inventory and statistics loading, the main panel with the No-Ads button and the GDPR
// toggles, and the lifetime statistics.
public static partial class Host
{
    static void RegisterMainMenu()
    {
        Engine.RegisterScene("MainMenu", () =>
        {
            Persistent();
            MainCamera();
            Add<LoadInventory>("LoadInventory");
            Transform canvas = Go("Canvas", null, typeof(Canvas)).transform;

            GameObject mainPanel = Go("MainPanel", canvas);
            GameObject shopPanel = Go("ShopPanel", canvas);
            shopPanel.SetActive(false);
            Scene0Controller scene0 = Add<Scene0Controller>("Scene0Controller");
            scene0.main_Panel = mainPanel;
            scene0.shop_panel = shopPanel;

            GameObject gdpr = Go("GDPR", canvas);
            MainMenu menu = Add<MainMenu>("MainMenu");
            menu.toggle_AdMob = Add<Toggle>("AdMob", gdpr.transform);
            menu.toggle_GoogleAnl = Add<Toggle>("GoogleAnl", gdpr.transform);
            Button("Submit", gdpr.transform, menu.SubmitButton);
            GameObject noAds = Button("NoAds", mainPanel.transform, menu.Click_Button_No_Ads).gameObject;
            typeof(MainMenu).GetField("No_Ads", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(menu, noAds);
            Button("Exit", mainPanel.transform, menu.Exit);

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

            BuildShop(canvas, shopPanel);
            BuildMenuServices(canvas);
            BuildMenuDuel();
        });
    }

    // The shop panels (Scenes/Shop.cs), the services' objects (Scenes/Services.cs), the background duel (Scenes/MenuDuel.cs).
    static partial void BuildShop(Transform canvas, GameObject shopPanel);
    static partial void BuildMenuServices(Transform canvas);
    static partial void BuildMenuDuel();
}
