/*
 * Level1.Register, reached from RegisterLevel1, fills the shared Animator.Events table with timed
 * callbacks. It then registers factories for floating texts, axes, spears, shields and helmets
 * under Prefabs/ path strings, and hands Build to Engine.RegisterScene as level1. Build lays out
 * the camera, effects, sounds, the ground, a kill zone, a heart and two breakable blocks, then
 * calls Player, Canvas and Enemies in that order; Canvas reads the player's
 * PlayerWeaponController, and the shield skills hang on the player. Small helpers keep shared
 * conventions: At positions in the parent's space, Body makes kinematic bodies unless told
 * otherwise, Box and Circle may tag the object, and Sounds fills clip fields by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Scene "level1": the single-player battle. The player (weapon controller, bow and spear aimers, equipment,
// weapon slots, skills), the HUD with the pause and game-over panels, the enemy spawner with its prefabs (an
// archer, a swordsman, a fire mage, a spearman on their platforms and a flyer), breakable blocks, a heart; the
// prefabs the code loads or holds and the animation events of their clips. Reached with `scene level1`.
public static partial class Host
{
    /// <summary>
    /// Host.Register's reflection sweep finds this method, but it only sees Host's own methods, not
    /// those of the nested class, so this forwards to Level1.Register.
    /// </summary>
    static void RegisterLevel1() { Level1.Register(); }

    /// <summary>
    /// A nested static class that holds the level1 builder and its helpers. It calls Host's Go,
    /// Add, Label, Button, Persistent and MainCamera directly as members of the enclosing class.
    /// </summary>
    static class Level1
    {
        // A throw's body: AddForce over one physics step of 0.02 s then gives the speed AimTips draws (142/202 per unit²).
        const float ThrowMass = 0.02f * 202f;

        /// <summary>
        /// Everything registered here exists before any scene loads, because Program.Main calls
        /// Host.Register before loading MainMenu.
        /// </summary>
        public static void Register()
        {
            Event("throw_spear", 0.15f, "LaunchSimpleSpear");
            Event("spear_to_bow", 0.1f, "SpearToBow");
            Event("spear_to_bow", 0.2f, "SpearToBowEnd");
            Event("bow_to_spear", 0.1f, "BowToSpear");
            Event("bow_to_spear", 0.2f, "BowToSpearEnd");
            Event("attack", 0.4f, "Attack");
            foreach (string swing in new[] { "attack_1", "attack_2", "attack_with_shield_1", "attack_with_shield_2" })
                Event(swing, 0.3f, "SwordHit");

            // A foreach variable is a fresh variable on each pass, so capturing name is enough
            // here. The for loops below copy i into id to get the same effect.
            foreach (string name in new[] { "PopupText", "HeadshotText", "MoneyText" })
                Engine.RegisterResource("Prefabs/FloatingText/" + name, () => FloatingTextPrefab(name));
            // Paths axe_0 to axe_5 pass their id, which Projectile maps to a damage type and, for
            // 4 and 5, an explosion.
            for (int i = 0; i < 6; i++) { int id = i; Engine.RegisterResource("Prefabs/Axe/axe_" + id, () => Projectile("axe_" + id, id)); }
            // Spears pass -1, so each is a one-piece projectile. Power spears exist only for ids
            // 10 and 11.
            for (int i = 0; i < 12; i++) { int id = i; Engine.RegisterResource("Prefabs/Spears/spear_" + id, () => Projectile("spear_" + id, -1)); }
            for (int i = 10; i < 12; i++) { int id = i; Engine.RegisterResource("Prefabs/Spears/PowerSpears/p_spear_" + id, () => Projectile("p_spear_" + id, -1)); }
            for (int i = 0; i < 16; i++) { int id = i; Engine.RegisterResource("Prefabs/Shield/shield_" + id, () => DuelShield("shield_" + id)); }
            for (int i = 0; i < 36; i++) { int id = i; Engine.RegisterResource("Prefabs/Helmets/Helmet_" + id, () => HelmetPrefab("Helmet_" + id, 0)); }
            Engine.RegisterScene("level1", Build);
        }

        // An animation event: the clip started by `trigger` calls `method` after `time` seconds.
        static void Event(string trigger, float time, string method)
        {
            // TryGetValue both tests and fetches. On a miss, the new list is stored in the table
            // and in list in one statement.
            if (!Animator.Events.TryGetValue(trigger, out var list)) Animator.Events[trigger] = list = new List<KeyValuePair<float, string>>();
            // A method already listed under the trigger is skipped whatever its time, so the first
            // time given wins and running Register twice adds nothing.
            if (!list.Any(e => e.Value == method)) list.Add(new KeyValuePair<float, string>(time, method));
        }

        // ---- small parts

        static GameObject At(string name, Transform parent, float x, float y, params Type[] components)
        {
            // Go parents with worldPositionStays false, so x and y are local to the parent. With
            // no parent they are world coordinates.
            GameObject go = Go(name, parent, components);
            go.transform.localPosition = new Vector3(x, y);
            return go;
        }

        /// <summary>
        /// Bodies are kinematic by default. Only the projectile and arrow roots, the fireball, the
        /// poison shell and the stone pass false.
        /// </summary>
        static Rigidbody2D Body(GameObject go, bool kinematic = true, float mass = 1f)
        {
            Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
            rb.isKinematic = kinematic;
            rb.mass = mass;
            return rb;
        }

        /// <summary>
        /// The tag goes on the whole GameObject, so every collider on it shares the tag.
        /// </summary>
        static T Box<T>(GameObject go, float w, float h, bool trigger = false, string tag = null) where T : BoxCollider2D
        {
            T box = go.AddComponent<T>();
            box.size = new Vector2(w, h);
            box.isTrigger = trigger;
            if (tag != null) go.tag = tag;
            return box;
        }

        static CircleCollider2D Circle(GameObject go, float r, bool trigger = false, string tag = null)
        {
            CircleCollider2D c = go.AddComponent<CircleCollider2D>();
            c.radius = r;
            c.isTrigger = trigger;
            if (tag != null) go.tag = tag;
            return c;
        }

        /// <summary>
        /// Blank sprites named sprite_0, sprite_1 and so on; n sets the array length.
        /// </summary>
        static Sprite[] Sprites(int n) { return Enumerable.Range(0, n).Select(i => new Sprite { name = "sprite_" + i }).ToArray(); }
        static AnimationClip Clip(float length) { return new AnimationClip { length = length }; }

        // Every AudioClip field of a component gets a clip, every AudioClip[] field one clip: the Inspector's sounds.
        static T Sounds<T>(T c) where T : Component
        {
            // Only public instance fields whose type is exactly AudioClip or AudioClip[] get
            // filled; properties, private fields and other collections stay as they are. A field
            // named hit gets a clip named hit.
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.FieldType == typeof(AudioClip)) f.SetValue(c, new AudioClip { name = f.Name });
                else if (f.FieldType == typeof(AudioClip[])) f.SetValue(c, new[] { new AudioClip { name = f.Name } });
            return c;
        }

        // A particle effect that removes itself once played.
        static GameObject Fx(string name, float seconds = 1f)
        {
            return Engine.Asset(() =>
            {
                // ParticleController sits beside the ParticleSystem, whose duration is seconds: 1
                // by default, 2 for the fire and poison effects.
                GameObject go = Go(name, null, typeof(ParticleSystem), typeof(ParticleController));
                go.GetComponent<ParticleSystem>().duration = seconds;
                return go;
            });
        }

        static GameObject ExplosionPrefab(string name, Action<Explosion> kind, GameObject particle = null)
        {
            return Engine.Asset(() =>
            {
                // The ?? builds the default name_fx effect only when no particle is passed. kind
                // then sets the explosion's flags.
                Explosion e = Go(name).AddComponent<Explosion>();
                e.explosion_particle = particle ?? Fx(name + "_fx");
                kind(e);
                return e.gameObject;
            });
        }

        // ---- prefabs

        static FloatingText FloatingTextPrefab(string name)
        {
            // Go adds the Animator and Text, which are then handed to FloatingText. The three text
            // prefabs differ only in name.
            GameObject go = Go(name, null, typeof(Animator), typeof(Text));
            FloatingText ft = go.AddComponent<FloatingText>();
            ft.anim = go.GetComponent<Animator>();
            ft.damageText = go.GetComponent<Text>();
            return ft;
        }

        // A thrown weapon. Axes (id 0-5: plain, fire, ice, poison, explosive, black hole): the body flies, the axe
        // (tag Arrow) spins; its blade sticks, its handle (untagged: a duel re-tags only the axe, by its side) may bounce
        // it off. Spears (id -1) and arrows fly as one piece.
        static GameObject Projectile(string name, int axeId, string tag = "Arrow", float mass = ThrowMass, bool spear = true)
        {
            // The root always carries the flying Rigidbody2D. For axes the head is a child; for
            // spears and arrows the root itself is the head.
            GameObject root = Go(name);
            // ThrowMass is 0.02 × 202 = 4.04, so a force F over one 0.02 s step gives a speed of
            // F·0.02/4.04 = F/202; F 2020 gives 10 units/s. Enemy shots use 0.02 × 195 = 3.9 in
            // the same way.
            Rigidbody2D rb = Body(root, false, mass);
            // The duels take the axe as the root's second child (AimingVikingsPlayerOne: GetChild(1)).
            if (axeId >= 0) At("trail", root.transform, 0f, 0f, typeof(SpriteRenderer));
            GameObject head = axeId >= 0 ? At("axe", root.transform, 0f, 0f) : root;
            if (axeId >= 0) Body(head);
            head.AddComponent<SpriteRenderer>();
            // The head trigger carries the shot's tag. Spears shift it 0.5 forward, while axes
            // keep it centred on the head.
            Circle(head, 0.3f, true, tag).offset = new Vector2(axeId >= 0 ? 0f : 0.5f, 0f);
            GameObject blade = At("blade", head.transform, 0.6f, 0f, typeof(SpriteRenderer));
            // The blade, 0.6 ahead, gets the same tag as the head trigger.
            blade.tag = tag;
            AxeController axe = head.AddComponent<AxeController>();
            axe.isAxe = axeId >= 0;
            // isSpear needs an id below 0 and spear true. The enemy archer's arrow passes false,
            // and the spearman's spear keeps true.
            axe.isSpear = axeId < 0 && spear;
            axe.rgb = axe.bulletRigidbody = rb;
            axe.tr = head.transform;
            axe.blade = blade.transform;
            axe.blade_spr_rnd = blade.GetComponent<SpriteRenderer>();
            axe.damage = 1f;
            axe.angleBlade = -360f;
            axe.particle_on_arrow = At("fire", head.transform, 0f, 0f, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            // Spears and arrows return here, with no damage type, explosion or handle set.
            if (axeId < 0) return root;
            // Ids 4 and 5 both get damage type 4; id 4 explodes plainly, id 5 as a black hole. For
            // example, axe_3 gets type 3 and no explosion.
            axe.damage_type = new[] { 0, 1, 2, 3, 4, 4 }[axeId];
            if (axeId == 4) axe.explosion = ExplosionPrefab("explosion", e => { });
            // The black hole passes its own particle, a kinematic Black_hole with a 1.5 trigger
            // circle, so ExplosionPrefab skips its default effect.
            if (axeId == 5)
                axe.explosion = ExplosionPrefab("black_hole", e => e.is_black_hole_explosion = true, Engine.Asset(() =>
                {
                    GameObject hole = Go("black_hole_fx", null, typeof(Black_hole));
                    Body(hole);
                    Circle(hole, 1.5f, true);
                    return hole;
                }));
            // The handle hangs 0.7 behind the head, untagged, with its own kinematic body and a
            // thin 0.6 × 0.15 trigger. HabdleRicoshet links back to the controller and the blade,
            // and axe.handle points to the handle.
            GameObject handle = At("handle", head.transform, -0.7f, 0f);
            Body(handle);
            Box<BoxCollider2D>(handle, 0.6f, 0.15f, true);
            HabdleRicoshet ricochet = handle.AddComponent<HabdleRicoshet>();
            ricochet.controllerD = axe;
            ricochet.blade = blade;
            axe.handle = handle;
            return root;
        }

        // The player's bow arrow (ArrowControllerD): the linecast from the arrow to `point` finds what it hit.
        static GameObject ArrowPrefab(string name)
        {
            // The arrow has the same layout as a spear: a dynamic root of ThrowMass, a trigger
            // shifted 0.5 forward and a blade at 0.6.
            return Engine.Asset(() =>
            {
                GameObject root = Go(name, null, typeof(SpriteRenderer));
                Body(root, false, ThrowMass);
                Circle(root, 0.25f, true, "Arrow").offset = new Vector2(0.5f, 0f);
                ArrowControllerD arrow = root.AddComponent<ArrowControllerD>();
                arrow.blade = At("blade", root.transform, 0.6f, 0f).transform;
                arrow.blade.tag = "Arrow";
                arrow.point = At("point", root.transform, 1.2f, 0f).transform;
                arrow.blade_spr_rnd = arrow.blade.gameObject.AddComponent<SpriteRenderer>();
                arrow.damage = 1f;
                arrow.particle_on_arrow = At("fire", root.transform, 0f, 0f, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
                return root;
            });
        }

        static GameObject ShieldPrefab(int id)
        {
            GameObject go = Go("shield_" + id, null, typeof(SpriteRenderer), typeof(DetectPlayer));
            go.layer = LayerMask.NameToLayer("Shield");
            Box<BoxCollider2D>(go, 0.3f, 1.6f, false, "shield_indestructible");
            return go;
        }

        static GameObject HelmetPrefab(string name, int type)
        {
            // type is 0 for the resource helmets and the archer's, and 1 for the swordsman's. The
            // y of 0.6 is replaced by a local 4.1 when an enemy gets its copy.
            GameObject go = Go(name, null, typeof(SpriteRenderer), typeof(DetectPlayer));
            go.transform.position = new Vector3(0f, 0.6f);
            Body(go);
            Box<BoxCollider2D>(go, 1f, 0.4f, false, "helmet");
            HelmetController helmet = Sounds(go.AddComponent<HelmetController>());
            helmet.helmet_hp = 1;
            helmet.helmet_type = type;
            return go;
        }

        static GameObject Fireball()
        {
            // The mass is 0.02 × 90 = 1.8, so under the throw rule above a force F gives a speed
            // of F/90. The tag e_arrow matches enemy arrows and spears, and the 0.5 catch trigger,
            // wider than the 0.3 body, is linked to the controller through Fireball_child.
            return Engine.Asset(() =>
            {
                GameObject ball = Go("fireball", null, typeof(SpriteRenderer));
                Body(ball, false, 0.02f * 90f);
                Circle(ball, 0.3f, true, "e_arrow");
                FireballController controller = ball.AddComponent<FireballController>();
                controller.explosion = ExplosionPrefab("fire_explosion", e => e.is_fire_explosion = true);
                Circle(At("catch", ball.transform, 0f, 0f), 0.5f, true).gameObject.AddComponent<Fireball_child>().fireball_controller = controller;
                return ball;
            });
        }

        // ---- the scene

        static void Build()
        {
            Persistent();
            Camera cam = MainCamera();
            cam.orthographicSize = 15f;
            CameraController cameraController = cam.gameObject.AddComponent<CameraController>();
            cameraController.cam = cam;
            cameraController.colors = new[] { Color.white };
            // SoundEffects only needs its clip fields filled, so the component isn't kept in a
            // local.
            Sounds(Add<SoundEffects>("SoundEffects"));
            Effects effects = Add<Effects>("Effects");
            // The three fire fields share one 2-unit-duration effect and the two poison fields
            // another. The four blood effects are separate objects.
            effects.fire = effects.instantly_burn_fire = effects.small_fire = Fx("fire", 2f);
            effects.poison_effect = effects.poison_dead = Fx("poison", 2f);
            effects.sparks = Fx("sparks");
            effects.wood_chips_1_3 = effects.wood_chips_4_8 = Fx("wood_chips");
            effects.blood_particles = new[] { Fx("blood_0"), Fx("blood_1"), Fx("blood_2"), Fx("blood_3") };
            effects.body_sprites = Sprites(2);
            effects.ice_body_sprites = Sprites(2);
            // The shell is built inside this factory and reached only through poison_shell, its
            // Rigidbody2D. The factory returns only the PoisonBullets object.
            effects.poison_bullets = Engine.Asset(() =>
            {
                GameObject shell = Go("poison_shell");
                Body(shell, false);
                Circle(shell, 0.2f, true);
                shell.AddComponent<PoisonedShell>().poison_explosion = Fx("poison_explosion");
                PoisonBullets bullets = Go("poison_bullets").AddComponent<PoisonBullets>();
                bullets.poison_shell = shell.GetComponent<Rigidbody2D>();
                return bullets.gameObject;
            });

            AudioSource music = Add<AudioSource>("BackgroundMusic");
            music.clip = new AudioClip { length = 120f };
            music.loop = true;
            music.gameObject.AddComponent<BackgroundMusic>().audio = music;
            Background background = Add<Background>("Background");
            background.backgrounds = new[] { Go("bg_1", background.transform), Go("bg_2", background.transform) };
            AudioSource click = Add<AudioSource>("ButtonSound");
            click.clip = new AudioClip { length = 0.2f };
            // ButtonSound is passed on to Canvas, where the Restart and Exit buttons call it.
            ButtonSound buttonSound = click.gameObject.AddComponent<ButtonSound>();
            buttonSound.audio = click;

            // One dot prefab serves both trajectory colours. playerId 1 matches
            // equipment.detectPlayerId and each player shield's DetectPlayer.IdPlayer.
            AimTips tips = Add<AimTips>("AimTips");
            tips.TrajectoryPointPrefeb = tips.TrajectoryPointPrefeb_red = Engine.Asset(() => Go("dot", null, typeof(SpriteRenderer)));
            tips.numOfTrajectoryPoints = 100;
            tips.playerId = 1;

            Transform level = Go("Level").transform;
            // The ground, centred at y -10.8 with height 2, tops out at -9.8, where the lower
            // block's base sits. The kill zone is a 120-wide trigger at y -30, far below the
            // 80-wide ground.
            Box<BoxCollider2D>(At("Ground", level, 0f, -10.8f), 80f, 2f, false, "Ground");
            Box<BoxCollider2D>(At("KillZone", level, 0f, -30f, typeof(ObjectDestroyer)), 120f, 4f, true);
            // The heart floats at (-8, 5) as a 0.6 trigger tagged bonusHP.
            GameObject heart = At("Heart", level, -8f, 5f, typeof(SpriteRenderer), typeof(BonusHP));
            Circle(heart, 0.6f, true, "bonusHP");
            Blocks(level);

            // Player runs before Canvas, which reads its PlayerWeaponController, and the enemy
            // array is built last through Engine.Asset.
            SingleGameController_1 game = Add<SingleGameController_1>("SingleGameController");
            game.camera_trs = cam.transform;
            GameObject player = Player();
            game.player = player;

            Canvas(game, player, buttonSound);
            Add<EnemySpawner>("EnemySpawner").enemies = Engine.Asset(Enemies);
        }

        // Two stacked blocks; the stone on the upper one falls when it breaks and shatters the lower one.
        static void Blocks(Transform level)
        {
            // Block 0, centred at -9.05, spans -9.8 to -8.3. Block 1, 1.5 higher, spans -8.3 to
            // -6.8.
            for (int i = 0; i < 2; i++)
            {
                GameObject block = At("Block_" + i, level, -4f, -9.05f + 1.5f * i, typeof(SpriteRenderer));
                Body(block);
                Box<BoxCollider2D>(block, 1.5f, 1.5f, false, "block");
                block.AddComponent<DestructBlock>().hp_block = 1f;
                // Only the upper block gets a stone.
                if (i == 0) continue;
                // With its centre 1.1 above block 1, the stone's 0.5-high box spans -6.7 to -6.2,
                // 0.1 above the block. Its dynamic body has simulated off, which keeps it out of
                // physics until simulated is set.
                GameObject stone = At("Stone", block.transform, 0f, 1.1f, typeof(SpriteRenderer), typeof(DestroyBlock));
                Body(stone, false).simulated = false;
                Box<BoxCollider2D>(stone, 0.8f, 0.5f);
            }
        }

        // ---- the player: faces right; root at its feet, placed by PlayerAlignment

        static GameObject Player()
        {
            // The root also carries the Animator and PlayerAlignment. The body zone is a 0.8 × 2.6
            // box centred 1.5 up, and the head a 0.5 circle at 3.5.
            GameObject player = Go("Player", null, typeof(Animator), typeof(PlayerAlignment));
            Animator anim = player.GetComponent<Animator>();
            GameObject body = HitZone(player.transform, "body", 0f, 1.5f, "Player");
            GameObject head = HitZone(player.transform, "head", 0f, 3.5f, "Player");
            // The head takes three times the damage with sound type 1; the body takes one times
            // with type 2. Each zone gets its own player_blood effect.
            foreach (PlayerCriticalPointD point in new[] { body, head }.Select(p => p.AddComponent<PlayerCriticalPointD>()))
            {
                point.damage_multiplier = point.name == "head" ? 3f : 1f;
                point.sound_type = point.name == "head" ? 1 : 2;
                point.blood_particles = new[] { Fx("player_blood") };
            }

            // Bow rig: arms at the shoulder, the bow and its arrow in the back hand.
            GameObject rArm = At("R_arm", player.transform, 0.3f, 2.6f);
            // The right arm part hangs 0.76 below the right shoulder at (0.3, 2.6). The left part
            // reaches 0.4 forward from (0, 2.6) and holds the bow 0.3 further out.
            GameObject rArmPart = At("R_arm_part", rArm.transform, 0f, -0.76f, typeof(SpriteRenderer), typeof(HingeJoint2D));
            Body(rArmPart);
            GameObject lArm = At("L_arm", player.transform, 0f, 2.6f);
            GameObject lArmPart = At("L_arm_part", lArm.transform, 0.4f, 0f);
            Body(lArmPart);
            GameObject bow = At("bow", lArmPart.transform, 0.3f, 0f, typeof(SpriteRenderer), typeof(LineRenderer));
            Body(bow);
            GameObject bowPoint = At("bow_point", bow.transform, 0f, 0f);
            GameObject arrow = At("arrow", bow.transform, 0f, 0f, typeof(SpriteRenderer));
            Body(arrow);
            // The arrow held on the bow starts hidden.
            arrow.SetActive(false);

            // Spear rig: the throwing arm and the weapon in hand, the equipment shield's holder.
            GameObject rArmRotate = At("r_arm_rotate", body.transform, 1.4f, 0.3f);
            Body(rArmRotate);
            // The throwing arm pivots 1.4 forward and 0.3 up the body. The spear hangs from it
            // with its blade 0.5 further on, and the shield holder sits 2 ahead of the body.
            GameObject spear = At("spear", rArmRotate.transform, 0f, 0f, typeof(SpriteRenderer));
            Body(spear);
            GameObject spearBlade = At("spear_blade", spear.transform, 0.5f, 0f, typeof(SpriteRenderer));
            GameObject shieldController = At("shieldController", body.transform, 2f, 0f);

            PlayerWeaponController controller = player.AddComponent<PlayerWeaponController>();
            controller.anim = anim;
            // The clip is 0.2 long, the time of the SpearToBowEnd event registered above.
            controller.spear_to_bow_anim = Clip(0.2f);
            controller.body = body.transform;
            controller.head = head.transform;
            controller.bow = bow;
            controller.arrow = arrow;
            controller.spear = spear;
            controller.R_arm_spr_rnd = rArmPart.GetComponent<SpriteRenderer>();

            // The bow aimer shares the controller's arm renderer and the hidden held arrow.
            PlayerAimingBow aimBow = Sounds(player.AddComponent<PlayerAimingBow>());
            aimBow.R_arm = rArm.transform;
            aimBow.L_arm = lArm.transform;
            aimBow.R_arm_part = rArmPart.transform;
            aimBow.L_arm_part = lArmPart.transform;
            aimBow.head = head.transform;
            aimBow.bow = bow.transform;
            aimBow.bow_point = bowPoint.transform;
            aimBow.R_arm_spr_rnd = controller.R_arm_spr_rnd;
            aimBow.bowstring = bow.GetComponent<LineRenderer>();
            aimBow.arrow = arrow;
            // The two arrays repeat a single object each: seven entries of the plain arrow and six
            // of the power arrow.
            GameObject plainArrow = ArrowPrefab("arrow"), powerArrow = ArrowPrefab("power_arrow");
            aimBow.bullets = Enumerable.Repeat(plainArrow, 7).ToArray();
            aimBow.power_bullets = Enumerable.Repeat(powerArrow, 6).ToArray();
            aimBow.base_arrow_holding_time = aimBow.second_base_arrow_holding_time = 0.5f;

            // aimSpear.arrow and aimSpear.spear are the same held spear object, and r_arm_part and
            // r_arm_rotate are the same arm.
            PlayerAimingSpear aimSpear = Sounds(player.AddComponent<PlayerAimingSpear>());
            aimSpear.r_arm_part = rArmRotate.transform;
            aimSpear.head = head.transform;
            aimSpear.body = body.transform;
            aimSpear.r_arm_rotate = rArmRotate.transform;
            aimSpear.arrow = spear;
            aimSpear.spear = spear;
            aimSpear.anim = anim;
            aimSpear.spear_throw_anim = Clip(0.5f);
            aimSpear.shieldController = shieldController;
            aimSpear.base_arrow_holding_time = aimSpear.second_base_arrow_holding_time = 0.5f;

            // Both hit zones point at this one PlayerHPD. body_rgd is the body zone's kinematic
            // Rigidbody2D.
            PlayerHPD hp = Sounds(player.AddComponent<PlayerHPD>());
            hp.hp = 5f;
            hp.body_rgd = body.GetComponent<Rigidbody2D>();
            hp.heal_Particle = Fx("heal").GetComponent<ParticleSystem>();
            body.GetComponent<PlayerCriticalPointD>().hp = head.GetComponent<PlayerCriticalPointD>().hp = hp;

            PlayerEquipment equipment = player.AddComponent<PlayerEquipment>();
            equipment.player_head = head.transform;
            // The sprite counts are 11 bows, and 12 spears and 12 blades, as many as the spear_0
            // to spear_11 resources.
            equipment.bows = Sprites(11);
            equipment.player_bow_spr_rnd = bow.GetComponent<SpriteRenderer>();
            equipment.spears = Sprites(12);
            equipment.spears_blade = Sprites(12);
            equipment.player_spear_spr_rnd = spear.GetComponent<SpriteRenderer>();
            equipment.player_spears_blade_spr_rnd = spearBlade.GetComponent<SpriteRenderer>();
            equipment.player_hp = hp;
            equipment.player_aiming_spear = aimSpear;
            equipment.detectPlayerId = 1;
            equipment.snow = Fx("snow");
            return player;
        }

        // A body part that takes hits: a kinematic body with its collider.
        static GameObject HitZone(Transform parent, string name, float x, float y, string tag)
        {
            // Every hit zone is kinematic. A head is a 0.5 circle; any other zone is a box, 0.8 ×
            // 2.6 for the player and 1 × 3 for enemies, with the given tag.
            GameObject part = At(name, parent, x, y, typeof(SpriteRenderer));
            Body(part);
            if (name == "head") Circle(part, 0.5f, false, tag);
            else Box<BoxCollider2D>(part, tag == "Player" ? 0.8f : 1f, tag == "Player" ? 2.6f : 3f, false, tag);
            return part;
        }

        // A shield skill around the player: shrunk to nothing until raised.
        static T PlayerShield<T>(GameObject player, string name, PlayerSkills skills, Action<GameObject> shape) where T : EnergyShield
        {
            // The shield is raised 2 above the player's feet, and IdPlayer 1 plus the Shield layer
            // mark it as the player's. shape runs before T is added, so the collider is already on
            // the object when T is attached.
            GameObject go = At(name, player.transform, 0f, 2f, typeof(DetectPlayer));
            go.layer = LayerMask.NameToLayer("Shield");
            go.GetComponent<DetectPlayer>().IdPlayer = 1;
            go.transform.localScale = Vector3.zero;
            shape(go);
            T shield = go.AddComponent<T>();
            shield.life_time = 3f;
            shield.player_skills = skills;
            go.SetActive(false);
            return shield;
        }

        // A button on an existing object.
        static Button Tap(GameObject go, UnityEngine.Events.UnityAction onClick)
        {
            // Unlike Host.Button, this turns an existing object (a slot, the pause object) into
            // its own button.
            Button b = go.AddComponent<Button>();
            go.AddComponent<Image>();
            b.onClick.AddListener(onClick);
            return b;
        }

        // ---- the HUD: score, coins and weapon slots, skills, pause, game over

        static void Canvas(SingleGameController_1 game, GameObject player, ButtonSound buttonSound)
        {
            // The HUD is an empty child, and Score starts at 0. The Pause object given to
            // game.PausePanel is also the pause button below.
            Transform canvas = Go("Canvas", null, typeof(Canvas)).transform;
            game.Canvas = Go("Hud", canvas);
            Text score = Label("Score", canvas, "0");
            game.ScoreText = score.gameObject;
            GameObject pauseButton = Go("Pause", canvas);
            game.PausePanel = pauseButton;

            // Coins and weapon slots: slot 0 the plain axe, slots 1-2 the shop's battle slots.
            GameInventoryPanel inventory = Add<GameInventoryPanel>("Inventory", canvas);
            // PlayerWeapons goes on the inventory panel's own object, which also gets the
            // RectTransform used as the slots canvas.
            inventory.money_count_text = Label("Coins", inventory.transform);
            PlayerWeapons weapons = inventory.gameObject.AddComponent<PlayerWeapons>();
            inventory.player_weapons = weapons;
            weapons.WeaponsPanel = Go("Weapons", inventory.transform).AddComponent<RectTransform>();
            weapons.Weapons_slots_canvas = inventory.gameObject.AddComponent<RectTransform>();
            weapons.icons_of_all_weapons = Sprites(6);
            weapons.hand = Go("Hand", inventory.transform);
            weapons.hand.SetActive(false);
            CurrentWeapon current = Add<CurrentWeapon>("CurrentWeapon");
            current.fire_damage_per_second = current.poison_damage_per_second = 1f;
            current.fire_damage_duration = current.poison_damage_duration = current.freezing_duration = 2f;
            current.player_weapon_controller = player.GetComponent<PlayerWeaponController>();
            current.player_weapons = weapons;
            current.arrow_img = new Sprite();
            current.spear_img = new Sprite();
            Transform held = current.player_weapon_controller.spear.transform;
            // Five effects, effect_1 to effect_5, hang on the held spear and start hidden.
            current.arrow_effects = Enumerable.Range(1, 5).Select(i => Go("effect_" + i, held)).ToArray();
            Array.ForEach(current.arrow_effects, e => e.SetActive(false));
            weapons.weapon_slots = new GameObject[3];
            weapons.weapons_slot_img = new Image[3];
            weapons.arrows_count_text = new Text[3];
            current.slot_select_imgs = new GameObject[3];
            // Each of the three slots is its own button whose click runs its SwitchWeapon, with a
            // Count label and a Selected marker. All four arrays share the slot index.
            for (int i = 0; i < 3; i++)
            {
                GameObject slot = Go("Slot" + i, weapons.WeaponsPanel);
                SwitchWeapon switcher = slot.AddComponent<SwitchWeapon>();
                switcher.slot_id = i;
                weapons.weapons_slot_img[i] = Tap(slot, switcher.ChangehWeapon).image;
                weapons.arrows_count_text[i] = Label("Count", slot.transform);
                current.slot_select_imgs[i] = Go("Selected", slot.transform);
                weapons.weapon_slots[i] = slot;
            }
            // The first slot's image also serves as first_weapon_slot_img.
            current.first_weapon_slot_img = weapons.weapons_slot_img[0];

            // Skills: a button per shield, with its reload fill.
            PlayerSkills skills = Add<PlayerSkills>("Skills", canvas);
            // The energy shield is a radius-3 circle and the bow shield a 0.6 × 4 box 1.8 in
            // front; both reload in 4.
            game.Skills_Canvas = skills.gameObject;
            skills.SkillsPanel = skills.gameObject.AddComponent<RectTransform>();
            skills.energy_shield = PlayerShield<EnergyShield>(player, "EnergyShield", skills, go => Circle(go, 3f, true));
            skills.bow_shield = PlayerShield<BowShield>(player, "BowShield", skills, go => Box<BoxCollider2D>(go, 0.6f, 4f, true).offset = new Vector2(1.8f, 0f));
            // The flying shield's plate sits 3 out from a pivot 2 up: an indestructible
            // Shield-layer box of player 1. The flying shield starts inactive.
            skills.flying_shield = At("FlyingShield", player.transform, 0f, 2f).AddComponent<Flying_Shield_K>();
            skills.flying_shield.rotation_speed = 120f;
            skills.flying_shield.accelerate_rate = 3f;
            skills.flying_shield.accelerate_duraction = 0.5f;
            skills.flying_shield.reload_time = 2f;
            GameObject plate = At("plate", skills.flying_shield.transform, 3f, 0f, typeof(DetectPlayer));
            plate.GetComponent<DetectPlayer>().IdPlayer = 1;
            plate.layer = LayerMask.NameToLayer("Shield");
            Box<BoxCollider2D>(plate, 0.3f, 1.6f, false, "shield_indestructible");
            skills.flying_shield.gameObject.SetActive(false);
            skills.energy_shield_reload_time = skills.bow_shield_reload_time = 4f;
            // Each skill button is an object under Skills with its own Reload image. Shield1,
            // Shield2 and Shield3 go with the energy, bow and flying shields.
            skills.energy_shield_bt = Tap(Go("EnergyShield", skills.transform), skills.Shield1).gameObject;
            skills.bow_shield_bt = Tap(Go("BowShield", skills.transform), skills.Shield2).gameObject;
            skills.flying_shield_bt = Tap(Go("FlyingShield", skills.transform), skills.Shield3).gameObject;
            skills.energy_shield_icon = skills.energy_shield_bt.GetComponent<Image>();
            skills.bow_shield_icon = skills.bow_shield_bt.GetComponent<Image>();
            skills.flying_shield_icon = skills.flying_shield_bt.GetComponent<Image>();
            skills.energy_shield_reload_img = Add<Image>("Reload", skills.energy_shield_bt.transform);
            skills.bow_shield_reload_img = Add<Image>("Reload", skills.bow_shield_bt.transform);
            skills.flying_shield_reload_img = Add<Image>("Reload", skills.flying_shield_bt.transform);
            // One blank sprite serves as all three reflecting sprites.
            skills.energy_shield_reflecting_sprite = skills.bow_shield_reflecting_sprite = skills.flying_shield_reflecting_sprite = new Sprite();

            // Pause: the pause button, the panel with resume, restart, exit, sound, music and background.
            PauseGame pause = Add<PauseGame>("PauseGame");
            // The Pause object from the top is wired twice, as pause_button and as a button
            // calling Pause. Resume calls the same method.
            pause.pause_button = pauseButton;
            pause.score_text = score.gameObject;
            pause.pause_panel = Go("PausePanel", canvas);
            pause.Shading = Go("Shading", canvas);
            Tap(pauseButton, pause.Pause);
            Transform panel = pause.pause_panel.transform;
            Button("Resume", panel, pause.Pause);
            // Restart and Exit first call PauseGame, then have ButtonSound load level1 or
            // MainMenu.
            Button("Restart", panel, () => { pause.Reload(); buttonSound.PlaySoundAndLoadScene("level1"); });
            Button("Exit", panel, () => { pause.Exit(); buttonSound.PlaySoundAndLoadScene("MainMenu"); });
            pause.sound_img = Button("Sound", panel, pause.Sound).image;
            pause.music_img = Button("Music", panel, pause.Music).image;
            // background_text is the Label inside the Background button.
            pause.background_text = Label("Text", Button("Background", panel, pause.ChangeBackGround).transform);
            pause.sound_on = new Sprite { name = "sound_on" };
            pause.sound_off = new Sprite { name = "sound_off" };
            pause.music_on = new Sprite { name = "music_on" };
            pause.music_off = new Sprite { name = "music_off" };
            pause.pause_panel.SetActive(false);
            pause.Shading.SetActive(false);

            // Game over: score, best score, the round's statistics and coins; sharing (with its watermark), the
            // rewarded videos (one for rounds of 20+ coins, one for fewer) and the leaderboard.
            ScoreController scores = Add<ScoreController>("ScoreController");
            // The leaderboard and share components sit on the ScoreController's own object.
            scores.leader_board = scores.gameObject.AddComponent<Leaderboard>();
            scores.score_text_in_game = score;
            Transform over = Go("GameOver", canvas).transform;
            scores.GameOverCanvas = over.gameObject;
            scores.score_text_in_game_over_panel = Label("Score", over);
            scores.best_score_text = Label("Best", over);
            scores.headshots_count_text = Label("Headshots", over);
            scores.shot_down_apples_count_text = Label("Apples", over);
            scores.released_arrows_count_text = Label("Arrows", over);
            scores.money_count_text = Label("Coins", over);
            scores.accuracy_text = Label("Accuracy", over);
            NativeShareController share = scores.gameObject.AddComponent<NativeShareController>();
            // The share watermark sits on the main canvas and starts hidden.
            share.watermark = Go("Watermark", canvas);
            share.watermark.SetActive(false);
            // Share passes an empty text.
            scores.share_button = Button("Share", over, () => share.ShareScreenshotWithText("")).gameObject;
            scores.share_right = Go("ShareRight", over).AddComponent<RectTransform>();
            scores.new_high_score = Go("NewHighScore", over).AddComponent<RectTransform>();
            scores.money = Go("Money", over).AddComponent<RectTransform>();
            scores.rewarted_button = Button("Reward", over, scores.ShowRewardVideo).gameObject.AddComponent<RectTransform>();
            scores.Rewarted_button_20_coins = Button("Reward20", over, scores.ShowRewardVideo).gameObject.AddComponent<RectTransform>();
            // Both reward buttons start at scale 0 and call the same ShowRewardVideo.
            scores.rewarted_button.localScale = scores.Rewarted_button_20_coins.localScale = Vector3.zero;
            Button("Leaderboard", over, scores.leader_board.ShowLeaderboard);
            // The game-over Restart and Exit repeat the pause panel's listeners.
            Button("Restart", over, () => { pause.Reload(); buttonSound.PlaySoundAndLoadScene("level1"); });
            Button("Exit", over, () => { pause.Exit(); buttonSound.PlaySoundAndLoadScene("MainMenu"); });
        }

        // ---- enemy prefabs, in the order they come: each stands on its platform ("enemy_platform", gone 4 s after its
        // death), faces left

        static E_hp Enemy(string name, float x, float y, E_hp.types_of_enemies type, float hp)
        {
            // The root sits at world (x, y) with the feet at y: the 1 × 3 body zone centred 1.5 up
            // spans 0 to 3, and the head circle sits at 3.5. Enemy heads double the damage.
            GameObject root = At(name, null, x, y, typeof(Animator));
            E_hp e = root.AddComponent<E_hp>();
            e.enemy_type = type;
            e.hp = hp;
            e.anim = root.GetComponent<Animator>();
            GameObject body = HitZone(root.transform, "body", 0f, 1.5f, "Enemy");
            GameObject head = HitZone(root.transform, "head", 0f, 3.5f, "Enemy");
            foreach (GameObject part in new[] { body, head })
            {
                E_criticalPoint point = part.AddComponent<E_criticalPoint>();
                point.hp = e;
                point.damage_multiplier = part == head ? 2f : 1f;
            }
            e.body_trs = body.transform;
            e.body_sprites = new[] { body.GetComponent<SpriteRenderer>(), head.GetComponent<SpriteRenderer>() };
            // Death gets the body's Rigidbody2D, the head's in rgd_bodies, and a money_reward of
            // 1.
            E_dead dead = root.AddComponent<E_dead>();
            dead.body_rgd = body.GetComponent<Rigidbody2D>();
            dead.rgd_bodies = new[] { head.GetComponent<Rigidbody2D>() };
            dead.money_reward = 1;
            // The platform's 3 × 1 box, centred 0.5 below the root, spans -1 to 0, so the feet
            // rest on its top.
            GameObject platform = At("enemy_platform", root.transform, 0f, -0.5f, typeof(SpriteRenderer), typeof(EnemyPlatform));
            Box<BoxCollider2D>(platform, 3f, 1f);
            dead.enemy_platform = platform.GetComponent<EnemyPlatform>();
            return e;
        }

        /// <summary>
        /// Transform.Find looks at direct children by name, and HitZone makes body and head direct
        /// children of the root.
        /// </summary>
        static Transform Part(E_hp e, string name) { return e.transform.Find(name); }

        static GameObject[] Enemies()
        {
            // Archer: aims and shoots arrows that hurt the player; a helmet on its head.
            E_hp archer = Enemy("Archer", 6f, -2f, E_hp.types_of_enemies.archer, 2f);
            // The archer's shoulders sit 0.3 and 0.6 toward negative x, the way it faces, at 2.6
            // up. Four of its parts get kinematic bodies.
            EnemyAimingD aim = Sounds(archer.gameObject.AddComponent<EnemyAimingD>());
            aim.head = Part(archer, "head");
            aim.R_arm = At("R_arm", archer.transform, -0.3f, 2.6f).transform;
            aim.R_arm_part = At("R_arm_part", aim.R_arm, 0f, 0f, typeof(SpriteRenderer), typeof(HingeJoint2D)).transform;
            aim.R_arm_spr_rnd = aim.R_arm_part.GetComponent<SpriteRenderer>();
            aim.L_arm = At("L_arm", archer.transform, -0.6f, 2.6f).transform;
            aim.L_arm_part = At("L_arm_part", aim.L_arm, 0f, -0.6f).transform;
            aim.bow = At("bow", aim.L_arm_part, 0f, -0.6f, typeof(SpriteRenderer), typeof(LineRenderer)).transform;
            aim.bowstring = aim.bow.GetComponent<LineRenderer>();
            aim.bow_point = At("bow_point", aim.bow, 0f, 0f).transform;
            aim.arrow = At("arrow", aim.bow, 0f, 0f, typeof(SpriteRenderer));
            foreach (Transform t in new[] { aim.R_arm_part, aim.L_arm_part, aim.bow, aim.arrow.transform }) Body(t.gameObject);
            // The enemy arrow is a one-piece projectile tagged e_arrow with mass 3.9 and isSpear
            // false.
            aim.bullet = Engine.Asset(() => Projectile("e_arrow", -1, "e_arrow", 0.02f * 195f, false));
            // Instantiate copies the helmet asset under the archer. A local y of 4.1 puts the
            // 0.4-high helmet at 3.9 to 4.3, over the head circle's top at 4.0, and E_dead.helmet
            // gets the copy's controller.
            GameObject helmet = UnityEngine.Object.Instantiate(Engine.Asset(() => HelmetPrefab("Helmet", 0)), archer.transform);
            helmet.transform.localPosition = new Vector3(0f, 4.1f);
            archer.GetComponent<E_dead>().helmet = helmet.GetComponent<HelmetController>();

            // Swordsman: walks with his shield to the player and strikes; his helmet heals the player when hit.
            E_hp swordsman = Enemy("Swordsman", 14f, -9.74f, E_hp.types_of_enemies.swordsman, 3f);
            // The swordsman walks at 5 and runs at 8, with the sword in the right hand and the
            // shield in the left.
            SwordsmanMove move = Sounds(swordsman.gameObject.AddComponent<SwordsmanMove>());
            move.with_shield = true;
            move.walk_speed = 5f;
            move.run_speed = 8f;
            move.L_arm_part = Body(At("L_arm_part", swordsman.transform, -0.5f, 2f));
            move.R_arm_part = Body(At("R_arm_part", swordsman.transform, -0.5f, 2.5f));
            GameObject sword = At("sword", move.R_arm_part.transform, -0.7f, 0f, typeof(SpriteRenderer));
            move.sword_rgb = Body(sword);
            // The sword trigger is 1.5 × 0.2. The shield is a solid 0.3 × 2.2 box tagged shield
            // with 2 hp, and part_1 and part_2 are the same effect object.
            Box<CapsuleCollider2D>(sword, 1.5f, 0.2f, true);
            move.sword_in_right_hand = true;
            GameObject shield = At("shield", move.L_arm_part.transform, -0.4f, -0.2f, typeof(SpriteRenderer));
            move.shield_rgb = Body(shield);
            Box<BoxCollider2D>(shield, 0.3f, 2.2f, false, "shield");
            Shield wood = Sounds(shield.AddComponent<Shield>());
            wood.hp = 2f;
            wood.swordsman_script = move;
            wood.part_1 = wood.part_2 = Fx("shield_part", 3f);
            // The swordsman's helmet is type 1 and is placed like the archer's.
            GameObject cap = UnityEngine.Object.Instantiate(Engine.Asset(() => HelmetPrefab("Helmet", 1)), swordsman.transform);
            cap.transform.localPosition = new Vector3(0f, 4.1f);
            swordsman.GetComponent<E_dead>().helmet = cap.GetComponent<HelmetController>();

            // Fire mage: lobs fireballs; sees arrows coming, raises its energy shield or teleports.
            E_hp mage = Enemy("Mage", 12f, 7f, E_hp.types_of_enemies.mage, 2f);
            E_mageAttack attack = mage.gameObject.AddComponent<E_mageAttack>();
            // The mage calls Fireball for its own asset; the flyer calls it again below.
            attack.fireball = Fireball();
            attack.fireball_spawn_point = At("fireball_spawn_point", mage.transform, -0.6f, 0.3f).transform;
            attack.minShotDelay = 4f;
            attack.maxShotDelay = 6f;
            attack.use_shield = attack.use_teleport = true;
            attack.shield_life_time = 2f;
            attack.shield_reload_time = 5f;
            attack.teleport_reload_time = 5f;
            attack.teleport_start_particles = Fx("teleport");
            attack.staff_rgb = Body(At("staff", mage.transform, -0.7f, 1.5f, typeof(SpriteRenderer)));
            attack.L_arm_part_rgb = Body(At("L_arm_part", mage.transform, -0.5f, 2f));
            // Both detector offsets lie 4 units to the mage's left, from 3 below the root to 6
            // above. The detector and the mage reference each other.
            E_ArrowDetector detector = At("ArrowDetector", mage.transform, 0f, 0f).AddComponent<E_ArrowDetector>();
            detector.mage = attack;
            detector.start_offset = new Vector2(-4f, -3f);
            detector.end_offset = new Vector2(-4f, 6f);
            attack.arrow_detector = detector;
            // The mage's energy shield sits 1.8 up as a radius-2.2 trigger at scale 0.
            GameObject energy = At("EnergyShield", mage.transform, 0f, 1.8f);
            energy.transform.localScale = Vector3.zero;
            Circle(energy, 2.2f, true);
            attack.e_energy_shield = energy.AddComponent<E_EnergyShield>();

            // Spearman: throws spears at the player.
            E_hp spearman = Enemy("Spearman", 1f, 3f, E_hp.types_of_enemies.spearman, 2f);
            // The spear sits 2 out along the body's -x, turned 180° so that its local x points
            // left, the way the spearman faces. Its bullet keeps isSpear true.
            EnemySpearmanAiming throwing = Sounds(spearman.gameObject.AddComponent<EnemySpearmanAiming>());
            throwing.head = Part(spearman, "head");
            throwing.body = Part(spearman, "body");
            throwing.r_arm_part = Body(At("r_arm_part", throwing.body, -1f, 0f)).transform;
            throwing.spear = At("spear", throwing.body, -2f, 0f, typeof(SpriteRenderer));
            throwing.spear.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
            Body(throwing.spear);
            throwing.bullet = Engine.Asset(() => Projectile("e_spear", -1, "e_arrow", 0.02f * 195f));
            throwing.anim = spearman.anim;
            throwing.spear_throw_anim = Clip(1f);
            throwing.minShotDelay = 1f;
            throwing.maxShotDelay = 3f;

            // Flyer: flies about and lobs fireballs; nothing in the game hurts it.
            FlyingEnemy_1 flyer = Sounds(At("Flyer", null, 8f, 11f, typeof(SpriteRenderer)).AddComponent<FlyingEnemy_1>());
            // The flyer is a SpriteRenderer object with FlyingEnemy_1 and has no E_hp, hit zones
            // or platform.
            flyer.fireball = Fireball();
            flyer.fireball_spawn_point = At("fireball_spawn_point", flyer.transform, -0.5f, 0f).transform;
            return new[] { archer.gameObject, swordsman.gameObject, mage.gameObject, spearman.gameObject, flyer.gameObject };
        }
    }
}
