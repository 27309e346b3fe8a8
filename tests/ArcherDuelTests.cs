using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J24, the local archer duel: scene "ArcherDuel", entered from the menu. The left archer is aimed from
/// the left half of the screen, the right one from the right half: pull back 100 px (and down a little) and let go.</summary>
public class ArcherDuelTests : GameTest
{
    static readonly Vector2 One = new Vector2(300f, 300f), Two = new Vector2(980f, 300f);
    const float Body = 4f, Head = 9f;   // how far down the pull goes for a flat shot into the other archer's body or head

    public ArcherDuelTests()
    {
        Load("MainMenu");
        Load("ArcherDuel");
    }

    static void Shoot(Vector2 from, float down)
    {
        Host.Drag(from, from + new Vector2(from.x < 640f ? -100f : 100f, -down), 0.3f);
        Engine.Step(1f);
    }

    static float Bar(string side) { return Host.Find("Slider_HP_Player_" + side).GetComponent<Slider>().value; }
    static E_HP_K HpTwo { get { return Player_Two_Aiming_K.Instance.GetComponent<E_HP_K>(); } }
    static string[] FloatingTexts() { return Object.FindObjectsOfType<FloatingText>().Select(t => t.damageText.text).ToArray(); }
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
        Assert.Equal(60f, Bar("Two"));
        Assert.Equal("body", Object.FindObjectOfType<Arrrow_Controller_K>().transform.parent.name);
        Shoot(Two, Body);
        Engine.Step(0.5f);
        Assert.Equal(60f, Bar("One"));
        Assert.Equal(2, Player_statistics.arrows_count);
    }

    [Fact]
    public void AHeadshotKillScoresForTheShooterAndTheArcherRespawnsAfresh()
    {
        E_HP_K first = HpTwo;
        Bonus_K.Instance.DropArrow("Two");
        Assert.Equal("10", Text("Canvas/SlotTwo/Count"));
        Shoot(One, Head);
        Assert.Contains("HEADSHOT", FloatingTexts());
        Assert.Contains("+1", FloatingTexts());
        Assert.Equal("1", Text("Canvas/ScoreOne"));
        Assert.Equal("0", Text("Canvas/ScoreTwo"));
        Assert.Equal("Canvas/SlotTwo: not active", Host.Show("Canvas/SlotTwo", null));
        Engine.Step(1f);
        Assert.NotSame(first, HpTwo);
        Assert.Same(HpTwo, Player_Spawner_K.Instance.TwoPlayer);
        Assert.Equal(100f, Bar("Two"));
        Assert.Equal(0, Player_Two_Aiming_K.Instance.countArrow);
        Engine.Step(3f);
        Assert.False(first);
        Shoot(One, Body);
        Assert.Equal(60f, HpTwo.hp);
    }

    [Fact]
    public void ShootingTheBonusGivesTheShooterSpecialArrowsOrAShield()
    {
        Engine.Step(0.5f);
        Host.Drag(One, One - new Vector2(52f, 52f), 0.3f);
        Engine.Step(1f);
        Assert.Equal("Bonus: not active", Host.Show("Bonus", null));
        Shield_Translator_K shields = Player_Aiming_K.Instance.GetComponent<Shield_Translator_K>();
        bool arrows = Player_Aiming_K.Instance.countArrow == 10 && Text("Canvas/SlotOne/Count") == "10";
        bool shield = shields.Energy_Shield.GetComponent<Energy_Shield_K>().is_active || shields.FLying_Shield.activeSelf
            || shields.Bow_Shield.GetComponent<Bow_Shield_K>().is_active;
        Assert.True(arrows ^ shield);
    }

    [Fact]
    public void FinishInThePauseMenuNamesTheLeaderAndEndsTheDuel()
    {
        Shoot(One, Head);
        Host.Click("Canvas/Pause");
        Host.Click("Canvas_2/PausePanel/Finish");
        FloatingText winner = Object.FindObjectsOfType<FloatingText>().Single(t => t.damageText.text == "WINNER!");
        Assert.True(winner.transform.position.x < 0f);
        Assert.True(Object.FindObjectOfType<Winner_Controller_K>().playerOneParticleWin.isPlaying);
        Engine.Step(2f);
        Assert.Equal("Canvas: not active", Host.Show("Canvas", null));
        Host.Click("GameOverCanvas/Menu");
        Assert.Equal("MainMenu", Engine.ActiveScene);
    }

    [Fact]
    public void ATooShortPullShootsNothing()
    {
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
        Player_Aiming_K.Instance.countArrow = 1;
        Shoot(One, Body);
        Assert.Equal(state, HpTwo.current_state);
        Assert.Equal("Canvas/SlotOne: not active", Host.Show("Canvas/SlotOne", null));
        Engine.Step(3f);
        Assert.Equal(E_HP_K.states.normal, HpTwo.current_state);
        Assert.InRange(HpTwo.hp, hpAfter - 1f, hpAfter + 1f);
    }

    [Fact]
    public void AFrozenArcherCannotShootUntilItThaws()
    {
        SpecialArrowsForOne(2);
        Shoot(One, Body);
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
        Assert.Equal("9", Text("Canvas/SlotOne/Count"));
    }

    [Theory]
    [InlineData("Energy_Shield")]
    [InlineData("Bow_Shield")]
    public void AShieldStopsOnlyTheOtherSidesArrows(string name)
    {
        Shield_Translator_K shields = Player_Two_Aiming_K.Instance.GetComponent<Shield_Translator_K>();
        if (name == "Energy_Shield") shields.Energy_Shield.GetComponent<Energy_Shield_K>().Activate(5f);
        else shields.Bow_Shield.GetComponent<Bow_Shield_K>().Activate();
        Engine.Step(0.5f);
        Shoot(One, Body);
        Assert.Equal(100f, HpTwo.hp);
        Assert.Null(Object.FindObjectOfType<Arrrow_Controller_K>());
        Shoot(Two, Body);
        Assert.Equal(60f, Player_Aiming_K.Instance.GetComponent<E_HP_K>().hp);
    }

    [Fact]
    public void EveryTenPointsTogetherSwapTheObstacle()
    {
        GameObject first = Spawn_Obstacle_K.Instance.LastObstacle;
        for (int i = 0; i < 9; i++) Score_Controller_K.instance.AddPoint(i % 2 == 0 ? "one" : "two");
        Assert.Same(first, Spawn_Obstacle_K.Instance.LastObstacle);
        Score_Controller_K.instance.AddPoint("two");
        Engine.Step(0.1f);
        Assert.False(first);
        Assert.Equal("Obstacle(Clone)", Spawn_Obstacle_K.Instance.LastObstacle.name);
        Assert.Equal("5", Text("Canvas/ScoreTwo"));
    }
}
