/*
 * Builds the main menu's shop UI and its preview figure from code. The Sprites, Grid and ShopSlot
 * helpers make sprite arrays, sized grids and slots whose child order the panels rely on.
 * BuildShop adds a Shop button that swaps MainPanel for the shop panel. It then assembles the
 * preview figure, whose aiming, weapon and equipment components share the same child transforms
 * and renderers. Finally it builds the bow, axe, shield, arrow and skill panels. Each panel gets
 * the shared EquipOnPlayer, then price and lock arrays whose entries pair with slots by index.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The shop of scene "MainMenu": the bow, axe, shield, arrow and skill panels, the preview figure.
// The prefabs that the shop and the games load by path (axes, spears, shields, helmets) are registered once, with
// level1's (Scenes/Level1.cs).
public static partial class Host
{
    static Sprite[] Sprites(string name, int count)
    {
        // This loads "Sprites/" + name + i for i from 0 to count - 1. For example, Sprites("bow_",
        // 11) gives bow_0 to bow_10. Resources.Load returns null for a missing sprite, which
        // leaves a null entry.
        return Enumerable.Range(0, count).Select(i => Resources.Load<Sprite>("Sprites/" + name + i)).ToArray();
    }

    /// <summary>A shop slot "Slot_N": 0 name, 1 Image, 2 Count, 3 buy button (1 = price), 4 Equip, 5 lock text, 6 lock overlay.</summary>
    static GameObject ShopSlot(Transform grid, int i, string buyName, Action<Button> buy, Action<Button> equip)
    {
        Transform slot = Go("Slot_" + i, grid, typeof(Image)).transform;
        Label("Name", slot);
        // The sprite path comes from the grid's name plus the slot index. For example, slot 3 of
        // grid "Bows" loads "Sprites/Bows3".
        Add<Image>("Image", slot).sprite = Resources.Load<Sprite>("Sprites/" + grid.name + i);
        Label("Count", slot);
        // b and e are declared before their buttons so the click lambdas can capture them. At
        // click time they already hold the created buttons, and those buttons are passed to buy
        // and equip.
        Button b = null, e = null;
        b = Button(buyName, slot, () => buy(b));
        Add<Image>("Coin", b.transform);
        Label("Price", b.transform);
        e = Button("Equip", slot, () => equip(e));
        Label("Lock", slot);
        Add<Image>("Locked", slot);
        return slot.gameObject;
    }

    static Transform Grid(string name, Transform parent, int slots)
    {
        AutoGridLayout grid = Go(name, parent, typeof(RectTransform)).AddComponent<AutoGridLayout>();
        // Width is 110 per slot at a fixed height of 150. For example, 11 slots give 1210 by 150.
        grid.rectTransform.sizeDelta = new Vector2(110f * slots, 150f);
        return grid.transform;
    }

    static partial void BuildShop(Transform canvas, GameObject shopPanel)
    {
        Transform shop = shopPanel.transform;
        GameObject mainPanel = canvas.Find("MainPanel").gameObject;
        // Clicking Shop hides the main panel and shows the shop panel.
        Button("Shop", mainPanel.transform, () => { mainPanel.SetActive(false); shopPanel.SetActive(true); });

        // The preview figure.
        Transform fig = Go("Player", shop, typeof(Animator), typeof(PlayerAimingBow), typeof(PlayerAimingSpear), typeof(PlayerWeaponController_0)).transform;
        PlayerAimingBow aimBow = fig.GetComponent<PlayerAimingBow>();
        PlayerAimingSpear aimSpear = fig.GetComponent<PlayerAimingSpear>();
        PlayerWeaponController_0 weapons = fig.GetComponent<PlayerWeaponController_0>();
        weapons.anim = aimSpear.anim = fig.GetComponent<Animator>();
        weapons.spear_to_bow_anim = new AnimationClip { length = 0.3f };
        weapons.head = aimBow.head = aimSpear.head = Go("Head", fig).transform;
        weapons.body = aimSpear.body = Go("Body", fig).transform;
        weapons.bow = Go("Bow", fig, typeof(SpriteRenderer));
        weapons.arrow = aimBow.arrow = aimSpear.arrow = Go("Arrow", fig);
        weapons.spear = aimSpear.spear = Go("Spear", fig, typeof(SpriteRenderer));
        weapons.R_arm_spr_rnd = aimBow.R_arm_spr_rnd = Add<SpriteRenderer>("RArm", fig);
        aimBow.R_arm = weapons.R_arm_spr_rnd.transform;
        // One RArmPart transform is shared by the bow's arm part and both of the spear's arm
        // fields.
        aimBow.R_arm_part = aimSpear.r_arm_part = aimSpear.r_arm_rotate = Go("RArmPart", aimBow.R_arm).transform;
        aimBow.L_arm = aimBow.L_arm_part = Go("LArm", fig).transform;
        aimBow.bow = weapons.bow.transform;
        aimBow.bow_point = Go("BowPoint", aimBow.bow).transform;
        aimBow.bowstring = Add<LineRenderer>("Bowstring", aimBow.bow);
        aimSpear.shieldController = Go("ShieldController", fig);

        EquipOnPlayer equip = fig.gameObject.AddComponent<EquipOnPlayer>();
        equip.player_head = aimBow.head;
        equip.snow = Engine.Asset(() => Go("Snow"));
        // The sprite counts match the shop: 11 bows, 6 axes, and 12 spears with 12 blades.
        equip.bows = Sprites("bow_", 11);
        equip.player_bow_spr_rnd = weapons.bow.GetComponent<SpriteRenderer>();
        equip.axes = Sprites("axe_", 6);
        equip.player_axe_spr_rnd = Add<SpriteRenderer>("Axe", fig);
        equip.spears = Sprites("spear_", 12);
        equip.player_spear_spr_rnd = weapons.spear.GetComponent<SpriteRenderer>();
        equip.spears_blade = Sprites("blade_", 12);
        equip.player_spears_blade_spr_rnd = Add<SpriteRenderer>("Blade", weapons.spear.transform);
        equip.current_skill = Add<Image>("Skill", shop);
        equip.skill_sprites = Sprites("skill_", 6);
        equip.player_aiming_spear_0 = aimSpear;
        // The second equip component reuses the first one's head, bow sprites and bow renderer
        // rather than building its own.
        EquipOnPlayer1 equip1 = fig.gameObject.AddComponent<EquipOnPlayer1>();
        equip1.player_head = equip.player_head;
        equip1.bows = equip.bows;
        equip1.player_bow_spr_rnd = equip.player_bow_spr_rnd;

        // Bows, with best-score locks on the last two.
        BowsPanel bows = Go("BowsPanel", shop).AddComponent<BowsPanel>();
        Transform grid = Grid("Bows", bows.transform, 11);
        bows.equip_on_player = equip;
        // There are eleven prices, one for each of the eleven bow slots, by index.
        bows.prices = new[] { 0, 100, 200, 300, 400, 500, 600, 800, 1000, 1500, 2000 };
        bows.slots = Enumerable.Range(0, 11).Select(i => ShopSlot(grid, i, "Buy", bows.Buy, bows.EquipBow)).ToArray();
        // Locked slots and targets pair by position: slot 9 needs a best score of 100 and slot 10
        // needs 200.
        bows.lock_bestscore_slots = new[] { bows.slots[9], bows.slots[10] };
        bows.target_bestscore_values = new[] { 100, 200 };

        // Axes in packs of 5, and the battle slots 1 (the default axe), 2 and 3.
        AxePanel axes = Go("AxePanel", shop).AddComponent<AxePanel>();
        grid = Grid("Axes", axes.transform, 6);
        axes.equip_on_player = equip;
        axes.prices = new[] { 0, 50, 100, 150, 200, 300 };
        // Axe slots use a "Pack_5" button instead of "Buy".
        axes.slots = Enumerable.Range(0, 6).Select(i => ShopSlot(grid, i, "Pack_5", axes.Buy, axes.EquipAxe)).ToArray();
        // Empty arrays mean no axe slot has a best-score lock.
        axes.lock_bestscore_slots = new GameObject[0];
        axes.target_bestscore_values = new int[0];
        // This builds Slot1 to Slot3, so battle[0] is Slot1.
        GameObject[] battle = Enumerable.Range(1, 3).Select(i => Go("Slot" + i, axes.transform)).ToArray();
        foreach (GameObject slot in battle) Add<Image>("Axe", slot.transform);
        // Only slots 2 and 3 get a Clear button, and they pass the 1-based slot numbers.
        Button("Clear", battle[1].transform, () => axes.Clear(2));
        Button("Clear", battle[2].transform, () => axes.Clear(3));
        axes.slot1 = battle[0];
        axes.slot2 = battle[1];
        axes.slot3 = battle[2];

        // Shields, locked on best score (2-4), apples (5) and headshots (6, 7).
        ShieldsPanel shields = Go("ShieldsPanel", shop).AddComponent<ShieldsPanel>();
        grid = Grid("Shields", shields.transform, 16);
        shields.equip_on_player = equip;
        // The cost is 100 times the index. Slot 0 is free and slot 15 costs 1500.
        shields.shield_cost = Enumerable.Range(0, 16).Select(i => 100 * i).ToArray();
        shields.slots = Enumerable.Range(0, 16).Select(i => ShopSlot(grid, i, "Buy", shields.Buy, shields.EquipShield)).ToArray();
        // Skip(2).Take(3) selects slots 2, 3 and 4, paired in order with 50, 100 and 200.
        shields.lock_bestscore_slots = shields.slots.Skip(2).Take(3).ToArray();
        shields.target_bestscore_values = new[] { 50, 100, 200 };
        shields.lock_apples_slots = new[] { shields.slots[5] };
        shields.target_apples_values = new[] { 20 };
        shields.lock_headshots_slots = new[] { shields.slots[6], shields.slots[7] };
        shields.target_headshots_values = new[] { 10, 50 };

        // Special arrows 1-6 and the two weapon slots after the knife (slot 0); the figure shows the same slots.
        ArrowPanel arrows = Go("ArrowPanel", shop).AddComponent<ArrowPanel>();
        // The panel and the figure share one array of seven icons. The seven costs start with
        // index 0, the knife.
        arrows.icons_of_all_weapons = equip.icons_of_all_weapons = Sprites("weapon_", 7);
        arrows.empty_slot_img = equip.empty_slot_img = Resources.Load<Sprite>("Sprites/empty_slot");
        arrows.arrows_cost = new[] { 0, 50, 60, 70, 80, 90, 100 };
        arrows.arrows_count_text = new Text[6];
        for (int i = 1; i <= 6; i++)
        {
            int id = i;
            Transform arrow = Go("Arrow_" + id, arrows.transform).transform;
            // Arrow ids run from 1 to 6, but the count labels are stored at id - 1. For example,
            // arrow 1 uses arrows_count_text[0].
            arrows.arrows_count_text[id - 1] = Label("Count", arrow);
            Button("Buy", arrow, () => arrows.Buy(id));
            Button("Equip", arrow, () => arrows.EquipArrow(id));
        }
        // The same array objects are shared, so the panel and the figure both see the three slot
        // images and delete buttons.
        arrows.weapons_slots_icons = equip.weapons_slots_icons = new Image[3];
        arrows.delete_buttons = equip.delete_buttons = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            int id = i;
            arrows.weapons_slots_icons[id] = Add<Image>("Slot_" + id, arrows.transform);
            // Each delete button removes whatever is in its own slot index, 0 to 2.
            arrows.delete_buttons[id] = Button("Delete", arrows.weapons_slots_icons[id].transform, () => arrows.UnEquipArrow(id)).gameObject;
        }

        // Protective skills 0-5; their icons shown in a row.
        SkillsPanel skills = Go("SkillsPanel", shop).AddComponent<SkillsPanel>();
        skills.equip_on_player = equip;
        // There are six costs, one for each skill id 0 to 5.
        skills.skills_cost = new[] { 200, 300, 400, 500, 600, 700 };
        skills.slots_images = new Image[6];
        skills.buy_buttons_for_skills = new Button[6];
        skills.equip_buttons_for_skills = new Button[6];
        for (int i = 0; i < 6; i++)
        {
            int id = i;
            skills.slots_images[id] = Add<Image>("Skill_" + id, skills.transform);
            skills.buy_buttons_for_skills[id] = Button("Buy", skills.slots_images[id].transform, () => skills.Buy(id));
            skills.equip_buttons_for_skills[id] = Button("Equip", skills.slots_images[id].transform, () => skills.EquipSkill(id));
        }
        // The preview row uses the same skill sprites as the equip component.
        Go("Icons", skills.transform).AddComponent<IconPreview>().icons = equip.skill_sprites;
    }
}
