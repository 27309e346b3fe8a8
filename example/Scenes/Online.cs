/*
 * Registers the loadable prefabs and the two scenes, and builds the challenge overlay.
 * RegisterOnline maps resource paths to factory lambdas for two net vikings, six axes and
 * thirty-five helmets. It also adds one animation event and registers builder lambdas for "Online"
 * and "Main". The prefab builders add every component first and then cross-link them through
 * public fields, so components that point at each other share the same transforms and bodies.
 * BuildInvitationOverlay fills public fields directly and sets the controller's non-public fields
 * by name through reflection.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Scene "Online": the online viking duel. "Network" is this device's NetworkMgr; "Opponent" is the other
// player's device, a second NetworkMgr of the same process (Canvas/Opponent and Canvas/OpponentDisconnect are its
// buttons).
// Scene "Main": the invited match's player and HUD; "Opponent" is the other peer's message hub (Opponent/Hit and
// Opponent/Kill are its device's buttons).
// The persistent challenge invitation overlay "Canvas_Invitation" of every scene.
// Prefabs: the two net vikings, the net axes and helmets.
public static partial class Host
{
    static void RegisterOnline()
    {
        Engine.RegisterResource("Player/Player_One_Net", () => NetPlayerPrefab(1));
        Engine.RegisterResource("Player/Player_Two_Net", () => NetPlayerPrefab(2));
        // The loop variable is copied into id so each lambda keeps its own value. If i were
        // captured directly, every factory would see the final value 6 when it runs later.
        for (int i = 0; i < 6; i++) { int id = i; Engine.RegisterResource("Prefabs/Axe/NET/axe_" + id, () => NetAxePrefab(id)); }
        // The count starts at 1 and stops before 36, so this registers Helmet_1 to Helmet_35 and
        // no Helmet_0.
        for (int i = 1; i < 36; i++) { int id = i; Engine.RegisterResource("Prefabs/Helmets/NET/Helmet_" + id, () => NetHelmetPrefab(id)); }
        // The throw clip's event that lets the axe go.
        Animator.Events["throw_spear"] = new List<KeyValuePair<float, string>> { new KeyValuePair<float, string>(0.2f, "LaunchSimpleSpear") };

        Engine.RegisterScene("Online", () =>
        {
            Persistent();
            MainCamera().orthographicSize = 10f;
            Transform canvas = Go("Canvas", null, typeof(Canvas)).transform;
            Label("NetworkStateText", canvas);
            Add<BackToMainScene>("BackToMainScene").buttonSound = ClickSound();

            NetworkMgr network = Add<NetworkMgr>("Network");
            NetworkMgr opponent = Add<NetworkMgr>("Opponent");
            // Both managers get the same scene names and the same 40 timeout, so either role
            // leaves the match for the same scenes.
            foreach (NetworkMgr m in new[] { network, opponent })
            {
                m.game_scene = "Online";
                // This chained assignment sends both the end of the game and a disconnect to
                // "MainMenu".
                m.end_game_scene = m.disconnected_scene = "MainMenu";
                m.joined_game_timeout = 40f;
            }
            // One canvas drives two managers: Match calls onMP on this device's manager, and the
            // Opponent buttons call onMP and onDC on the other one.
            Button("Match", canvas, network.onMP);
            // This is built with Go rather than Button, so no click listener is attached here. Its
            // only behaviour is the ButtonHookDC component it carries.
            Go("Disconnect", canvas, typeof(Image), typeof(Button), typeof(ButtonHookDC));
            Button("Opponent", canvas, opponent.onMP);
            Button("OpponentDisconnect", canvas, opponent.onDC);
            // What falls off the field goes.
            GameObject bottom = Go("ObjectDestroyer", null, typeof(ObjectDestroyer));
            // The trigger sits at y = -30 and is 200 wide and 2 tall, far below the field.
            bottom.transform.position = new Vector3(0f, -30f, 0f);
            BoxCollider2D fall = bottom.AddComponent<BoxCollider2D>();
            fall.isTrigger = true;
            fall.size = new Vector2(200f, 2f);

            Add<Multiplayer_Spawner>("Multiplayer_Spawner");
            AimTips tips = Add<AimTips>("AimTips");
            tips.isMultiplayer = true;
            tips.numOfTrajectoryPoints = 60;
            tips.TrajectoryPointPrefeb = Engine.Asset(() => Go("dot", null, typeof(SpriteRenderer)));
            Effects effects = Add<Effects>("Effects");
            // A single particle prefab is assigned to all three effect fields.
            effects.sparks = effects.wood_chips_1_3 = effects.wood_chips_4_8 = Engine.Asset(() => Go("particles", null, typeof(ParticleSystem)));
            SoundEffects sounds = Add<SoundEffects>("SoundEffects");
            sounds.dead_sounds = sounds.metal_impact_sounds = new[] { new AudioClip() };

            // The round timer is 20 and the loading countdown is 3. The clock label is tagged
            // "Timer" and disabled until the component turns it on.
            Timer_K timer = Add<Timer_K>("Timer");
            timer.time = 20f;
            timer.timeLoading = 3f;
            timer.timerText = Label("Clock", canvas);
            timer.timerText.tag = "Timer";
            timer.timerText.enabled = false;
            timer.panelLoading = Go("Loading", canvas);
            timer.timerLoadingText = Label("Count", timer.panelLoading.transform);

            ScoreControllerMultiplayer score = Add<ScoreControllerMultiplayer>("ScoreControllerMultiplayer");
            score.scoreOne = Label("ScoreOne", canvas, "0");
            score.scoreTwo = Label("ScoreTwo", canvas, "0");
            score.winnerOne = Go("WinnerOne", canvas);
            score.winnerTwo = Go("WinnerTwo", canvas);
            score.deadHeat = Go("DeadHeat", canvas);
            score.enemyReached = Go("EnemyLeft", canvas);
            score.gameOverCanvas = Go("GameOver", canvas);
            score.textWin = Label("Text", score.gameOverCanvas.transform);
            // All five result and game-over objects start hidden.
            foreach (GameObject g in new[] { score.winnerOne, score.winnerTwo, score.deadHeat, score.enemyReached, score.gameOverCanvas }) g.SetActive(false);
        });

        Engine.RegisterScene("Main", () =>
        {
            Persistent();
            MainCamera();
            Add<ExitScript>("ExitScript");
            Transform canvas = Go("Canvas", null, typeof(Canvas)).transform;
            // The button controller sits on the canvas itself, next to the widgets it is given.
            Game_UI_Button_Controller ui = canvas.gameObject.AddComponent<Game_UI_Button_Controller>();
            ui.live_scrol = Add<Slider>("Lives", canvas);
            // The lives slider starts full, at value 1.
            ui.live_scrol.value = 1f;
            ui.score_one_text = Label("ScoreOne", canvas, "0");
            ui.score_two_text = Label("ScoreTwo", canvas, "0");

            Game_Send_Massage_Controller messages = Add<Game_Send_Massage_Controller>("Messages");
            Game_Send_Massage_Controller opponent = Add<Game_Send_Massage_Controller>("Opponent");
            // Hit sends an extra argument of 2, while Kill sends Dead with none. Both go through
            // the "Opponent" hub, not the player's "Messages" hub.
            Button("Hit", opponent.transform, () => opponent.Send_Massage(Game_Send_Massage_Controller.Massage.Hit, 2f));
            Button("Kill", opponent.transform, () => opponent.Send_Massage(Game_Send_Massage_Controller.Massage.Dead));
            GameObject player = Go("Player", null, typeof(Game_PlayerSender));
            // The local player's sender reports through "Messages", which keeps its traffic apart
            // from the simulated opponent's buttons.
            player.GetComponent<Game_PlayerSender>().massage_controller = messages;
            Go("head", player.transform, typeof(Rigidbody2D));
            Rigidbody2D body = Add<Rigidbody2D>("body", player.transform);
            // The body stays kinematic, so physics does not move it while the player is alive.
            body.isKinematic = true;
            PlayerHP hp = player.AddComponent<PlayerHP>();
            hp.hp = 4f;
            hp.body_rgd = body;
            hp.game_player_sender = player.GetComponent<Game_PlayerSender>();
            hp.dead_sounds = hp.impact_sounds = new[] { new AudioClip() };
        });
    }

    /// <summary>Player_One_Net (id 1, left) or Player_Two_Net (id 2, right): the net viking, tagged "Net".</summary>
    static GameObject NetPlayerPrefab(int id)
    {
        // Any id other than 1 is treated as player two. For example, id 2 gives "Player_Two_Net"
        // at (15, -0.67), and id 1 gives "Player_One_Net" at (-15, -0.67).
        GameObject p = Go(id == 1 ? "Player_One_Net" : "Player_Two_Net");
        p.tag = "Net";
        p.transform.position = new Vector3(id == 1 ? -15f : 15f, -0.67f, 0f);
        Animator anim = p.AddComponent<Animator>();
        PlayerHPD hp = p.AddComponent<PlayerHPD>();
        AimingVikingsPlayerOne_Net aim = p.AddComponent<AimingVikingsPlayerOne_Net>();
        PlayerWeaponControllerNet weapon = p.AddComponent<PlayerWeaponControllerNet>();
        PlayerEquipmentMultiplayer equip = p.AddComponent<PlayerEquipmentMultiplayer>();
        // Only player two's prefab gets CameraNet.
        if (id == 2) p.AddComponent<CameraNet>();

        GameObject body = Go("body", p.transform, typeof(Rigidbody2D), typeof(DetectPlayer), typeof(PlayerCriticalPointD));
        body.tag = "Player";
        // The body's DetectPlayer and the equipment component both carry the same id, so each side
        // can tell the two vikings apart.
        body.GetComponent<DetectPlayer>().IdPlayer = id;
        body.AddComponent<BoxCollider2D>().size = new Vector2(2f, 6f);
        PlayerCriticalPointD point = body.GetComponent<PlayerCriticalPointD>();
        point.hp = hp;
        point.damage_multiplier = 1f;
        point.blood_particles = new[] { Engine.Asset(() => Go("blood", null, typeof(ParticleSystem))) };
        Transform head = Go("head", body.transform).transform;
        head.localPosition = new Vector3(0f, 2f, 0f);
        Transform arm = Go("r_arm", body.transform, typeof(Rigidbody2D)).transform;
        GameObject spear = Go("spear", arm, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(BoxCollider2D));
        GameObject arrow = Go("arrow", arm);
        GameObject bow = Go("bow", arm);
        bow.SetActive(false);

        // One point of hp means that a single hit scaled by damage_multiplier 1 with damage 1 (the
        // net axes' value) uses it all up.
        hp.hp = 1f;
        hp.body_rgd = body.GetComponent<Rigidbody2D>();
        hp.MainPlayerHp = p;
        hp.player_weapon_controller_net = weapon;
        hp.impact_sounds = new[] { new AudioClip() };

        // These chained assignments give the aiming and weapon components the same Animator, head
        // and body objects.
        aim.anim = weapon.anim = anim;
        aim.head = weapon.head = head;
        aim.body = weapon.body = body.transform;
        // The one r_arm transform serves as both the arm part and the rotating arm.
        aim.r_arm_part = aim.r_arm_rotate = arm;
        aim.spear = weapon.spear = spear;
        aim.arrow = weapon.arrow = arrow;
        weapon.bow = bow;
        weapon.R_arm_spr_rnd = arm.gameObject.AddComponent<SpriteRenderer>();
        weapon.player_aiming_spear = aim;
        // The throw clip is built in code with only a length of 0.5.
        aim.spear_throw_anim = new AnimationClip { length = 0.5f };
        aim.player_axe_spr_rnd = spear.GetComponent<SpriteRenderer>();
        // There are six empty sprite slots, one for each axe id 0 to 5 registered above.
        aim.axes = new Sprite[6];
        aim.shieldController = Go("shield", body.transform);
        aim.IsPlayerOne = id == 1;
        aim.player_Id = id;

        equip.player_head = head;
        equip.player_hp = hp;
        equip.player_aiming_one = aim;
        equip.detectPlayerId = id;
        equip.snow = Engine.Asset(() => Go("snow", null, typeof(ParticleSystem)));
        return p;
    }

    /// <summary>A thrown net axe: a trigger body that spins, sticks and hurts, with its force and owner synced.</summary>
    static GameObject NetAxePrefab(int id)
    {
        // The axe's tag is "Arrow" and its box is a trigger.
        GameObject axe = Go("axe_" + id, null, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(AxeController_Net), typeof(SynchronizationDataAxe), typeof(SyncAxe));
        axe.tag = "Arrow";
        axe.AddComponent<BoxCollider2D>().isTrigger = true;
        AxeController_Net c = axe.GetComponent<AxeController_Net>();
        c.isAxe = true;
        c.damage = 1f;
        c.angleBlade = 360f;
        // The same Rigidbody2D is stored in both rgb and bulletRigidbody.
        c.rgb = c.bulletRigidbody = axe.GetComponent<Rigidbody2D>();
        c.tr = axe.transform;
        c.blade = Go("blade", axe.transform, typeof(SpriteRenderer)).transform;
        c.blade_spr_rnd = c.blade.GetComponent<SpriteRenderer>();
        c.handle = Go("handle", axe.transform);
        // The sync component is pointed at this axe's own controller.
        axe.GetComponent<SynchronizationDataAxe>().axeController = c;
        return axe;
    }

    static GameObject NetHelmetPrefab(int id)
    {
        // The helmet starts kinematic with one hit point and is marked as worn.
        GameObject helmet = Go("Helmet_" + id, null, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(DetectPlayer), typeof(HelmetController));
        helmet.tag = "helmet";
        helmet.transform.position = new Vector3(0f, 0.5f, 0f);
        helmet.GetComponent<Rigidbody2D>().isKinematic = true;
        helmet.GetComponent<HelmetController>().helmet_hp = 1;
        helmet.GetComponent<HelmetController>().is_on_player = true;
        helmet.GetComponent<HelmetController>().impact_sounds = new[] { new AudioClip() };
        return helmet;
    }

    /// <summary>The challenge overlay: panel_1 a named challenge (Play, Close), panel_2 a count (Show, Close); Test and More show them as the platform would.</summary>
    static partial void BuildInvitationOverlay()
    {
        GameObject overlay = Go("Canvas_Invitation", null, typeof(Canvas), typeof(AudioSource));
        Canvas_Invitation_Controller c = overlay.AddComponent<Canvas_Invitation_Controller>();
        // This sets a non-public instance field by name. If the name is misspelled, GetField
        // returns null and SetValue then throws a NullReferenceException.
        void Field(string name, object value) { typeof(Canvas_Invitation_Controller).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(c, value); }
        c.start_pos = new Vector3(0f, 1000f, 0f);
        c.panel_1 = Go("Panel_1", overlay.transform, typeof(RectTransform)).GetComponent<RectTransform>();
        c.panel_2 = Go("Panel_2", overlay.transform, typeof(RectTransform)).GetComponent<RectTransform>();
        // Both panels start at start_pos, (0, 1000, 0).
        c.panel_1.localPosition = c.panel_2.localPosition = c.start_pos;
        Field("someone_text", Label("Text", c.panel_1));
        Field("someone_photo", Add<Image>("Photo", c.panel_1));
        Button("Play", c.panel_1, c.Click_Button_Play);
        Button("Close", c.panel_1, () => c.Click_Button_Close());
        Field("more_someone_text", Label("Text", c.panel_2));
        Field("Panel_More_inv", c.panel_2.gameObject);
        Button("Show", c.panel_2, c.Click_Button_Show);
        Button("Close", c.panel_2, () => c.Click_Button_Close_Show_Inv());
        // Wait and Blocker start inactive and are then handed to the controller's private fields.
        GameObject wait = Go("Wait", overlay.transform), blocker = Go("Blocker", overlay.transform);
        wait.SetActive(false);
        blocker.SetActive(false);
        Field("Wait_plashka", wait);
        Field("Panel_Blocker", blocker);
        // Test and More call the controller directly. More asks it to show panel 2 with a count of
        // 3.
        Button("Test", overlay.transform, c.test);
        Button("More", overlay.transform, () => c.Show_More_invitation(true, 3));
    }
}
