/*
 * Plays level1 of the single-player game: aiming and throwing by slingshot drags, weapon slots,
 * enemies and their damage states, shield skills, pause, restart and game over. Battle is the
 * usual setup: it loads the menu then level1 and removes the EnemySpawner. It instantiates only
 * the enemies a test names from the spawner's prefabs, and keeps the first enemy's arrow prefab
 * for ArrowAtThePlayer. Owned and Skill simulate shop purchases by writing PlayerPrefs and calling
 * NewProcess, so they must run before Battle. Until steps frames up to a time limit and reports
 * whether its condition held. Thrown finds the thrown axe by its "Arrow" tag.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class SinglePlayerTests : GameTest
{
    /// <summary>
    /// Set by each Battle call and used only by ArrowAtThePlayer.
    /// </summary>
    GameObject enemyArrow;

    // The battle, reached as a run of the game reaches it (the menu first). In place of the spawner only the named
    // enemies come, from its prefabs: the others shoot at moments of their own choosing. Then the time the player's
    // weapon takes to come to hand.
    void Battle(params string[] enemies)
    {
        Load("MainMenu");
        Engine.LoadScene("level1");
        EnemySpawner spawner = Object.FindObjectOfType<EnemySpawner>();
        // The spawner's enemies array is still read after DestroyImmediate: only the Unity object
        // is gone, and the managed fields remain readable.
        enemyArrow = spawner.enemies[0].GetComponent<EnemyAimingD>().bullet;
        Object.DestroyImmediate(spawner.gameObject);
        foreach (GameObject e in spawner.enemies.Where(e => enemies.Contains(e.name)))
            Object.Instantiate(e).name = e.name;
        Engine.Step(0.45f);
    }

    // A slingshot drag from the middle of the screen (24 px a world unit); the throw goes the other way.
    static void Throw(float dx, float dy, float seconds = 0.1f)
    {
        // For example, Throw(-136, -88) drags from (640, 360) to (504, 272). That is about 5.67 by
        // 3.67 world units down and left, so the axe flies up and right.
        Host.Drag(new Vector2(640, 360), new Vector2(640 + dx, 360 + dy), seconds);
    }

    // Frames until the condition holds; false if it did not within the time.
    static bool Until(Func<bool> done, float seconds = 3f)
    {
        // A missed condition returns false rather than failing, so callers wrap the call in
        // Assert.True. The condition is checked once more after the loop, so the last frame
        // counts.
        for (float t = 0; t < seconds && !done(); t += Engine.FrameTime) Engine.Step(Engine.FrameTime);
        return done();
    }

    static T The<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
    static PlayerHPD Player { get { return The<PlayerHPD>("Player"); } }
    static AxeController Thrown() { return Object.FindObjectsOfType<AxeController>().FirstOrDefault(a => a.CompareTag("Arrow")); }

    // Throws that hit the archer's head or body, from where the player stands, at once.
    static void Headshot() { Throw(-136, -88); }
    /// <summary>
    /// Both shots depend on exact pixel drags from where the player stands, so changing throw force
    /// or positions will make them miss.
    /// </summary>
    static void BodyShot() { Throw(-136, -66); }

    // Axes bought in the shop and put in the first battle slot; the next run loads them.
    void Owned(int axe, int count)
    {
        // The three keys mark the axe as owned, set its count and put it in battle slot 2. In the
        // battle, the Slot1 button then selects it.
        PlayerPrefs.SetInt("axe_" + axe, 1);
        PlayerPrefs.SetInt("axe_count_" + axe, count);
        PlayerPrefs.SetInt("current_axe_slot2_id", axe);
        // NewProcess makes the following Battle read these prefs as a fresh run would.
        NewProcess();
    }

    [Fact]
    public void DragAimsWithAHintAndReleaseThrowsWithTheDragsForce()
    {
        Battle();
        AimTips tips = The<AimTips>("AimTips");
        // Moving from (640, 360) to (580, 324) is a drag of 60 by 36 px, or 2.5 by 1.5 units. Its
        // angle, atan(1.5 / 2.5) ≈ 31°, turns the body, and the hint's first point shows while the
        // finger is down.
        Engine.Touch(0, new Vector2(640, 360));
        Engine.Step(0.05f);
        Engine.Touch(0, new Vector2(580, 324));
        Engine.Step(0.05f);
        Assert.True(tips.trajectoryPoints[0].activeSelf);
        Assert.Equal(31f, GameObject.Find("Player/body").transform.eulerAngles.z, 0);
        Engine.Release(0);
        Assert.True(Until(() => Thrown() != null));
        Assert.False(tips.trajectoryPoints[0].activeSelf);

        // A drag of (2.5, 1.5) units: its length² × 142 / 202 units a second along the aim, as the hint drew it.
        Vector2 velocity = Thrown().rgb.velocity;
        // 2.5² + 1.5² = 8.5, so the speed is 8.5 × 142 / 202 ≈ 5.98 units a second. It points at
        // 31°, opposite the down-left drag.
        Assert.Equal(8.5f * 142 / 202, velocity.magnitude, 2);
        Assert.Equal(31f, Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg, 0);
        Assert.Equal(1, Player_statistics.arrows_count);
    }

    [Fact]
    public void SlotsSwitchWeaponsEachThrowSpendsAndSpentAxesStaySpent()
    {
        // Two axes of kind 1 are owned. Slot1 selects weapon 1, and each throw lowers the count by
        // one. At 0 the selection falls back to weapon 0.
        Owned(1, 2);
        Battle();
        Assert.Equal("2", Text("Canvas/Inventory/Weapons/Slot1/Count"));
        Host.Click("Canvas/Inventory/Weapons/Slot1");
        Engine.Step(0.25f);
        Assert.Equal(1, CurrentWeapon.instance.current_weapon_id);
        BodyShot();
        Assert.True(Until(() => Thrown() != null));
        Assert.Equal("axe_1(Clone)", Thrown().transform.root.name);
        Assert.Equal("1", Text("Canvas/Inventory/Weapons/Slot1/Count"));
        Engine.Step(0.5f);
        Throw(-100, -20);
        Engine.Step(0.3f);
        Assert.Equal("0", Text("Canvas/Inventory/Weapons/Slot1/Count"));
        Assert.Equal(0, CurrentWeapon.instance.current_weapon_id);

        // Leaving by the pause menu and starting a new process shows the spent count was saved:
        // axe_count[1] reads 0.
        Host.Click("Canvas/Pause");
        Host.Click("Canvas/PausePanel/Exit");
        Engine.Step(0.3f);
        NewProcess();
        Load("MainMenu");
        Assert.Equal(0, PlayerInventory.axe_count[1]);
    }

    [Fact]
    public void ALongHoldWithAnOwnedSpearThrowsThePowerSpear()
    {
        PlayerPrefs.SetInt("current_spear_id", 10);
        NewProcess();
        Battle();
        // With spear 10 saved as current, a 1.2 s hold throws p_spear_10. A quick 0.1 s drag 0.5 s
        // later throws the ordinary axe_0.
        Throw(-100, -60, 1.2f);
        Assert.True(Until(() => GameObject.Find("p_spear_10(Clone)") != null));
        Engine.Step(0.5f);
        Throw(-100, -60);
        Assert.True(Until(() => GameObject.Find("axe_0(Clone)") != null));
    }

    // An older stand-alone aimer, put on the player in place of the weapon controller and its aimers, with their links.
    static MonoBehaviour Aimer(Type type)
    {
        GameObject player = GameObject.Find("Player");
        MonoBehaviour aimer = (MonoBehaviour)player.AddComponent(type);
        foreach (MonoBehaviour old in new MonoBehaviour[] { player.GetComponent<PlayerAimingBow>(), player.GetComponent<PlayerAimingSpear>() })
            foreach (var f in type.GetFields().Where(f => old.GetType().GetField(f.Name)?.FieldType == f.FieldType))
                f.SetValue(aimer, old.GetType().GetField(f.Name).GetValue(old));
        Object.Destroy(player.GetComponent<PlayerWeaponController>());
        Object.Destroy(player.GetComponent<PlayerAimingSpear>());
        Engine.Step(0.1f);
        return aimer;
    }

    [Fact]
    public void TheOldBowAimerShootsAndWithAnOwnedBowAHoldShootsThePowerVolley()
    {
        PlayerPrefs.SetInt("current_bow_id", 1);
        NewProcess();
        Battle();
        // With bow 1 saved, a quick drag with PlayerAimingD shoots one arrow, and a 1.2 s hold
        // shoots three power_arrow clones.
        Aimer(typeof(PlayerAimingD));
        Throw(-100, -60);
        Assert.Single(Object.FindObjectsOfType<ArrowControllerD>());
        Throw(-100, -60, 1.2f);
        Assert.Equal(3, Object.FindObjectsOfType<ArrowControllerD>().Count(a => a.name == "power_arrow(Clone)"));
    }

    [Theory]
    [InlineData(typeof(SpearAiming))]
    [InlineData(typeof(SpearAiming_0))]
    public void TheOldSpearAimersThrowOnTheThrowAnimation(Type type)
    {
        Battle();
        GameObject axe = GameObject.Find("Player").GetComponent<PlayerAimingSpear>().spear_bullet;
        // The old aimer gets the player's axe prefab as its only spear. Until allows 1 s for the
        // throw animation to release it, and a positive x velocity means it flies right, opposite
        // the drag.
        type.GetField("spears").SetValue(Aimer(type), new[] { axe });
        Throw(-100, -60);
        Assert.True(Until(() => Thrown() != null, 1f));
        Assert.True(Thrown().rgb.velocity.x > 0);
    }

    [Fact]
    public void AnAxeSticksWhereItHitsAndDamagesByBodyPart()
    {
        Battle("Archer");
        BodyShot();
        // A body shot leaves the axe stuck (isStack) under the archer's body transform. The archer
        // drops to 1 hp, and the throw counts one hit and no headshot.
        Assert.True(Until(() => Thrown() != null && Thrown().isStack));
        Assert.Equal("body", Thrown().transform.parent.name);
        Assert.Equal(1f, The<E_hp>("Archer").hp);
        Assert.Equal(1, Player_statistics.number_of_hits);
        Assert.Equal(0, Player_statistics.headshots_count);
    }

    [Fact]
    public void AnAxeBreaksTheShieldAndKnocksOffTheHelmetWhichHealsOrPays()
    {
        Battle("Swordsman");
        // This drag hits the swordsman's shield, which is gone after 1.5 s. In the second Battle a
        // slightly steeper drag knocks the helmet loose instead: it leaves its parent, turns
        // dynamic and pays 5 coins.
        Throw(-110, -42);
        Engine.Step(1.5f);
        SwordsmanMove swordsman = The<SwordsmanMove>("Swordsman");
        Assert.False(swordsman.with_shield);
        Assert.False(swordsman.shield_rgb.gameObject.activeSelf);

        Battle("Swordsman");
        int coins = GameInventoryPanel.instance.money_count;
        Throw(-118, -46);
        HelmetController helmet = The<E_dead>("Swordsman").helmet;
        Assert.True(Until(() => helmet.transform.parent == null));
        Assert.False(helmet.GetComponent<Rigidbody2D>().isKinematic);
        Assert.Equal(coins + 5, GameInventoryPanel.instance.money_count);
    }

    [Fact]
    public void AnAxeArrivingHandleFirstBouncesOffUnharmed()
    {
        Battle("Archer");
        // An axe_0 head turned 180° with angleBlade 0 flies right at 6 units a second. Arriving
        // handle first, it sets isHandle, stops dead, leaves the archer at its full 2 hp and does
        // not stick to the body.
        GameObject axe = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Axe/axe_0"), new Vector3(2f, 0f), Quaternion.identity);
        AxeController head = axe.GetComponentInChildren<AxeController>();
        head.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
        head.angleBlade = 0f;
        head.rgb.velocity = new Vector2(6f, 0f);
        Assert.True(Until(() => head.isHandle, 1f));
        Assert.Equal(Vector2.zero, head.rgb.velocity);
        Engine.Step(0.5f);
        Assert.Equal(2f, The<E_hp>("Archer").hp);
        Assert.NotEqual("body", head.transform.parent.name);
    }

    [Fact]
    public void ABrokenBlockDropsItsStoneOnTheBlockBelow()
    {
        Battle();
        // This low throw breaks Block_1. The stone it drops then breaks Block_0 within 2 s,
        // leaving fading pieces.
        Throw(-144, -20);
        Assert.True(Until(() => GameObject.Find("Block_1") == null));
        Assert.NotNull(GameObject.Find("Block_0"));
        Assert.True(Until(() => GameObject.Find("Block_0") == null, 2f));
        Assert.NotEmpty(Object.FindObjectsOfType<FadeAndDestroy>());
    }

    [Fact]
    public void AHeadshotKillsTheFirstEnemyWhichFallsPaysScoresDropsItsHelmetAndGoesWithItsPlatformAsTheNextCome()
    {
        Load("MainMenu");
        Load("level1");
        // Here the spawner is left in place, so exactly one enemy exists at first and the archer
        // keeps its "(Clone)" name.
        Assert.Single(Object.FindObjectsOfType<E_hp>());
        Engine.Step(0.35f);
        Headshot();
        E_hp archer = The<E_hp>("Archer(Clone)");
        Assert.True(Until(() => archer.isDead));
        Engine.Step(Engine.FrameTime);
        Assert.False(archer.body_trs.GetComponent<Rigidbody2D>().isKinematic);
        Assert.Null(archer.GetComponent<E_dead>().helmet.transform.parent);
        Assert.Equal("1", Text("Canvas/Score"));
        // A headshot kill pays (headshots in a row + 1) × 2 × the reward.
        Assert.Equal("4", Text("Canvas/Inventory/Coins"));
        string[] texts = GameObject.Find("Canvas").GetComponentsInChildren<FloatingText>().Select(t => t.damageText.text).ToArray();
        // The floating texts appear in order: the headshot label, the score point, then the coins
        // paid.
        Assert.Equal(new[] { "HEADSHOT", "+1", "+4" }, texts);
        Assert.Equal(1, Player_statistics.headshots_count);
        Assert.True(SingleGameController_1.instance.firs_enemy_was_killed);
        // The next enemy, the mage, comes with the swordsman beside it.
        Assert.NotNull(GameObject.Find("Mage(Clone)"));
        Assert.NotNull(GameObject.Find("Swordsman(Clone)"));
        EnemyPlatform platform = archer.GetComponent<E_dead>().enemy_platform;
        // The dead archer and its platform are still there at 3.8 s and are destroyed by 4.1 s.
        Engine.Step(3.8f);
        Assert.True(archer != null && platform != null);
        Engine.Step(0.3f);
        Assert.True(archer == null && platform == null);
    }

    [Fact]
    public void WithTheOtherHandLevel1IsMirroredAndAMirroredDragStillThrowsAtTheEnemy()
    {
        // A value of 0 for player_potision mirrors the level. The drag (136, -88) is Headshot
        // mirrored in x and still kills the archer.
        PlayerPrefs.SetInt("player_potision", 0);
        NewProcess();
        Battle("Archer");
        Throw(136, -88);
        Assert.True(Until(() => The<E_hp>("Archer").isDead));
    }

    [Theory]
    [InlineData(1, E_hp.states.on_fire, true, E_hp.states.on_fire)]
    [InlineData(2, E_hp.states.frozen, false, E_hp.states.normal)]
    [InlineData(3, E_hp.states.poisoned, true, E_hp.states.normal)]
    public void FireIceAndPoisonAxesPutTheEnemyInTheirState(int axe, E_hp.states state, bool diesOfIt, E_hp.states after)
    {
        // Each case owns one axe of its kind, and the body shot leaves the archer at 1 hp in that
        // axe's state. 2.2 s later fire and poison have killed it, while ice has worn off with the
        // archer alive. A dead burning archer still reads on_fire, and a dead poisoned one reads
        // normal.
        Owned(axe, 1);
        Battle("Archer");
        Host.Click("Canvas/Inventory/Weapons/Slot1");
        Engine.Step(0.25f);
        BodyShot();
        E_hp archer = The<E_hp>("Archer");
        Assert.True(Until(() => archer.current_state == state));
        Assert.Equal(1f, archer.hp, 1);
        Engine.Step(2.2f);
        Assert.Equal(diesOfIt, archer.isDead);
        Assert.Equal(after, archer.current_state);
    }

    // An enemy frozen by an ice blast (at 2 hp): a fire axe thaws it as it sets it on fire; poison takes no hold on
    // the ice, which thaws in its time.
    [Theory]
    [InlineData(1, E_hp.states.on_fire)]
    [InlineData(3, E_hp.states.normal)]
    public void FireAndPoisonAxesDoNotLeaveAFrozenEnemyFrozen(int axe, E_hp.states after)
    {
        Owned(axe, 1);
        Battle("Archer");
        Host.Click("Canvas/Inventory/Weapons/Slot1");
        Engine.Step(0.25f);
        E_hp archer = The<E_hp>("Archer");
        archer.GetComponentInChildren<E_criticalPoint>().FreezeEnemy();
        BodyShot();
        Assert.True(Until(() => archer.hp < 2));
        // The animator being enabled again is how the thaw is observed here, before the state is
        // read.
        Assert.True(Until(() => archer.anim.enabled, 2.2f));
        Assert.Equal(after, archer.current_state);
    }

    [Fact]
    public void AnArrowHittingAFlyingAxeBouncesOffIt()
    {
        Battle();
        // A player arrow flies right at 15 units a second toward an axe_0 placed 3 units ahead at
        // the same height. The arrow must stick (isStack) within 1 s.
        GameObject arrow = Object.Instantiate(The<PlayerAimingBow>("Player").bullets[0], new Vector3(0f, 10f), Quaternion.identity);
        arrow.GetComponent<Rigidbody2D>().velocity = new Vector2(15f, 0f);
        Object.Instantiate(Resources.Load<GameObject>("Prefabs/Axe/axe_0"), new Vector3(3f, 10f), Quaternion.identity);
        Assert.True(Until(() => arrow.GetComponent<ArrowControllerD>().isStack, 1f));
    }

    [Theory]
    [InlineData(4)]
    [InlineData(5)]
    public void ExplosiveAndBlackHoleAxesKillWhatIsInTheirRadius(int axe)
    {
        // Axe 4 explodes and axe 5 opens a black hole. Both kill the archer, but only with axe 5
        // is its platform gone 0.2 s later.
        Owned(axe, 1);
        Battle("Archer");
        Host.Click("Canvas/Inventory/Weapons/Slot1");
        Engine.Step(0.25f);
        BodyShot();
        E_hp archer = The<E_hp>("Archer");
        Assert.True(Until(() => archer.isDead));
        Engine.Step(0.2f);
        Assert.Equal(axe == 5, archer.GetComponent<E_dead>().enemy_platform == null);
    }

    [Theory]
    [InlineData("Archer")]
    [InlineData("Mage")]
    [InlineData("Spearman")]
    [InlineData("Flyer")]
    public void ArchersMagesSpearmenAndFlyersHurtThePlayer(string enemy)
    {
        Battle(enemy);
        // Up to 30 s is allowed for the lone enemy to take any of the player's 5 hp, or to kill
        // outright.
        Assert.True(Until(() => Player.hp < 5 || SingleGameController_1.instance.isPlayerDead, 30f));
    }

    [Fact]
    public void TheSwordsmanWalksUpToThePlayerAndHisBlowKills()
    {
        Battle("Swordsman");
        Assert.True(Until(() => SingleGameController_1.instance.isPlayerDead, 7f));
        // The swordsman stops 3 units right of the player, within 0.1, and kills with an
        // attack_with_shield_ animation state.
        Assert.Equal(GameObject.Find("Player").transform.position.x + 3f, GameObject.Find("Swordsman").transform.position.x, 1);
        Assert.StartsWith("attack_with_shield_", The<Animator>("Swordsman").state);
    }

    [Theory]
    [InlineData(typeof(SwordsmanMove_old))]
    [InlineData(typeof(SwordsmanWithShield_test))]
    public void TheOlderSwordsmenWalkUpAndSwing(Type type)
    {
        Battle("Swordsman");
        GameObject swordsman = GameObject.Find("Swordsman");
        // DOKill stops the current mover's tweens on the transform before it is replaced. The old
        // movers get a run speed of 10, a target x of -14 where they have that field, and one
        // AudioClip to play.
        DG.Tweening.ShortcutExtensions.DOKill(swordsman.transform);
        Object.Destroy(swordsman.GetComponent<SwordsmanMove>());
        MonoBehaviour old = (MonoBehaviour)swordsman.AddComponent(type);
        type.GetField("run_speed").SetValue(old, 10f);
        type.GetField("target_pos_x")?.SetValue(old, -14f);
        type.GetField("attack_sounds").SetValue(old, new[] { new AudioClip() });
        Assert.True(Until(() => The<Animator>("Swordsman").state.StartsWith("attack_"), 6f));
        Assert.True(swordsman.transform.position.x < -13.9f);
    }

    // A player's axe flying at the mage, across the line where the mage sees it coming.
    static AxeController AxeAtTheMage()
    {
        // The axe starts at (6, 8.5) moving right at 15 units a second. Player 1 owns it, so the
        // mage treats it as the player's throw.
        GameObject axe = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Axe/axe_0"), new Vector3(6f, 8.5f), Quaternion.identity);
        AxeController head = axe.GetComponentInChildren<AxeController>();
        head.player = 1;
        head.rgb.velocity = new Vector2(15f, 0f);
        return head;
    }

    [Fact]
    public void TheMageRaisesItsShieldAgainstAnAxeThenTeleportsWhileItReloads()
    {
        Battle("Mage");
        // After 1.7 s the mage's shield raises against the first axe, which is destroyed without
        // harm. Once the shield drops, within 2.5 s, a second axe makes the mage teleport, again
        // unharmed at 2 hp.
        Engine.Step(1.7f);
        E_hp mage = The<E_hp>("Mage");
        AxeController first = AxeAtTheMage();
        E_EnergyShield shield = mage.GetComponentInChildren<E_EnergyShield>();
        Assert.True(Until(() => first == null, 1f));
        Assert.True(shield.is_active);
        Assert.Equal(2f, mage.hp);

        Assert.True(Until(() => !shield.is_active, 2.5f));
        float x = mage.transform.position.x;
        AxeAtTheMage();
        Assert.True(Until(() => mage.transform.position.x != x, 1f));
        Assert.Equal(2f, mage.hp);
    }

    // The round's 4 coins are banked also when they equal the coins saved before.
    [Theory]
    [InlineData(10)]
    [InlineData(4)]
    public void AtZeroHpThePlayerDiesAndTheGameOverShowsTheRoundAndBanksItsCoins(int coins)
    {
        PlayerPrefs.SetInt("money_count", coins);
        NewProcess();
        Battle("Archer", "Swordsman");
        Headshot();
        Assert.True(Until(() => The<E_hp>("Archer").isDead));
        // The headshot kills the archer, then the swordsman kills the player. After 1.1 s the
        // game-over panel shows one throw, one headshot, 100% accuracy and 4 coins, all added to
        // money_count.
        Assert.True(Until(() => SingleGameController_1.instance.isPlayerDead, 7f));
        Assert.True(GameObject.Find("Player/body").GetComponent<Rigidbody2D>().isKinematic == false);
        Engine.Step(1.1f);
        Assert.Equal("Score: 1", Text("Canvas/GameOver/Score"));
        Assert.Equal("Best: 1", Text("Canvas/GameOver/Best"));
        Assert.Equal("x 1", Text("Canvas/GameOver/Headshots"));
        Assert.Equal("x 1", Text("Canvas/GameOver/Arrows"));
        Assert.Equal(" 100%", Text("Canvas/GameOver/Accuracy"));
        Assert.Equal("4", Text("Canvas/GameOver/Coins"));
        Assert.Equal("Canvas/Inventory: not active", Text("Canvas/Inventory"));
        Assert.Equal(coins + 4, PlayerPrefs.GetInt("money_count"));
        Assert.Equal(1, PlayerPrefs.GetInt("total_deaths"));
        // The death adds one to exactly one of b_qar and b_qar_k.
        Assert.Equal(1, PlayerPrefs.GetInt("b_qar") + PlayerPrefs.GetInt("b_qar_k"));
        // The share button hides for the new best score and comes back a second later.
        Assert.Equal("Canvas/GameOver/Share: not active", Text("Canvas/GameOver/Share"));
        Engine.Step(1f);
        Assert.Equal("Canvas/GameOver/Share: active", Text("Canvas/GameOver/Share"));
    }

    // The archer's arrow, flying at the player at a height: it hits whatever body part is there.
    GameObject ArrowAtThePlayer(float y)
    {
        // The arrow starts at x -12 moving left at 15 units a second and turned 180°, so its
        // height alone decides which body part it meets.
        GameObject arrow = Object.Instantiate(enemyArrow, new Vector3(-12f, y), Quaternion.Euler(0f, 0f, 180f));
        arrow.GetComponent<Rigidbody2D>().velocity = new Vector2(-15f, 0f);
        return arrow;
    }

    [Fact]
    public void ArrowsHurtThePlayerByBodyPartAndTheHeadCountsThrice()
    {
        Battle();
        // At y -8 the hit takes 1 hp (5 → 4). At y -6.2 the head takes three times that (4 → 1).
        ArrowAtThePlayer(-8f);
        Assert.True(Until(() => Player.hp < 5, 1f));
        Assert.Equal(4f, Player.hp);
        ArrowAtThePlayer(-6.2f);
        Assert.True(Until(() => Player.hp < 4, 1f));
        Assert.Equal(1f, Player.hp);
    }

    [Fact]
    public void TheHeartAndTheSwordsmansHelmetHealTheHurtPlayer()
    {
        Battle();
        ArrowAtThePlayer(-8f);
        Assert.True(Until(() => Player.hp < 5, 1f));
        Assert.Contains(GameObject.Find("Player").GetComponentsInChildren<Transform>(), t => t.CompareTag("e_arrow"));
        // This throw takes the heart, which heals to 5 and, one frame later, clears the arrows
        // stuck in the player. In the second Battle, the helmet knocked off by (-118, -46) also
        // heals the player back to 5.
        Throw(-55, -110);
        Assert.True(Until(() => GameObject.Find("Heart") == null, 2f));
        Assert.Equal(5f, Player.hp);
        Engine.Step(Engine.FrameTime);
        Assert.DoesNotContain(GameObject.Find("Player").GetComponentsInChildren<Transform>(), t => t.CompareTag("e_arrow"));

        Battle("Swordsman");
        ArrowAtThePlayer(-8f);
        Assert.True(Until(() => Player.hp < 5, 1f));
        Throw(-118, -46);
        Assert.True(Until(() => Player.hp == 5, 2f));
    }

    // The protective skill bought in the shop; the next run loads it.
    void Skill(int skill)
    {
        PlayerPrefs.SetInt("current_protective_skill", skill);
        NewProcess();
    }

    [Theory]
    [InlineData(0, "EnergyShield")]
    [InlineData(1, "BowShield")]
    public void AShieldSkillStopsEnemyArrowsForItsLifeThenReloads(int skill, string name)
    {
        Skill(skill);
        Battle();
        // Only the chosen skill's button appears. The active shield destroys an arrow at y -6.2,
        // which would otherwise cost 3 hp. By 2.8 s the shield is off, and a tap does nothing
        // until about 4 s more of reload have passed.
        Assert.Equal(new[] { name }, GameObject.Find("Canvas/Skills").GetComponentsInChildren<Button>().Select(b => b.name));
        Host.Click("Canvas/Skills/" + name);
        EnergyShield shield = The<EnergyShield>(name);
        Assert.True(shield.is_active);
        Engine.Step(0.3f);
        GameObject arrow = ArrowAtThePlayer(-6.2f);
        Engine.Step(0.5f);
        Assert.True(arrow == null);
        Assert.Equal(5f, Player.hp);

        Engine.Step(2.5f);
        Assert.False(shield.is_active);
        Host.Click("Canvas/Skills/" + name);
        Assert.False(shield.is_active);
        Engine.Step(4f);
        Host.Click("Canvas/Skills/" + name);
        Assert.True(shield.is_active);
    }

    [Fact]
    public void TheReflectingEnergyShieldSendsTheArrowBack()
    {
        // Skill 3 uses the EnergyShield button too, but reflects: the arrow heads back right and
        // the player keeps 5 hp.
        Skill(3);
        Battle();
        Host.Click("Canvas/Skills/EnergyShield");
        Engine.Step(0.3f);
        GameObject arrow = ArrowAtThePlayer(-6.2f);
        Engine.Step(0.5f);
        Assert.True(arrow.GetComponent<Rigidbody2D>().velocity.x > 0);
        Assert.Equal(5f, Player.hp);
    }

    [Fact]
    public void TheFlyingShieldTurnsBackFasterOnItsButtonThenReloads()
    {
        Skill(2);
        Battle();
        Flying_Shield_K shield = The<Flying_Shield_K>("FlyingShield");
        // The flying shield is active from the start. A tap sets it to -360 degrees a second, and
        // after 0.6 s it is back at -120. A tap during the reload changes nothing, and 1.5 s later
        // a tap turns it to 360.
        Assert.True(shield.is_active);
        Host.Click("Canvas/Skills/FlyingShield");
        Assert.Equal(-360f, shield.rotation_speed);
        Engine.Step(0.6f);
        Assert.Equal(-120f, shield.rotation_speed);
        Host.Click("Canvas/Skills/FlyingShield");
        Assert.Equal(-120f, shield.rotation_speed);
        Engine.Step(1.5f);
        Host.Click("Canvas/Skills/FlyingShield");
        Assert.Equal(360f, shield.rotation_speed);
    }

    [Fact]
    public void PauseStopsTimeAndResumeGoesOnWhileSoundMusicAndBackgroundApply()
    {
        PlayerPrefs.SetInt("background_id", 0);
        Battle("Swordsman");
        // Pause sets the time scale to 0 and hides the score. While paused, the swordsman stands
        // still and a drag throws no axe.
        Host.Click("Canvas/Pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Canvas/PausePanel: active", Text("Canvas/PausePanel"));
        Assert.Equal("Canvas/Score: not active", Text("Canvas/Score"));
        Transform swordsman = GameObject.Find("Swordsman").transform;
        float x = swordsman.position.x;
        Throw(-100, -60);
        Engine.Step(1f);
        Assert.Equal(x, swordsman.position.x);
        Assert.Null(Thrown());

        // Each button toggles its global flag. The music flag starts or stops the background music
        // and swaps the button's icon. Background steps from id 0 to 1, shown as "bg\n1" and
        // saved.
        bool sound = GlobalVariables.sound, music = GlobalVariables.music;
        Host.Click("Canvas/PausePanel/Sound");
        Host.Click("Canvas/PausePanel/Music");
        Host.Click("Canvas/PausePanel/Background");
        Assert.Equal(!sound, GlobalVariables.sound);
        Assert.Equal(!music, GlobalVariables.music);
        Assert.Equal(!music, BackgroundMusic.Instance.audio.isPlaying);
        Assert.Equal(!music ? "music_on" : "music_off", The<Image>("Canvas/PausePanel/Music").sprite.name);
        Assert.Equal("bg\n1", Text("Canvas/PausePanel/Background/Text"));
        Assert.Equal(1, PlayerPrefs.GetInt("background_id"));

        // Resume restores a time scale of 1, and the swordsman walks left again.
        Host.Click("Canvas/PausePanel/Resume");
        Assert.Equal(1f, Time.timeScale);
        Engine.Step(0.5f);
        Assert.True(swordsman.position.x < x);
    }

    [Fact]
    public void RestartReloadsTheBattleExitGoesToTheMenuAndEscapePausesThenLeaves()
    {
        Battle();
        SingleGameController_1 round = SingleGameController_1.instance;
        Host.Click("Canvas/Pause");
        // Restart reloads level1 with a new controller instance and counts one load on
        // Status_Scene. Exit reaches MainMenu with time running again.
        Host.Click("Canvas/PausePanel/Restart");
        Engine.Step(0.3f);
        Assert.Equal("level1", Engine.ActiveScene);
        Assert.NotSame(round, SingleGameController_1.instance);
        Assert.Equal(1, Assets.All_Scripts.Status_Scene.Inst.count_load_level1_scene);
        Host.Click("Canvas/Pause");
        Host.Click("Canvas/PausePanel/Exit");
        Engine.Step(0.3f);
        Assert.Equal("MainMenu", Engine.ActiveScene);
        Assert.Equal(1f, Time.timeScale);

        // An empty level0 is registered so the second Escape has a scene to load; the first Escape
        // only pauses.
        Engine.RegisterScene("level0", () => { });
        Load("level1");
        Host.Command("key Escape");
        Assert.True(PauseGame.instance.isPaused);
        Host.Command("key Escape");
        Assert.Equal("level0", Engine.ActiveScene);
    }
}
