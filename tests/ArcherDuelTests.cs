/*
 * Plays the local archer duel through the host. Each test starts already in the duel, aims by
 * dragging in screen space and moves the engine clock forward. It then reads health bars, HP
 * components, floating texts and the game's singletons. Shoot is the common path: a drag that
 * pulls away from the other archer, then one second of frames so the arrow can land before
 * anything is asserted. GameTest gives each test fresh statics, so shared counters such as
 * arrows_count start from their first values here.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The local archer duel: scene "ArcherDuel", entered from the menu. The left archer is aimed from
/// the left half of the screen, the right one from the right half: pull back 100 px (and down a little) and let go.</summary>
public class ArcherDuelTests : GameTest
{
    /// <summary>
    /// These are screen points, one in each archer's half. Shoot splits the halves at x 640, so One
    /// (x 300) aims the left archer and Two (x 980) aims the right one.
    /// </summary>
    static readonly Vector2 One = new Vector2(300f, 300f), Two = new Vector2(980f, 300f);
    const float Body = 4f, Head = 9f;   // how far down the pull goes for a flat shot into the other archer's body or head

    /// <summary>
    /// The menu is loaded first because the duel is entered from it. Each Load runs 0.1 s of
    /// frames.
    /// </summary>
    public ArcherDuelTests()
    {
        Load("MainMenu");
        Load("ArcherDuel");
    }

    /// <summary>
    /// The pull goes 100 px outward and `down` px lower. For example, from One with Body it runs
    /// from (300,300) to (200,296) over 0.3 s, and from Two it ends at (1080,296). The 1 s step
    /// lets the arrow fly and hit before the caller checks anything.
    /// </summary>
    static void Shoot(Vector2 from, float down)
    {
        Host.Drag(from, from + new Vector2(from.x < 640f ? -100f : 100f, -down), 0.3f);
        Engine.Step(1f);
    }

    static float Bar(string side) { return Host.Find("Slider_HP_Player_" + side).GetComponent<Slider>().value; }
    /// <summary>
    /// This is looked up again on every read. After a respawn it gives the new archer's component,
    /// which the respawn tests compare with an older one.
    /// </summary>
    static E_HP_K HpTwo { get { return Player_Two_Aiming_K.Instance.GetComponent<E_HP_K>(); } }
    /// <summary>
    /// Collects the labels of all floating texts on screen at once. The tests search these for
    /// HEADSHOT, +1 and WINNER!.
    /// </summary>
    static string[] FloatingTexts() { return Object.FindObjectsOfType<FloatingText>().Select(t => t.damageText.text).ToArray(); }
    /// <summary>
    /// The arrows are dropped first and then the weapon id is set. As the tests use them, 1 burns,
    /// 2 freezes, 3 poisons and 4 explodes.
    /// </summary>
    static void SpecialArrowsForOne(int weapon)
    {
        Bonus_K.Instance.DropArrow("One");
        Current_Weapon_Player_One_K.instance.current_weapon_id = weapon;
    }

    [Fact]
    public void ADragShootsAnArrowThatSticksInTheOtherArcher()
    {
        Shoot(One, Body);
        Engine.Step(0.5f);
        // One body hit takes 40 of the 100 health, leaving 60.
        Assert.Equal(60f, Bar("Two"));
        // The arrow sticks by becoming a child of the part it hit.
        Assert.Equal("body", Object.FindObjectOfType<Arrrow_Controller_K>().transform.parent.name);
        Shoot(Two, Body);
        Engine.Step(0.5f);
        Assert.Equal(60f, Bar("One"));
        // Both archers' shots are added to this one shared counter.
        Assert.Equal(2, Player_statistics.arrows_count);
    }

    [Fact]
    public void AHeadshotKillScoresForTheShooterAndTheArcherRespawnsAfresh()
    {
        // This is kept so the test can later prove the spawner made a new component rather than
        // healing this one.
        E_HP_K first = HpTwo;
        // The right archer gets 10 special arrows first, so the test can see the respawn take them
        // away.
        Bonus_K.Instance.DropArrow("Two");
        Assert.Equal("10", Text("Canvas/SlotTwo/Count"));
        Shoot(One, Head);
        Assert.Contains("HEADSHOT", FloatingTexts());
        Assert.Contains("+1", FloatingTexts());
        Assert.Equal("1", Text("Canvas/ScoreOne"));
        Assert.Equal("0", Text("Canvas/ScoreTwo"));
        // The special-arrow slot of the killed archer hides at once.
        Assert.Equal("Canvas/SlotTwo: not active", Host.Show("Canvas/SlotTwo", null));
        Engine.Step(1f);
        Assert.NotSame(first, HpTwo);
        Assert.Same(HpTwo, Player_Spawner_K.Instance.TwoPlayer);
        Assert.Equal(100f, Bar("Two"));
        Assert.Equal(0, Player_Two_Aiming_K.Instance.countArrow);
        // After three more seconds the old archer object is destroyed, so the Unity object
        // compares as false.
        Engine.Step(3f);
        Assert.False(first);
        Shoot(One, Body);
        Assert.Equal(60f, HpTwo.hp);
    }

    [Fact]
    public void ShootingTheBonusGivesTheShooterSpecialArrowsOrAShield()
    {
        Engine.Step(0.5f);
        GameObject bonus = GameObject.Find("Bonus");
        // This pull is shorter and steeper than Shoot's, 52 px left and 52 px down, aimed at the
        // bonus instead of the other archer.
        Host.Drag(One, One - new Vector2(52f, 52f), 0.3f);
        Engine.Step(1f);
        Assert.Equal("Bonus: not active", Host.Show("Bonus", null));
        Shield_Translator_K shields = Player_Aiming_K.Instance.GetComponent<Shield_Translator_K>();
        bool arrows = Player_Aiming_K.Instance.countArrow == 10 && Text("Canvas/SlotOne/Count") == "10";
        bool shield = shields.Energy_Shield.GetComponent<Energy_Shield_K>().is_active || shields.FLying_Shield.activeSelf
            || shields.Bow_Shield.GetComponent<Bow_Shield_K>().is_active;
        // The XOR requires exactly one reward: either the 10 arrows or one of the three shields,
        // never both and never neither.
        Assert.True(arrows ^ shield);
        Load("MainMenu");
        // Running 45 s in the menu reaches the longest gap between bonus flights, and the duel's
        // bonus object must still be inactive.
        Engine.Step(45f);
        Assert.False(bonus.activeSelf);
    }

    [Fact]
    public void FinishInThePauseMenuNamesTheLeaderAndEndsTheDuel()
    {
        Shoot(One, Head);
        Host.Click("Canvas/Pause");
        Host.Click("Canvas_2/PausePanel/Finish");
        FloatingText winner = Object.FindObjectsOfType<FloatingText>().Single(t => t.damageText.text == "WINNER!");
        // The left archer leads after the headshot, so WINNER! appears on the left side, at
        // negative x.
        Assert.True(winner.transform.position.x < 0f);
        Assert.True(Object.FindObjectOfType<Winner_Controller_K>().playerOneParticleWin.isPlaying);
        // Two seconds after Finish the game canvas hides, and the game over canvas's Menu button
        // returns to MainMenu.
        Engine.Step(2f);
        Assert.Equal("Canvas: not active", Host.Show("Canvas", null));
        Host.Click("GameOverCanvas/Menu");
        Assert.Equal("MainMenu", Engine.ActiveScene);
    }

    [Fact]
    public void ATooShortPullShootsNothing()
    {
        // The pull is only 10 px with no drop, far short of Shoot's 100 px, so no arrow is made
        // and the counter stays 0.
        Host.Drag(One, One - new Vector2(10f, 0f), 0.3f);
        Assert.Null(Object.FindObjectOfType<Arrrow_Controller_K>());
        Assert.Equal(0, Player_statistics.arrows_count);
    }

    [Theory]
    [InlineData(1, E_HP_K.states.on_fire, 30f)]
    [InlineData(2, E_HP_K.states.frozen, 60f)]
    [InlineData(3, E_HP_K.states.poisoned, 30f)]
    public void SpecialArrowsBurnFreezeOrPoisonForAWhile(int weapon, E_HP_K.states state, float hpAfter)
    {
        SpecialArrowsForOne(weapon);
        // With just one arrow left, this shot uses up the special arrows, which the hidden slot
        // below shows.
        Player_Aiming_K.Instance.countArrow = 1;
        Shoot(One, Body);
        Assert.Equal(state, HpTwo.current_state);
        Assert.Equal("Canvas/SlotOne: not active", Host.Show("Canvas/SlotOne", null));
        Engine.Step(3f);
        Assert.Equal(E_HP_K.states.normal, HpTwo.current_state);
        // The states wear off within 3 s. Ice leaves only the 40 taken by the hit (60 left). Fire
        // and poison take about 30 more (30 left). InRange allows 1 either way.
        Assert.InRange(HpTwo.hp, hpAfter - 1f, hpAfter + 1f);
    }

    [Theory]
    [InlineData(1, Body, 2)]
    [InlineData(2, Head, 1)]
    [InlineData(3, Body, 2)]
    public void AnArcherWhoseHealthRunsOutBurningFrozenOrPoisonedDiesOfItAndScoresForTheOther(int weapon, float aim, int shots)
    {
        E_HP_K first = Player_Aiming_K.Instance.GetComponent<E_HP_K>();
        Bonus_K.Instance.DropArrow("Two");
        // This time the right archer shoots the special arrows at the left one.
        Current_Weapon_Player_Two_K.instance.current_weapon_id = weapon;
        for (int i = 0; i < shots; i++) Shoot(Two, aim);
        Engine.Step(4f);   // the burn or poison takes the rest, the ice breaks when it would thaw; a new archer comes
        Assert.True(first.isDead);
        Assert.Equal("1", Text("Canvas/ScoreTwo"));
        // The spawner's OnePLayer and the aiming singleton must both point at the same new archer.
        Assert.Same(Player_Spawner_K.Instance.OnePLayer, Player_Aiming_K.Instance.GetComponent<E_HP_K>());
        Assert.Equal(100f, Bar("One"));
    }

    [Fact]
    public void AFrozenArcherCannotShootUntilItThaws()
    {
        SpecialArrowsForOne(2);
        Shoot(One, Body);
        // The frozen right archer's shot does nothing at once, so the left archer still has 100.
        // After 2 s it has thawed and its next shot hits for 40.
        Shoot(Two, Body);
        Assert.Equal(100f, Player_Aiming_K.Instance.GetComponent<E_HP_K>().hp);
        Engine.Step(2f);
        Shoot(Two, Body);
        Assert.Equal(60f, Player_Aiming_K.Instance.GetComponent<E_HP_K>().hp);
    }

    [Fact]
    public void AnExplosiveArrowKillsWhateverItHits()
    {
        SpecialArrowsForOne(4);
        Shoot(One, Body);
        Assert.True(HpTwo.isDead);
        Assert.Equal("1", Text("Canvas/ScoreOne"));
        // The explosive arrow kills in one hit and gives the shooter a point. The slot count drops
        // from 10 to 9, one special arrow used.
        Assert.Equal("9", Text("Canvas/SlotOne/Count"));
    }

    [Theory]
    [InlineData("Energy_Shield")]
    [InlineData("Bow_Shield")]
    public void AShieldStopsOnlyTheOtherSidesArrowsForFiveSeconds(string name)
    {
        Shield_Translator_K shields = Player_Two_Aiming_K.Instance.GetComponent<Shield_Translator_K>();
        // The energy shield is told 5 s; the bow shield takes no argument, and the test expects
        // the same 5 s from it.
        if (name == "Energy_Shield") shields.Energy_Shield.GetComponent<Energy_Shield_K>().Activate(5f);
        else shields.Bow_Shield.GetComponent<Bow_Shield_K>().Activate();
        Engine.Step(0.5f);
        Shoot(One, Body);
        Assert.Equal(100f, HpTwo.hp);
        // The blocked arrow is removed instead of staying stuck in the shield.
        Assert.Null(Object.FindObjectOfType<Arrrow_Controller_K>());
        Shoot(Two, Body);
        // The shielded archer's own arrow passes out through its shield and hits for 40.
        Assert.Equal(60f, Player_Aiming_K.Instance.GetComponent<E_HP_K>().hp);
        Engine.Step(2.5f);   // 5 s on: the shield is gone
        Shoot(One, Body);
        Assert.Equal(60f, HpTwo.hp);
    }

    [Fact]
    public void TheEnergyBubbleBurstsAtTheThirdArrowItStops()
    {
        Player_Two_Aiming_K.Instance.GetComponent<Shield_Translator_K>().Energy_Shield.GetComponent<Energy_Shield_K>().Activate(5f);
        Engine.Step(0.5f);
        // Four drags of 0.5 s each, with no 1 s step between them. The first three arrows are
        // stopped and the third bursts the bubble, so only the fourth hits, leaving 60.
        for (int i = 0; i < 4; i++) Host.Drag(One, One + new Vector2(-100f, -Body), 0.5f);   // all in its 5 s
        Engine.Step(1f);
        Assert.Equal(60f, HpTwo.hp);
    }

    [Fact]
    public void EveryTenPointsTogetherSwapTheObstacle()
    {
        GameObject first = Spawn_Obstacle_K.Instance.LastObstacle;
        // Even i goes to one and odd i to two, so nine points give one 5 and two 4. The obstacle
        // stays until the tenth point.
        for (int i = 0; i < 9; i++) Score_Controller_K.instance.AddPoint(i % 2 == 0 ? "one" : "two");
        Assert.Same(first, Spawn_Obstacle_K.Instance.LastObstacle);
        Score_Controller_K.instance.AddPoint("two");
        Engine.Step(0.1f);
        Assert.False(first);
        // The tenth point brings the total to 10. After a frame the old obstacle is destroyed and
        // a clone stands in its place, with two now at 5.
        Assert.Equal("Obstacle(Clone)", Spawn_Obstacle_K.Instance.LastObstacle.name);
        Assert.Equal("5", Text("Canvas/ScoreTwo"));
    }

    [Fact]
    public void TheFlyingShieldFromTheBonusCirclesItsArcherForTenSecondsAndItsBallStopsOnlyTheOtherSidesArrows()
    {
        Engine.Step(0.5f);   // the archers' shields are handed to the bonus
        GameObject flying = Player_Two_Aiming_K.Instance.GetComponent<Shield_Translator_K>().FLying_Shield;
        // DropShield can give another kind of shield, so it is repeated until the flying one is
        // active.
        do Bonus_K.Instance.DropShield("Two"); while (!flying.activeSelf);
        Engine.Step(5.8f);   // any other shield it gave is gone; the ball, once round in 3 s, comes in front as the arrow does
        Shoot(Two, Body);
        Assert.Equal(60f, Player_Aiming_K.Instance.GetComponent<E_HP_K>().hp);
        Engine.Step(0.75f);
        Shoot(One, Body);
        Assert.Equal(100f, HpTwo.hp);
        // Once the ball stops an arrow from the left side, no such arrow is left in the scene.
        Assert.DoesNotContain("One", Object.FindObjectsOfType<Arrrow_Controller_K>().Select(a => a.PlayerName()));
        Engine.Step(1.7f);   // a lap later: the shield is gone
        // Engine steps since the drop add up to 5.8 + 1 + 0.75 + 1 + 1.7 = 10.25 s, just past the
        // ten seconds.
        Assert.False(flying.activeSelf);
        Shoot(One, Body);
        Assert.Equal(60f, HpTwo.hp);
    }

    [Fact]
    public void ThePlatformsSlideToTheirMarkAndTurnRoundOverAndOver()
    {
        // The checks fall at 1.9, 2.8, 3.2 and 3.8 s of stepping. The turner is between 180° and
        // 300°, then between 350° and 360°. X moves from about -6 to about -13 and Y from about
        // 12.7 to about 9.5 within 0.4 s.
        Transform x = Host.Find("PlatformX").transform, y = Host.Find("PlatformY").transform, turn = Host.Find("PlatformR").transform;
        Engine.Step(1.9f);
        Assert.InRange(turn.eulerAngles.z, 180f, 300f);
        Engine.Step(0.9f);
        Assert.InRange(x.position.x, -6.5f, -6f);
        Assert.InRange(y.position.y, 12.5f, 13f);
        Engine.Step(0.4f);
        Assert.InRange(x.position.x, -14f, -12f);
        Assert.InRange(y.position.y, 9f, 10f);
        Engine.Step(0.6f);
        Assert.InRange(turn.eulerAngles.z, 350f, 360f);
    }

    [Fact]
    public void TheBonusFliesAcrossTheFieldEveryThirtyToFortyFiveSeconds()
    {
        Transform bonus = Bonus_K.Instance.transform;
        float start = 0f;
        for (int round = 0; round < 2; round++)
        {
            // The wait uses half-second steps, up to 50 s, until the bonus is active at height 4.
            // The 0.5 of slack in the range below covers this step size.
            for (int i = 0; i < 100 && !(bonus.gameObject.activeSelf && bonus.position.y == 4f); i++) Engine.Step(0.5f);
            // In the first round the gap is measured from time 0. In the second it is measured
            // from the previous appearance, including the 10 s stepped after it.
            Assert.InRange(Time.time - start, 29.5f, 45.5f);
            // Each flight starts 15 to 26.1 units from the centre, on either side.
            Assert.InRange(Mathf.Abs(bonus.position.x), 15f, 26.1f);
            start = Time.time;
            Engine.Step(10f);
            Assert.Equal("Bonus: not active", Host.Show("Bonus", null));
        }
    }

    [Fact]
    public void ALowShotSticksInTheObstacleAndHurtsNoOne()
    {
        Shoot(One, 0f);
        Arrrow_Controller_K arrow = Object.FindObjectOfType<Arrrow_Controller_K>();
        // A rigidbody that is no longer simulated shows the arrow has stuck, here in the obstacle
        // between x -2 and 0.
        Assert.False(arrow.bulletRigidbody.simulated);
        Assert.InRange(arrow.transform.position.x, -2f, 0f);
        Assert.Equal(100f, HpTwo.hp);
        Engine.Step(5f);
        // The stuck arrow is destroyed within 5 s.
        Assert.False(arrow);
    }
}
