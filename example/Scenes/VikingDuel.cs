/*
 * Builds the local duel scene "level_tower" by registering a setup callback with
 * Engine.RegisterScene, which wires up the camera, audio, the ground trigger, touch input, two
 * aim-tip helpers, score hearts, the bonus heart, the spawner, and the pause and game-over UI. The
 * helper methods below build the parts: DuelHearts makes a row of hearts for each side, DuelViking
 * makes a fully linked viking, DuelShield makes a shield and DuelBlockLevel makes the central
 * wall. The vikings and the block level go to Multi_Spawn_Controller through Engine.Asset. Order
 * matters inside the callback: the score hearts must exist before PauseGame, and PauseGame before
 * ScoreController, because each reads the objects the step before created.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Scene "level_tower", the local viking duel on one screen: a finger on the left half aims and throws for the left
// viking, one on the right half for the right viking (Multi_Touch_System_K, AimingVikingsPlayerOne/Two); an axe hurts
// (AxeController, PlayerCriticalPointD, PlayerHPD) or breaks a shield (Shield_Controller_Viking); each death costs a
// heart (Multi_Score_Conroller) and the viking comes back on a tower or on the block level (Multi_Spawn_Controller);
// the bonus heart gives one back; at five the winner shows and the game-over panel follows (ScoreController).
public static partial class Host
{
    static void RegisterVikingDuel()
    {
        // The scene name matters: the Restart button on the game-over panel reloads this scene
        // with the same string.
        Engine.RegisterScene("level_tower", () =>
        {
            // The clips' events: the throw lets the axe go, a dodge ends (the older Viking_*_Player).
            Animator.Events["throw_spear"] = new List<KeyValuePair<float, string>> { new KeyValuePair<float, string>(0.25f, "LaunchSimpleSpear") };
            // The jump and crouch clips share one list object, so adding an event to one adds it
            // to the other.
            Animator.Events["jump"] = Animator.Events["crouch"] = new List<KeyValuePair<float, string>> { new KeyValuePair<float, string>(0.6f, "EndAnimationJump") };

            Persistent();
            Camera cam = MainCamera();
            CameraController cameraController = cam.gameObject.AddComponent<CameraController>();
            cameraController.cam = cam;
            cameraController.colors = new[] { Color.white };
            BackgroundMusic music = Add<BackgroundMusic>("BackgroundMusic");
            music.audio = music.gameObject.AddComponent<AudioSource>();
            TriggerShape("Ground", null, new Vector2(0f, -19.5f), new Vector2(80f, 1f)).tag = "Ground";
            Transform canvas = Go("Canvas", null, typeof(Canvas)).transform;

            Effects effects = Add<Effects>("Effects");
            effects.sparks = ParticlePrefab("sparks");
            // Both wood chip fields hold the same prefab, and both sound arrays below hold the
            // same OneClip result.
            effects.wood_chips_1_3 = effects.wood_chips_4_8 = ParticlePrefab("wood_chips");
            SoundEffects sounds = Add<SoundEffects>("SoundEffects");
            sounds.dead_sounds = sounds.metal_impact_sounds = OneClip();
            sounds.bonus_hp_sound = new AudioClip();

            Add<Multi_Touch_System_K>("Multi_Touch");
            GameObject dot = Engine.Asset(() => Go("dot", null, typeof(SpriteRenderer)));
            // Runs for i = 1 and 2, making "AimTips" for player 1 and "AimTips (1)" for player 2,
            // and both use the same dot asset for plain and red trajectory points.
            for (int i = 1; i <= 2; i++)
            {
                AimTips tips = Add<AimTips>(i == 1 ? "AimTips" : "AimTips (1)");
                tips.TrajectoryPointPrefeb = tips.TrajectoryPointPrefeb_red = dot;
                tips.isMultiplayer = true;
                tips.numOfTrajectoryPoints = 50;
                tips.playerId = i;
            }

            Multi_Score_Conroller score = Add<Multi_Score_Conroller>("Multi_Score");
            // Each side gets its own row of five hearts from DuelHearts.
            score.heart_One_Player = DuelHearts("HeartsOne", canvas);
            score.heart_Two_Player = DuelHearts("HeartsTwo", canvas);
            GameObject heart = TriggerShape("Bonus_Heart", null, Vector2.zero, Vector2.zero, 1f, typeof(SpriteRenderer), typeof(Bonus_Heart_MultiPlayer));
            // The chained assignment turns off both the collider and the renderer, so the bonus
            // heart starts invisible and cannot be hit.
            heart.GetComponent<Collider2D>().enabled = heart.GetComponent<SpriteRenderer>().enabled = false;
            heart.GetComponent<Bonus_Heart_MultiPlayer>().impactSounds = OneClip();
            heart.GetComponent<Bonus_Heart_MultiPlayer>().bonusHP_Particle = ParticlePrefab("bonusHP").GetComponent<ParticleSystem>();

            Multi_Spawn_Controller spawn = Add<Multi_Spawn_Controller>("Multi_Spawn");
            // Each viking and the block level is built by its factory inside Engine.Asset, and the
            // result goes to the spawner rather than being placed straight into the scene.
            spawn.Player_One = Engine.Asset(() => DuelViking(1));
            spawn.Player_Two = Engine.Asset(() => DuelViking(2));
            spawn.blocks = new[] { Engine.Asset(DuelBlockLevel) };

            ButtonSound click = Add<ButtonSound>("ButtonSound");
            click.audio = click.gameObject.AddComponent<AudioSource>();
            click.audio.clip = new AudioClip { length = 0.1f };

            PauseGame pause = Add<PauseGame>("PauseGame");
            // The heart row object (the parent of heart 0) is used as the score display, so this
            // needs the DuelHearts calls above. ScoreController reuses these same two objects
            // further down.
            pause.score_text = score.heart_One_Player[0].transform.parent.gameObject;
            pause.score_text_two = score.heart_Two_Player[0].transform.parent.gameObject;
            pause.pause_button = Button("Pause", canvas, pause.Pause).gameObject;
            pause.Shading = Go("Shading", canvas);
            pause.pause_panel = Go("PausePanel", canvas);
            Button("Resume", pause.pause_panel.transform, pause.Pause);
            // Exit and the game-over Menu button behave the same way: ExitTwoPlayer first, then
            // the click sound and a load of "MainMenu".
            Button("Exit", pause.pause_panel.transform, () => { pause.ExitTwoPlayer(); click.PlaySoundAndLoadScene("MainMenu"); });
            // The shading and pause panel are hidden only after the Resume and Exit buttons have
            // been created under the panel.
            pause.Shading.SetActive(false);
            pause.pause_panel.SetActive(false);
            pause.sound_img = Add<Image>("Sound", pause.pause_panel.transform);
            pause.music_img = Add<Image>("Music", pause.pause_panel.transform);

            ScoreController scoreController = Add<ScoreController>("ScoreController");
            scoreController.leader_board = scoreController.gameObject.AddComponent<Leaderboard>();
            scoreController.scoreOne = pause.score_text;
            scoreController.scoreTwo = pause.score_text_two;
            scoreController.GameOverCanvas = Go("GameOver", canvas);
            scoreController.best_score_text = Label("BestScore", scoreController.GameOverCanvas.transform);
            // Restart calls ReloadTwoPlayer and then loads this same scene by name.
            Button("Restart", scoreController.GameOverCanvas.transform, () => { pause.ReloadTwoPlayer(); click.PlaySoundAndLoadScene("level_tower"); });
            Button("Menu", scoreController.GameOverCanvas.transform, () => { pause.ExitTwoPlayer(); click.PlaySoundAndLoadScene("MainMenu"); });
        });
    }

    /// <summary>
    /// Creates a row under the canvas with five children, heart_0 to heart_4, each holding an Image
    /// and an Animator that is switched off, and returns them in index order. Callers treat the
    /// parent of element 0 as the whole row.
    /// </summary>
    static GameObject[] DuelHearts(string name, Transform canvas)
    {
        Transform row = Go(name, canvas).transform;
        var hearts = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            hearts[i] = Go("heart_" + i, row, typeof(Image), typeof(Animator));
            hearts[i].GetComponent<Animator>().enabled = false;
        }
        return hearts;
    }

    // A viking standing at its root: body and head are hit zones; the held axe and the throw point are ahead of it
    // (to the right for player 1, to the left for player 2), the shield further ahead.
    static GameObject DuelViking(int player)
    {
        // side is 1 for player 1 and -1 for player 2. For example, player 1 gets spear and arrow
        // at (2.2, 1) and a shieldController x scale of -1, while player 2 gets (-2.2, 1) and a
        // scale of 1.
        float side = player == 1 ? 1f : -1f;
        GameObject root = Go(player == 1 ? "Player_One" : "Player_Two", null, typeof(Animator), typeof(PlayerEquipmentTwoPlayersMode), typeof(PlayerHPD));
        GameObject body = TriggerShape("body", root.transform, Vector2.zero, new Vector2(1.6f, 3f), 0f, typeof(PlayerCriticalPointD), typeof(DetectPlayer));
        // The head is a child of the body, placed 2 units above it.
        GameObject head = TriggerShape("head", body.transform, new Vector2(0f, 2f), Vector2.zero, 0.6f, typeof(PlayerCriticalPointD), typeof(DetectPlayer));
        PlayerHPD hp = root.GetComponent<PlayerHPD>();
        // Both hit zones share this one PlayerHPD, which starts at 2 hp.
        hp.hp = 2f;
        hp.body_rgd = KinematicPart(body);
        hp.MainPlayerHp = root;
        hp.heal_Particle = ParticlePrefab("heal").GetComponent<ParticleSystem>();
        hp.head_shot_sound = hp.heal_sound = new AudioClip();
        hp.impact_sounds = OneClip();
        // Both zones are tagged "Player", carry the player's id and report to the shared hp. The
        // head doubles damage with sound type 1, and the body keeps damage as is with sound type
        // 2.
        foreach (GameObject part in new[] { body, head })
        {
            part.tag = "Player";
            KinematicPart(part);
            part.GetComponent<DetectPlayer>().IdPlayer = player;
            PlayerCriticalPointD point = part.GetComponent<PlayerCriticalPointD>();
            point.hp = hp;
            point.damage_multiplier = part == head ? 2f : 1f;
            point.sound_type = part == head ? 1 : 2;
            point.blood_particles = new[] { ParticlePrefab("blood") };
        }
        // This one arm transform serves as both r_arm_rotate and r_arm_part for the aiming
        // component.
        Transform arm = Go("r_arm_rotate", body.transform).transform;
        KinematicPart(arm.gameObject);
        GameObject spear = Go("spear", root.transform, typeof(SpriteRenderer));
        GameObject arrow = Go("arrow", root.transform);
        spear.transform.localPosition = arrow.transform.localPosition = new Vector2(2.2f * side, 1f);
        KinematicPart(spear);
        GameObject shieldController = Go("shieldController", root.transform);
        shieldController.transform.localScale = new Vector3(-side, 1f, 1f);
        // The "WINNER!" text starts inactive and is passed to the aiming component as win_Player.
        GameObject win = Go("WinnerText", root.transform, typeof(Text));
        win.GetComponent<Text>().text = "WINNER!";
        win.SetActive(false);

        PlayerEquipmentTwoPlayersMode equipment = root.GetComponent<PlayerEquipmentTwoPlayersMode>();
        equipment.player_head = head.transform;
        // The axes array gets ten slots, all left unset here.
        equipment.axes = new Sprite[10];
        equipment.player_axe_spr_rnd = spear.GetComponent<SpriteRenderer>();
        equipment.player_hp = hp;
        equipment.detectPlayerId = player;
        // One 0.5-second clip is shared as the throw animation by whichever aiming component gets
        // created.
        var clip = new AnimationClip { length = 0.5f };
        // The two branches set the same fields on different component types. The equipment only
        // receives the reference that matches its own player.
        if (player == 1)
        {
            AimingVikingsPlayerOne aiming = root.AddComponent<AimingVikingsPlayerOne>();
            equipment.player_aiming_one = aiming;
            aiming.anim = root.GetComponent<Animator>();
            aiming.head = head.transform; aiming.body = body.transform; aiming.r_arm_rotate = aiming.r_arm_part = arm;
            aiming.spear = spear; aiming.arrow = arrow; aiming.shieldController = shieldController; aiming.win_Player = win;
            aiming.spear_throw_anim = clip;
            aiming.lunching_arrow_sound = OneClip();
        }
        else
        {
            AimingVikingsPlayerTwo aiming = root.AddComponent<AimingVikingsPlayerTwo>();
            equipment.player_aiming_two = aiming;
            aiming.anim = root.GetComponent<Animator>();
            aiming.head = head.transform; aiming.body = body.transform; aiming.r_arm_rotate = aiming.r_arm_part = arm;
            aiming.spear = spear; aiming.arrow = arrow; aiming.shieldController = shieldController; aiming.win_Player = win;
            aiming.spear_throw_anim = clip;
            aiming.lunching_arrow_sound = OneClip();
        }
        return root;
    }

    // shield_0 is the bare arm: nothing to hit.
    static GameObject DuelShield(string name)
    {
        // The shield carries the "shield" tag, a DetectPlayer and a Shield_Controller_Viking, but
        // only names other than "shield_0" get a PolygonCollider2D.
        GameObject shield = Go(name, null, typeof(SpriteRenderer), typeof(DetectPlayer), typeof(Shield_Controller_Viking));
        if (name != "shield_0") shield.AddComponent<PolygonCollider2D>().size = new Vector2(0.6f, 2.4f);
        shield.tag = "shield";
        KinematicPart(shield);
        Shield_Controller_Viking controller = shield.GetComponent<Shield_Controller_Viking>();
        // Each shield starts at 2.5 hp, a little more than a viking's 2.
        controller.hp = 2.5f;
        controller.impact_sounds = OneClip();
        controller.break_sound = new AudioClip();
        return shield;
    }

    // The block level: a low wall in the middle, raised one block after another.
    static GameObject DuelBlockLevel()
    {
        // Four blocks 1.2 tall are stacked at y = i * 1.2 (0, 1.2, 2.4 and 3.6), so each one sits
        // directly on the one below.
        Spawn_Block_Vikings_Controller level = Add<Spawn_Block_Vikings_Controller>("BlockLevel");
        level.blocks = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            level.blocks[i] = TriggerShape("block_" + i, level.transform, new Vector2(0f, i * 1.2f), new Vector2(2f, 1.2f), 0f, typeof(Block_Controller));
            level.blocks[i].tag = "block";
            // Every block starts inactive, so the wall is empty until blocks are switched on.
            level.blocks[i].SetActive(false);
        }
        // The level object returned here becomes the only entry in spawn.blocks.
        return level.gameObject;
    }
}
