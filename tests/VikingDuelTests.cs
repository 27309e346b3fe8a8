/*
 * Drives the two-viking duel scene and the main menu through a scripted engine and host, with
 * simulated touches, clicks and timed frame steps, and checks aiming, throwing, hearts, respawns,
 * shields, bonus hearts, the block level, game over, pause, older viking components and the menu's
 * archers. Aim computes the screen drag that lands an axe on a world point, and Drag plays such
 * drags for one or more fingers at once. Press and Lift hold and release single fingers so tests
 * can check which viking each touch controls. Until and fixed Engine.Step calls give physics,
 * timers and respawns time to run before each assertion.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class VikingDuelTests : GameTest
{
    /// <summary>
    /// Read from the singleton on every use, so after a scene load or respawn it returns the
    /// instance that is current at that moment.
    /// </summary>
    Multi_Score_Conroller Score { get { return Multi_Score_Conroller.Instance; } }

    /// <summary>The duel with both vikings up on their towers.</summary>
    void LoadDuel()
    {
        Load("level_tower");
        Engine.Step(1f);
    }

    /// <summary>
    /// World position of the child at path body/head, used as the target for throws at the other
    /// viking.
    /// </summary>
    static Vector2 Head(Component viking) { return viking.transform.Find("body/head").position; }

    /// <summary>
    /// The screen drag (pressed, lifted) on the viking's half that throws its axe from its hand onto a target,
    /// leaving at the given angle: pulled back opposite the throw, by the length that gives the speed needed.
    /// </summary>
    static Vector2[] Aim(Component viking, Vector2 target, float angle = 60f)
    {
        // The throw starts from the viking's "arrow" child, so the distances below are measured
        // from there.
        Vector2 hand = viking.transform.Find("arrow").position;
        // side is +1 when the target lies to the right of the hand and -1 when it lies to the
        // left; dx is always a positive distance.
        float dx = Mathf.Abs(target.x - hand.x), dy = target.y - hand.y, a = angle * Mathf.Deg2Rad, side = Mathf.Sign(target.x - hand.x);
        // Launch speed from the projectile range equation at angle a. For example, dx = 10, dy = 0
        // and 60° give sqrt(981 / (2 · 0.25 · 17.32)) ≈ 10.64. The target must lie below the line
        // at angle a (dx·tan a > dy), otherwise the root is of a negative number and gives NaN.
        float speed = Mathf.Sqrt(9.81f * dx * dx / (2f * Mathf.Cos(a) * Mathf.Cos(a) * (dx * Mathf.Tan(a) - dy)));
        // Inverts a relation in which speed grows with the square of the pull length, giving the
        // drag length that produces the speed above.
        float pull = Mathf.Sqrt(speed * 4.04f / (142f * 0.02f));
        // The press lands at x = -8·side, on the half opposite the target, and the lift is moved
        // back from it against the throw direction by the pull length.
        Vector2 press = new Vector2(-8f * side, 0f), lift = press - new Vector2(side * Mathf.Cos(a), Mathf.Sin(a)) * pull;
        return new Vector2[] { Camera.main.WorldToScreenPoint(press), Camera.main.WorldToScreenPoint(lift) };
    }

    /// <summary>Fingers 0, 1, ... drag at once through the host, each along its (pressed, lifted) pair, and are lifted together.</summary>
    static void Drag(params Vector2[][] fingers)
    {
        // Every finger's press point and lift point go to the host together, so all fingers move
        // over the same span of 20.5 frame times and are released at the same moment.
        Host.Drag(fingers.Select(f => f[0]).ToArray(), fingers.Select(f => f[1]).ToArray(), 20.5f * Engine.FrameTime);
    }

    /// <summary>Runs frames until the condition holds, at most the given seconds; tells whether it held.</summary>
    static bool Until(System.Func<bool> condition, float seconds)
    {
        // Steps in 0.1 s slices, and the condition is checked again after the loop, so a condition
        // that first becomes true on the last step still counts.
        for (float t = 0f; t < seconds && !condition(); t += 0.1f) Engine.Step(0.1f);
        return condition();
    }

    [Fact]
    public void EachFingerThrowsItsVikingsAxeAndAKillCostsTheOtherAHeartAndRespawnsIt()
    {
        LoadDuel();
        AimingVikingsPlayerOne one = AimingVikingsPlayerOne.Instance;
        AimingVikingsPlayerTwo two = AimingVikingsPlayerTwo.Instance;
        // The second finger presses at world x = 8 and drags 30 pixels to the right; because a
        // throw leaves opposite the drag, player two's axe should fly left.
        Vector2 lob = Camera.main.WorldToScreenPoint(new Vector2(8f, 0f));
        Drag(Aim(one, Head(two)), new[] { lob, lob + new Vector2(30f, 0f) });
        Engine.Step(0.5f);
        // Single also asserts that exactly one axe belongs to player two.
        Assert.True(Object.FindObjectsOfType<AxeController>().Single(a => a.player == 2).rgb.velocity.x < 0f);
        Assert.True(Until(() => two.is_Dead, 5f));
        Assert.False(one.is_Dead);
        Assert.False(Score.heart_Two_Player[0].activeSelf);
        Assert.True(Score.heart_Two_Player[1].activeSelf && Score.heart_One_Player[0].activeSelf);
        // After the respawn delay, Unity's bool conversion makes the old destroyed reference
        // false, while the Instance now points to a new, living viking.
        Engine.Step(3.5f);
        Assert.False(two);
        Assert.False(AimingVikingsPlayerTwo.Instance.is_Dead);
    }

    static void Kill(Component viking) { viking.GetComponent<PlayerHPD>().TakeDamage(1000f); }

    /// <summary>A finger put down at one screen point and moved to another, left down.</summary>
    static void Press(int finger, Vector2 from, Vector2 to)
    {
        Engine.Touch(finger, from);
        Engine.Step(Engine.FrameTime);
        Engine.Touch(finger, to);
        Engine.Step(Engine.FrameTime);
    }

    static void Lift(int finger)
    {
        Engine.Release(finger);
        Engine.Step(Engine.FrameTime);
    }

    [Fact]
    public void AFingerAimsOnlyTheVikingOnItsHalfWhicheverWayItMovesAndTheOtherFingerGoesOn()
    {
        LoadDuel();
        AimingVikingsPlayerOne one = AimingVikingsPlayerOne.Instance;
        AimingVikingsPlayerTwo two = AimingVikingsPlayerTwo.Instance;
        // Finger 1 starts on the right half, so it aims player two; finger 0 then moves on the
        // left half and must leave two.angle as it was.
        Press(1, new Vector2(980f, 300f), new Vector2(1080f, 250f));
        float aim = two.angle;
        Press(0, new Vector2(300f, 300f), new Vector2(400f, 300f));
        Assert.Equal(aim, two.angle);
        Lift(0);
        Assert.False(one.isAiming);
        // A tap with no movement, then a lift, must not start or finish an aim for player one,
        // while finger 1 stays down and player two keeps aiming.
        Engine.Touch(0, new Vector2(300f, 300f));
        Engine.Step(Engine.FrameTime);
        Lift(0);
        Assert.True(two.isAiming);
        Assert.False(one.isAiming);
        Kill(one);
        // With player one dead, finger 0 still drags left and then back right, and lifting finger
        // 1 must end player two's aim anyway.
        Press(0, new Vector2(300f, 300f), new Vector2(200f, 300f));
        Engine.Touch(0, new Vector2(250f, 300f));
        Lift(1);
        Assert.False(two.isAiming);
    }

    /// <summary>Player one's (e_arrow) or player two's (Arrow) axe, dropped from above onto a point, blade or handle first.</summary>
    static void DropAxe(string tag, Vector2 onto, bool handleFirst = false)
    {
        // Spawned 3 units above the point, so the one-second step gives it time to fall onto it.
        GameObject axe = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Axe/axe_0"), onto + Vector2.up * 3f, Quaternion.identity);
        // The tag on the AxeController decides which side the hit counts for.
        axe.GetComponentInChildren<AxeController>().tag = tag;
        // Turning the "axe" child by 180° makes the handle point down, so the handle strikes
        // first.
        if (handleFirst) axe.transform.Find("axe").localRotation = Quaternion.Euler(0f, 0f, 180f);
        Engine.Step(1f);
        Object.Destroy(axe);
    }

    [Fact]
    public void WithTheAimingTipSetOnTheDuelsAimShowsItsHint()
    {
        Load("MainMenu");
        Host.Click("Canvas/MainPanel/Settings");
        // The setting is switched on in the menu before the duel loads, so the duel must pick it
        // up when it starts.
        Host.Click("Canvas/SettingsPanel/AimingTip");
        LoadDuel();
        Press(0, new Vector2(300f, 300f), new Vector2(200f, 250f));
        GameObject dot = GameObject.Find("AimTips").GetComponent<AimTips>().trajectoryPoints[0];
        Assert.True(dot.activeSelf);
        // The first trajectory dot must be shown fully opaque, with alpha 1.
        Assert.Equal(1f, dot.GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void TheBonusHeartGivesALostHeartBackToTheSideWhoseAxeHitsIt()
    {
        LoadDuel();
        // Killing both vikings first leaves each side one heart short, so a heart given back shows
        // up in slot 0.
        Kill(AimingVikingsPlayerOne.Instance);
        Kill(AimingVikingsPlayerTwo.Instance);
        Assert.False(Score.heart_One_Player[0].activeSelf || Score.heart_Two_Player[0].activeSelf);
        Bonus_Heart_MultiPlayer heart = Bonus_Heart_MultiPlayer.Instance;
        heart.VisibleHeart();
        DropAxe("e_arrow", heart.transform.position, true);
        Assert.True(Score.heart_One_Player[0].activeSelf);
        // After the catch the heart's collider is off, and player two's heart stays lost.
        Assert.False(Score.heart_Two_Player[0].activeSelf || heart.GetComponent<Collider2D>().enabled);
        heart.VisibleHeart();
        // The heart is shown again and this time hit blade first by player two's axe.
        DropAxe("Arrow", heart.transform.position);
        Assert.True(Score.heart_Two_Player[0].activeSelf);
    }

    [Fact]
    public void AVikingWearsItsHelmetAndItsShieldTakesAnAxeAndShattersUnderTheNext()
    {
        // Set before the level loads so the vikings spawn wearing this helmet and shield.
        PlayerInventory.current_shield_id = PlayerInventory.current_helmet_id = 1;
        LoadDuel();
        AimingVikingsPlayerOne one = AimingVikingsPlayerOne.Instance;
        AimingVikingsPlayerTwo two = AimingVikingsPlayerTwo.Instance;
        Assert.Equal(two.head, two.GetComponent<PlayerHPD>().helmet.transform.parent);
        Assert.Equal(2, two.GetComponent<PlayerHPD>().helmet.GetComponent<DetectPlayer>().IdPlayer);
        Shield_Controller_Viking shield = two.GetComponentInChildren<Shield_Controller_Viking>();
        Drag(Aim(one, shield.transform.position));
        // The first hit only lowers the shield's hp below 2.5; the next line checks that the
        // shield still exists.
        Assert.True(Until(() => shield.hp < 2.5f, 5f));
        Assert.True(shield);
        Drag(Aim(one, shield.transform.position));
        // The second hit destroys the shield and leaves fading pieces behind, which are gone 1.5 s
        // later, and the viking behind it survives.
        Assert.True(Until(() => !shield, 5f));
        Assert.NotEmpty(Object.FindObjectsOfType<FadeAndDestroy>());
        Assert.False(two.is_Dead);
        Engine.Step(1.5f);
        Assert.Empty(Object.FindObjectsOfType<FadeAndDestroy>());
    }

    [Fact]
    public void TheBlockLevelRisesBetweenTheVikingsAndANormalRespawnTakesItAway()
    {
        LoadDuel();
        Multi_Spawn_Controller.Instance.SpawnBlock();
        Engine.Step(0.05f);
        Spawn_Block_Vikings_Controller level = Object.FindObjectOfType<Spawn_Block_Vikings_Controller>();
        // After 0.05 s only the first block is up; block 3 is up once a further 0.5 s has passed.
        Assert.True(level.blocks[0].activeSelf && !level.blocks[3].activeSelf);
        Engine.Step(0.5f);
        Assert.True(level.blocks[3].activeSelf);
        // Both vikings are moved to the same height, compared to 3 decimal places.
        Assert.Equal(-9.74f, AimingVikingsPlayerOne.Instance.transform.position.y, 3);
        Assert.Equal(-9.74f, AimingVikingsPlayerTwo.Instance.transform.position.y, 3);
        Kill(AimingVikingsPlayerTwo.Instance);
        Engine.Step(3.5f);
        Assert.False(level);
    }

    [Fact]
    public void AtFiveKillsTheWinnerShowsThenGameOverAndALaterKillCostsNoHeart()
    {
        LoadDuel();
        for (int kill = 0; kill < 5; kill++)
        {
            Kill(AimingVikingsPlayerTwo.Instance);
            // Four seconds per kill cover the respawn, so each loop iteration hits a fresh
            // player-two viking.
            Engine.Step(4f);
        }
        Engine.Step(0.5f);
        Assert.All(Score.heart_Two_Player, h => Assert.False(h.activeSelf));
        Assert.True(Score.over_Game);
        Assert.True(AimingVikingsPlayerOne.Instance.win_Player.activeSelf);
        Assert.True(Host.Find("Canvas/GameOver").activeSelf);
        // GameObject.Find returns null for an inactive object, so the pause control is hidden once
        // the game is over.
        Assert.Null(GameObject.Find("PauseGame"));
        Kill(AimingVikingsPlayerOne.Instance);
        Engine.Step(4f);
        // Because the game is already over, this kill leaves all of player one's hearts showing.
        Assert.All(Score.heart_One_Player, h => Assert.True(h.activeSelf));
        Host.Click("Canvas/GameOver/Menu");
        Engine.Step(0.2f);
        Assert.Equal("MainMenu", Engine.ActiveScene);
    }

    [Fact]
    public void WhileTheDuelIsPausedTouchesThrowNothing()
    {
        LoadDuel();
        Host.Click("Canvas/Pause");
        // Pausing hides the hearts panel, so Find returns null for it.
        Assert.Null(GameObject.Find("Canvas/HeartsOne"));
        Drag(Aim(AimingVikingsPlayerOne.Instance, Head(AimingVikingsPlayerTwo.Instance)));
        Host.Click("Canvas/PausePanel/Resume");
        Engine.Step(0.5f);
        // A drag made while paused leaves no axe in the scene, even after play resumes.
        Assert.Empty(Object.FindObjectsOfType<AxeController>());
        Assert.True(Host.Find("Canvas/HeartsOne").activeSelf);
    }

    [Theory]
    [InlineData(typeof(Viking_One_Player), 1f)]
    [InlineData(typeof(Viking_Two_Player), -1f)]
    public void AnOlderVikingPlacedInTheDuelThrowsWhereItAimsAndDodgesWithACooldown(System.Type type, float side)
    {
        LoadDuel();
        // The older viking components are given a SingleGameController to work alongside, and
        // dynamic lets both viking types go through the same calls.
        Host.Add<SingleGameController_1>("SingleGameController");
        GameObject go = Host.Go("OldViking", null, type, typeof(Animator));
        dynamic viking = go.GetComponent(type);
        viking.anim = go.GetComponent<Animator>();
        viking.head = Host.Go("head", go.transform).transform;
        viking.body = Host.Go("body", go.transform).transform;
        viking.spear = Host.Go("spear", go.transform);
        viking.spears = new[] { Resources.Load<GameObject>("Prefabs/Axe/axe_0") };
        viking.spear_throw_anim = new AnimationClip { length = 1f };
        Engine.Step(0.1f);
        // Aiming from the origin toward (-2·side, -2) turns the body by 45° toward the throw side:
        // z = 45 when side is 1, and 315 when side is -1.
        viking.RotateAimingBlog(Vector3.zero, new Vector3(-2f * side, -2f));
        Assert.Equal((360f + 45f * side) % 360f, viking.body.eulerAngles.z, 2);
        viking.LaunchSpear();
        Engine.Step(0.3f);
        // The second launch falls inside the cooldown, which is why Single finds exactly one axe.
        viking.LaunchSpear();
        Engine.Step(0.3f);
        Vector2 velocity = Object.FindObjectsOfType<AxeController>().Single().rgb.velocity;
        // Expected x speed: 4800 · 0.02 / 4.04 ≈ 23.76, times cos 45° ≈ 16.80, signed by side.
        Assert.Equal(side * 4800f * 0.02f / 4.04f * Mathf.Cos(Mathf.PI / 4f), velocity.x, 2);
        Assert.True(velocity.y > 0f);
        viking.Dodge("jump");
        // The crouch, sent while the jump is running, is ignored; the jump also resets the body's
        // aim angle to 0.
        viking.Dodge("crouch");
        Engine.Step(0.1f);
        Assert.Equal("jump", viking.anim.state);
        Assert.Equal(0f, viking.body.eulerAngles.z, 2);
        Engine.Step(0.7f);
        // Once the cooldown has passed, a crouch is accepted.
        viking.Dodge("crouch");
        Assert.Equal("crouch", viking.anim.state);
    }

    [Fact]
    public void TheMenusArchersShootEachOtherAFallenOneComesBackOnItsSideAndAStrayArrowIsDropped()
    {
        Load("MainMenu");
        ME_Aiming[] first = Object.FindObjectsOfType<ME_Aiming>();
        Assert.Equal(new[] { -18f, 18f }, first.Select(a => a.target_x).OrderBy(x => x));
        // Both archers must sit on the side their is_left_enemy flag names, that is, on negative x
        // when it is true.
        Assert.Equal(2, first.Count(a => a.is_left_enemy == a.transform.position.x < 0f));
        Assert.True(Until(() => first.Any(a => !a), 60f));
        Engine.Step(1f);
        // The archer that appears a second after one falls is on the fallen one's side, at ±18,
        // and aims at the opposite x.
        ME_Aiming next = Object.FindObjectsOfType<ME_Aiming>().Except(first).First();
        Assert.Contains(first.Where(a => !a), a => a.is_left_enemy == next.is_left_enemy);
        Assert.Equal(next.is_left_enemy ? -18f : 18f, next.transform.position.x);
        Assert.Equal(-next.transform.position.x, next.target_x);
        // A projectile placed far off at x = 60 must be destroyed within 3.5 s.
        GameObject stray = Object.Instantiate(next.bullet, new Vector2(60f, 0f), Quaternion.identity);
        Engine.Step(3.5f);
        Assert.False(stray);
    }
}
