using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The services of level1's game over: rewarded video, sharing, leaderboard.
public class GameOverServicesTests : GameTest
{
    /// <summary>level1 played to its end: the round earns coins and points (as kills give them), then the player is killed.</summary>
    ScoreController GameOver(int coins, int points)
    {
        Load("level1");
        GameInventoryPanel.instance.AddCoins(coins);
        for (int i = 0; i < points; i++) ScoreController.instance.AddPoint();
        Object.FindObjectsOfType<PlayerHPD>().First(p => p.GetComponent<PlayerWeaponController>()).TakeDamage(10000);
        Engine.Step(2.5f);
        return ScoreController.instance;
    }

    static void Tap(Component button, bool frame = true)
    {
        button.GetComponent<Button>().Press();
        if (frame) Engine.Step(Engine.FrameTime);
    }

    [Fact(Skip = "needs level1")]
    public void ARewardedVideoAtGameOverDoublesTheRoundsCoins()
    {
        ScoreController score = GameOver(25, 0);
        Assert.Equal(25, PlayerPrefs.GetInt("money_count"));
        Assert.Equal(1f, score.rewarted_button.localScale.x);
        Tap(score.rewarted_button);
        Assert.Equal(50, PlayerPrefs.GetInt("money_count"));
    }

    [Fact(Skip = "needs level1")]
    public void ARoundOfFewerThan20CoinsOffersAVideoFor20()
    {
        ScoreController score = GameOver(5, 0);
        Assert.True(score.coins_less_20);
        Assert.Equal(1f, score.Rewarted_button_20_coins.localScale.x);
        Tap(score.Rewarted_button_20_coins);
        Assert.Equal(25, PlayerPrefs.GetInt("money_count"));
    }

    [Fact(Skip = "needs level1")]
    public void ShareSendsAScreenshotWithTheBestScoreAndHidesTheWatermark()
    {
        ScoreController score = GameOver(0, 3);
        NativeShareController share = Object.FindObjectOfType<NativeShareController>();
        Tap(score.share_button.transform, false);
        Assert.True(share.watermark.activeSelf);
        Engine.Step(Engine.FrameTime);
        Assert.False(share.watermark.activeSelf);
        Assert.Contains("My record in game #TheStickmanVikings is 3", NativeShare.Last.Text);
        Assert.True(File.Exists(NativeShare.Last.Files.Single()));
    }

    [Fact(Skip = "needs level1")]
    public void ASignedInPlayersBestScoreIsPostedAndTheBoardShown()
    {
        Load("MainMenu");
        Engine.Step(1f);
        ScoreController score = GameOver(0, 3);
        Assert.Equal(("YOUR_SCORE_LEADERBOARD_ID", 3L), PlayGamesPlatform.PostedScores.Single());
        Tap(score.GameOverCanvas.GetComponentsInChildren<Button>().First(b => b.name.Contains("Leader")));
        Assert.Equal("YOUR_SHOWN_LEADERBOARD_ID", PlayGamesPlatform.ShownLeaderboards.Single());
    }

    [Fact(Skip = "needs level1")]
    public void WithoutSignInTheScoreIsDroppedAndSignInStarts()
    {
        GameOver(0, 3);
        Assert.Empty(PlayGamesPlatform.PostedScores);
        Assert.True(PlayGamesPlatform.Instance.localUser.authenticated);
    }
}
