/*
 * RegisterArcherDuel builds the pieces the duel shares through Engine.Asset factories: one
 * particle object, an explosion, five arrows, two archers and thirteen obstacles of growing
 * height. It then registers a scene builder that closes over these pieces. Inside it, the builder
 * adds the persistent objects, the camera, two canvases and the duel's controllers, and wires each
 * one to the others and to those pieces through public fields. Block, DuelArrow and Archer shape
 * the physical parts, and Clips gives every sound field its own one-clip array. The shields and
 * the bonus rely on the layer rule that is set first.
 */
using UnityEngine;
using UnityEngine.UI;

// Scene "ArcherDuel": the local archer duel (the _K files). A drag on the left half of the screen aims and shoots
// the left archer, one on the right half the right archer (pull back, release). A kill scores for the other side and
// the archer respawns; every ten points the obstacle changes; the bonus target (mid-field at the start, then flying
// across every 30-44 s) gives its shooter special arrows or a shield. Pause, then Finish, names the winner.
public static partial class Host
{
    /// <summary>
    /// Host.Register finds this method by reflection, because it invokes every private static
    /// parameterless Host method whose name starts with Register. Everything built before the
    /// RegisterScene call is made once here and captured by the scene lambda below.
    /// </summary>
    static void RegisterArcherDuel()
    {
        // Layer 0 is Unity's Default layer, where every object built here stays unless its layer
        // is set. Only the arrow trigger (layer Arrow, in DuelArrow) and the objects later put on
        // this layer leave it.
        int arrowOnly = LayerMask.NameToLayer("Arrow_Only");   // shields and the bonus meet arrows alone
        Physics2D.IgnoreLayerCollision(arrowOnly, 0);
        // This one particle object fills every effect slot in the file: the explosion's particle,
        // each arrow's mini explosion, every Effects field and each shield's collision effect.
        GameObject fx = Engine.Asset(() => Go("Effect", null, typeof(ParticleSystem)));
        GameObject explosion = Engine.Asset(() => Go("Explosion", null, typeof(Explosion_K)));
        explosion.GetComponent<Explosion_K>().explosion_particle = fx;
        var bullets = new GameObject[5];   // 0 plain, 1 fire, 2 ice, 3 poison, 4 explosive (the ids of Bonus_K and E_HP_K)
        // The loop copies id into type because a for loop's variable is one variable shared by all
        // iterations. If a factory ran after the loop, capturing id directly would make every one
        // of them see 5.
        for (int id = 0; id < bullets.Length; id++) { int type = id; bullets[id] = Engine.Asset(() => DuelArrow(type, fx, explosion)); }
        // Both archers share the five arrows and the particle object. The owner string becomes
        // PlayerName on every shield and the ball, so the two sides' shields carry One and Two.
        GameObject one = Engine.Asset(() => Archer<Player_Aiming_K>("Player_One_K", "One", bullets, fx, arrowOnly));
        GameObject two = Engine.Asset(() => Archer<Player_Two_Aiming_K>("Player_Two_K", "Two", bullets, fx, arrowOnly));
        // Archer builds a right-facing archer. Flipping x mirrors player two and its whole
        // hierarchy (arms, bow, shields) so that it faces left, toward player one.
        two.transform.localScale = new Vector3(-1f, 1f, 1f);
        var obstacles = new GameObject[13];
        // Heights run from 2 to 8 in half-unit steps: i 0 gives 2 and i 12 gives 8. Centring at
        // h/2 - 10 puts each base on y -10, the top of the 2-high ground centred at -11. As with
        // the arrows, h is copied per iteration for the lambda.
        for (int i = 0; i < obstacles.Length; i++) { float h = 2f + i / 2f; obstacles[i] = Engine.Asset(() => Block("Obstacle", new Vector2(0f, h / 2f - 10f), new Vector2(2f, h))); }

        // Inside the builder the prefabs above are only referenced or instantiated; their fields
        // are not changed here.
        Engine.RegisterScene("ArcherDuel", () =>
        {
            Persistent();
            // MainCamera puts the camera at (0, 0, -10). A size of 15 shows 15 units above and
            // below the centre, so the view spans y -15 to 15, which covers the rotating platform
            // at y 13.
            MainCamera().orthographicSize = 15f;
            AudioSource music = Add<AudioSource>("BackgroundMusic");   // PauseGame needs one; it goes if the menu's lives on
            music.gameObject.AddComponent<BackgroundMusic>().audio = music;
            // Canvas carries the in-play HUD and Canvas_2 the pause panel. Winner_Controller_K
            // receives both objects further down.
            Transform canvas = Go("Canvas", null, typeof(Canvas)).transform, canvas2 = Go("Canvas_2", null, typeof(Canvas)).transform;

            // The two score labels start at 0, and PauseGame later receives their GameObjects as
            // well.
            Score_Controller_K score = Add<Score_Controller_K>("Score_Controller_K");
            score.score_text_player_one = Label("ScoreOne", canvas, "0");
            score.score_text_player_two = Label("ScoreTwo", canvas, "0");
            foreach (string side in new[] { "One", "Two" })
            {
                Slider bar = Add<Slider>("Slider_HP_Player_" + side, canvas);
                bar.maxValue = bar.value = 100f;
            }
            // The two weapon controllers get identical values, so a balance change has to be made
            // in both blocks. arrow_effects is an empty array, not null.
            Current_Weapon_Player_One_K weaponOne = Add<Current_Weapon_Player_One_K>("Current_Weapon_Player_One_K");
            weaponOne.fire_damage_per_second = weaponOne.poison_damage_per_second = 10f;
            weaponOne.fire_damage_duration = weaponOne.freezing_duration = weaponOne.poison_damage_duration = 3f;
            weaponOne.arrow_effects = new GameObject[0];
            Current_Weapon_Player_Two_K weaponTwo = Add<Current_Weapon_Player_Two_K>("Current_Weapon_Player_Two_K");
            weaponTwo.fire_damage_per_second = weaponTwo.poison_damage_per_second = 10f;
            weaponTwo.fire_damage_duration = weaponTwo.freezing_duration = weaponTwo.poison_damage_duration = 3f;
            weaponTwo.arrow_effects = new GameObject[0];
            // Each slot holds a five-sprite array, as many as the arrow ids in bullets, plus its
            // Image object with a Count label inside. The slot object starts hidden.
            Weapons_Slots_K_One_Player slotOne = Add<Weapons_Slots_K_One_Player>("Weapons_Slots_K_One_Player");
            slotOne.currentWeaponOnePlayer = weaponOne;
            slotOne.spr = new Sprite[5];
            slotOne.ArrowSLot = Go("SlotOne", canvas, typeof(Image));
            slotOne.countArrow = Label("Count", slotOne.ArrowSLot.transform);
            slotOne.ArrowSLot.SetActive(false);
            Weapons_Slots_K_Two_Player slotTwo = Add<Weapons_Slots_K_Two_Player>("Weapons_Slots_K_Two_Player");
            slotTwo.currentWeaponOnePlayer = weaponTwo;
            slotTwo.spr = new Sprite[5];
            slotTwo.ArrowSLot = Go("SlotTwo", canvas, typeof(Image));
            slotTwo.countArrow = Label("Count", slotTwo.ArrowSLot.transform);
            slotTwo.ArrowSLot.SetActive(false);

            // Every effect field points at the same particle object, and both sprite arrays hold
            // one blank sprite.
            Effects effects = Add<Effects>("Effects");
            effects.blood_particles = new[] { fx, fx, fx };
            effects.fire = effects.poison_effect = effects.poison_dead = effects.poison_bullets = fx;
            effects.ice_body_sprites = effects.body_sprites = new[] { new Sprite() };
            SoundEffects sounds = Add<SoundEffects>("SoundEffects");
            sounds.impact_sounds = sounds.dead_sounds = Clips();

            // The spawner keeps both prefabs and the two live copies. The copies stand at x -20
            // and 20 on y -10, the ground's top, where the archer's root (its feet) rests.
            Player_Spawner_K spawner = Add<Player_Spawner_K>("Player_Spawner_K");
            spawner.player_one_prefab = one;
            spawner.player_two_prefab = two;
            spawner.OnePLayer = Object.Instantiate(one, new Vector3(-20f, -10f), Quaternion.identity).GetComponent<E_HP_K>();
            spawner.TwoPlayer = Object.Instantiate(two, new Vector3(20f, -10f), Quaternion.identity).GetComponent<E_HP_K>();

            // The floor is 1000 wide, centred at y -11 and 2 high, so its top at y -10 is where
            // the archers and obstacles stand.
            Block("Ground", new Vector2(0f, -11f), new Vector2(1000f, 2f));
            Spawn_Obstacle_K obstacle = Add<Spawn_Obstacle_K>("Spawn_Obstacle_K");
            obstacle.Obstacles = obstacles;
            // LastObstacle starts as a 2 by 2 block placed directly in the scene, the same shape
            // and place as obstacles[0].
            obstacle.LastObstacle = Block("Obstacle", new Vector2(0f, -9f), new Vector2(2f, 2f));
            // Platform X starts at x -14 with positionX -6, platform Y at y 9 with positionY 13,
            // both with time 3. The rotating platform sits at y 13 with time 4.
            Platform_Moving_X_Controller_K moveX = Add<Platform_Moving_X_Controller_K>("Platform_Moving_X");
            moveX.Platform = Block("PlatformX", new Vector2(-14f, 10f), new Vector2(4f, 0.5f));
            moveX.positionX = -6f;
            moveX.time = 3f;
            Platform_Moving_Y_Controller_K moveY = Add<Platform_Moving_Y_Controller_K>("Platform_Moving_Y");
            moveY.Platform = Block("PlatformY", new Vector2(14f, 9f), new Vector2(4f, 0.5f));
            moveY.positionY = 13f;
            moveY.time = 3f;
            Platform_Rotate_Controller_K rotate = Add<Platform_Rotate_Controller_K>("Platform_Rotate");
            rotate.Platform = Block("PlatformR", new Vector2(0f, 13f), new Vector2(4f, 0.5f));
            rotate.isRotate = true;
            rotate.time = 4f;

            // The bonus is a trigger on the arrow-only layer, so Default-layer objects pass
            // through it because of the ignore rule set at the top.
            Bonus_K bonus = Go("Bonus", null, typeof(CircleCollider2D)).AddComponent<Bonus_K>();
            bonus.transform.position = new Vector3(0f, 8f);
            bonus.GetComponent<CircleCollider2D>().isTrigger = true;
            bonus.gameObject.layer = arrowOnly;
            Add<Bonus_Spawn_Controller_K>("Bonus_Spawn_Controller_K").Bonus = bonus.gameObject;

            // The winner spots sit at x -12 and 12, one over each side. The game-over canvas
            // starts hidden and holds only the Menu button, which loads MainMenu through
            // SELNONO_ScenesLoader.Instance.
            Winner_Controller_K winner = Add<Winner_Controller_K>("Winner_Controller_K");
            winner.pos1 = Go("WinnerOne", canvas).transform;
            winner.pos1.position = new Vector3(-12f, 5f);
            winner.pos2 = Go("WinnerTwo", canvas).transform;
            winner.pos2.position = new Vector3(12f, 5f);
            winner.playerOneParticleWin = Add<ParticleSystem>("FireworksOne");
            winner.playerTwoParticleWin = Add<ParticleSystem>("FireworksTwo");
            winner.Fireworks = Add<AudioSource>("Fireworks");
            winner.Canvas = canvas.gameObject;
            winner.Canvas_2 = canvas2.gameObject;
            winner.GameOverCanvas = Go("GameOverCanvas", null, typeof(Canvas));
            Button("Menu", winner.GameOverCanvas.transform, () => SELNONO_ScenesLoader.Instance.Load_Scene("MainMenu", true));
            winner.GameOverCanvas.SetActive(false);

            // Pause on the HUD and Resume on the panel call the same PauseGame.Pause. Finish has
            // two listeners that run in the order added: ExitTwoPlayer, then winner.Winner.
            PauseGame pause = Add<PauseGame>("PauseGame");
            pause.pause_panel = Go("PausePanel", canvas2);
            pause.Shading = Go("Shading", canvas2);
            pause.score_text = score.score_text_player_one.gameObject;
            pause.score_text_two = score.score_text_player_two.gameObject;
            pause.pause_button = Button("Pause", canvas, pause.Pause).gameObject;
            pause.sound_img = Add<Image>("Sound", pause.pause_panel.transform);
            pause.music_img = Add<Image>("Music", pause.pause_panel.transform);
            Button("Resume", pause.pause_panel.transform, pause.Pause);
            Button("Finish", pause.pause_panel.transform, pause.ExitTwoPlayer).onClick.AddListener(winner.Winner);
            // The panel and the shading both start hidden.
            pause.pause_panel.SetActive(false);
            pause.Shading.SetActive(false);
        });
    }

    /// <summary>
    /// Each call returns a fresh one-clip array, so no two components share an array.
    /// </summary>
    static AudioClip[] Clips() { return new[] { new AudioClip() }; }

    /// <summary>A "Ground" box: floor, platforms and obstacles, where arrows stick.</summary>
    static GameObject Block(string name, Vector2 at, Vector2 size)
    {
        // Go leaves the object at the origin. The position is then set in world space, and the
        // collider size is the block's full width and height.
        GameObject block = Go(name, null, typeof(BoxCollider2D));
        block.tag = "Ground";
        block.transform.position = at;
        block.GetComponent<BoxCollider2D>().size = size;
        return block;
    }

    /// <summary>The arrow of a given damage type (see bullets above): a trigger near its root, the point 1.2 ahead.</summary>
    static GameObject DuelArrow(int damageType, GameObject fx, GameObject explosion)
    {
        // The root is tagged Arrow and gets a dynamic Rigidbody2D along with the controller. Its
        // 0.4 square trigger child is the only object here moved onto the Arrow layer.
        GameObject arrow = Go("Arrow_" + damageType, null, typeof(SpriteRenderer));
        arrow.tag = "Arrow";
        Arrrow_Controller_K controller = arrow.AddComponent<Arrrow_Controller_K>();
        controller.bulletRigidbody = arrow.AddComponent<Rigidbody2D>();
        controller.isFollowTrajectory = true;
        controller.damage_type = damageType;
        BoxCollider2D trigger = Add<BoxCollider2D>("Collider", arrow.transform);
        trigger.size = new Vector2(0.4f, 0.4f);
        trigger.isTrigger = true;
        trigger.gameObject.layer = LayerMask.NameToLayer("Arrow");
        controller.blade_spr_rnd = Add<SpriteRenderer>("Blade", arrow.transform);
        controller.blade = controller.blade_spr_rnd.transform;
        controller.point = Go("Point", arrow.transform).transform;
        controller.point.localPosition = new Vector3(1.2f, 0f);
        controller.smoke = Go("Smoke", arrow.transform);
        controller.particle_on_arrow = Add<ParticleSystem>("Flame", arrow.transform);
        // mini_explosion and explosion are the shared objects from RegisterArcherDuel, not copies
        // for each arrow.
        controller.mini_explosion = fx;
        controller.explosion = explosion;
        return arrow;
    }

    /// <summary>An archer standing at its root, facing right: hit zones "body" and "head", arms, bow and the arrow on it,
    /// and its three shields on the layer that meets arrows alone: the energy bubble around it and the bow shield in
    /// front grow from scale 0, the flying shield's ball circles it.</summary>
    static GameObject Archer<T>(string name, string owner, GameObject[] bullets, GameObject fx, int arrowOnly) where T : Archer_Aiming_K
    {
        // The body is centred 1.5 up with height 3, so it spans 0 to 3 and the root sits at the
        // feet. The head, 2 above the body, ends up 3.5 above the root.
        GameObject root = Go(name);
        GameObject body = Go("body", root.transform, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(E_criticalPoint_K));
        body.transform.localPosition = new Vector3(0f, 1.5f);
        body.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 3f);
        // A body hit counts 40 and a head hit 100, which equals the archer's full hp.
        body.GetComponent<E_criticalPoint_K>().damage = 40f;
        GameObject head = Go("head", body.transform, typeof(CircleCollider2D), typeof(HingeJoint2D), typeof(E_criticalPoint_K));
        head.transform.localPosition = new Vector3(0f, 2f);
        head.GetComponent<E_criticalPoint_K>().damage = 100f;
        E_HP_K hp = root.AddComponent<E_HP_K>();
        hp.hp = 100f;
        hp.body_trs = body.transform;
        hp.body_sprites = new[] { body.GetComponent<SpriteRenderer>() };
        // Passing true includes inactive children. The loop ties both hit zones to the same E_HP_K
        // and tags them Player.
        foreach (E_criticalPoint_K zone in root.GetComponentsInChildren<E_criticalPoint_K>(true))
        {
            zone.tag = "Player";
            zone.hp = hp;
        }
        root.AddComponent<E_Dead_K>().body_rgd = body.GetComponent<Rigidbody2D>();

        // T is Player_Aiming_K or Player_Two_Aiming_K, both Archer_Aiming_K, so the same rig
        // fields are set for either side.
        T aiming = root.AddComponent<T>();
        aiming.R_arm = Go("R_arm", body.transform).transform;
        aiming.L_arm = Go("L_arm", body.transform).transform;
        // Both shoulders sit at (0.2, 1.3) in body space, which is 2.8 above the feet.
        aiming.R_arm.localPosition = aiming.L_arm.localPosition = new Vector3(0.2f, 1.3f);
        aiming.R_arm_part = Go("R_arm_part", aiming.R_arm, typeof(Rigidbody2D), typeof(HingeJoint2D), typeof(SpriteRenderer)).transform;
        aiming.R_arm_spr_rnd = aiming.R_arm_part.GetComponent<SpriteRenderer>();
        aiming.L_arm_part = Go("L_arm_part", aiming.L_arm, typeof(Rigidbody2D)).transform;
        aiming.bow = Go("bow", aiming.L_arm_part, typeof(Rigidbody2D), typeof(LineRenderer)).transform;
        aiming.bowstring = aiming.bow.GetComponent<LineRenderer>();
        aiming.bow_point = Go("bow_point", aiming.bow).transform;
        aiming.head = head.transform;
        aiming.arrow = Go("arrow", aiming.R_arm, typeof(Rigidbody2D));
        aiming.arrow.transform.localPosition = new Vector3(0f, -1.8f);   // 1.8 from the shoulder along the aim
        // A -90° turn maps the arrow's local x onto the arm's -y, the same direction as its 1.8
        // offset.
        aiming.arrow.transform.localRotation = Quaternion.Euler(0f, 0f, -90f);
        aiming.arrowsEffect = new GameObject[4];
        // Four effect children named Effect_1 to Effect_4 are made under the held arrow, and each
        // starts hidden.
        for (int i = 0; i < 4; i++) (aiming.arrowsEffect[i] = Go("Effect_" + (i + 1), aiming.arrow.transform)).SetActive(false);
        aiming.arrow.SetActive(false);
        aiming.bullets = bullets;
        aiming.lunching_arrow_sound = Clips();
        // Every Rigidbody2D built so far, inactive ones included, becomes kinematic. The shields
        // built below add none.
        foreach (Rigidbody2D part in root.GetComponentsInChildren<Rigidbody2D>(true)) part.isKinematic = true;

        // The energy bubble has radius 2 and is centred 0.5 up the body, 2 above the feet. It has
        // 3 hp.
        Shield_Translator_K shields = root.AddComponent<Shield_Translator_K>();
        shields.Energy_Shield = Go("Energy_Shield", body.transform, typeof(CircleCollider2D));
        shields.Energy_Shield.transform.localPosition = new Vector3(0f, 0.5f);
        shields.Energy_Shield.transform.localScale = Vector3.zero;
        shields.Energy_Shield.GetComponent<CircleCollider2D>().radius = 2f;
        Energy_Shield_K energy = shields.Energy_Shield.AddComponent<Energy_Shield_K>();
        energy.hp = 3;
        energy.EffectOnCollision = energy.collition_effect = fx.GetComponent<ParticleSystem>();
        energy.impact_sounds = Clips();
        energy.PlayerName = owner;
        // The bow shield sits 1.6 in front and 1 up the body with its collider off at first, and
        // its life_time is 5.
        shields.Bow_Shield = Go("Bow_Shield", body.transform, typeof(SpriteRenderer), typeof(PolygonCollider2D));
        shields.Bow_Shield.transform.localPosition = new Vector3(1.6f, 1f);
        shields.Bow_Shield.transform.localScale = Vector3.zero;
        shields.Bow_Shield.GetComponent<PolygonCollider2D>().size = new Vector2(0.5f, 4f);
        shields.Bow_Shield.GetComponent<PolygonCollider2D>().enabled = false;
        Bow_Shield_K bowShield = shields.Bow_Shield.AddComponent<Bow_Shield_K>();
        bowShield.life_time = 5f;
        bowShield.collition_effect = fx.GetComponent<ParticleSystem>();
        bowShield.impact_sounds = Clips();
        bowShield.PlayerName = owner;
        // The flying shield starts inactive. Its ball sits 3 units out from a pivot 0.5 up the
        // body, with rotation_speed 120 and reload_time 3.
        shields.FLying_Shield = Go("Flying_Shield", body.transform);
        shields.FLying_Shield.transform.localPosition = new Vector3(0f, 0.5f);
        Flying_Shield_K flying = shields.FLying_Shield.AddComponent<Flying_Shield_K>();
        flying.rotation_speed = 120f;
        flying.accelerate_rate = 2f;
        flying.accelerate_duraction = 1f;
        flying.reload_time = 3f;
        GameObject ball = Go("Energy_Ball", shields.FLying_Shield.transform, typeof(SpriteRenderer), typeof(CircleCollider2D));
        ball.transform.localPosition = new Vector3(3f, 0f);
        Energy_Ball_K orb = ball.AddComponent<Energy_Ball_K>();
        orb.collition_effect = fx.GetComponent<ParticleSystem>();
        orb.impact_sounds = Clips();
        orb.PlayerName = owner;
        shields.FLying_Shield.SetActive(false);
        // All three shield colliders become triggers on the arrow-only layer. energy.GetComponent
        // finds the CircleCollider2D that Go added with its object.
        foreach (Collider2D shield in new Collider2D[] { energy.GetComponent<Collider2D>(), bowShield.GetComponent<Collider2D>(), ball.GetComponent<Collider2D>() })
        {
            shield.isTrigger = true;
            shield.gameObject.layer = arrowOnly;
        }
        return root;
    }
}
