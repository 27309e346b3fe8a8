using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The services of level1's game over: rewarded video, sharing, leaderboard.
public class GameOverServicesTests : GameTest
{
    /// <summary>
    /// A round of level1 to its game over, reached from the menu (which signs in to Play Games after a second): a
    /// headshot kills the first enemy, the archer (1 point, 4 coins), the swordsman who comes next walks up and kills
    /// the player, the game over panel comes a second later and its buttons a second after that. moreCoins: what a
    /// longer round's kills add.
    /// </summary>
    void GameOver(int moreCoins = 0)
    {
        Load("MainMenu");
        Engine.Step(1f);
        Load("level1");
        Engine.Step(0.35f);
        Host.Drag(new Vector2(640, 360), new Vector2(504, 272), 0.1f);
        if (moreCoins > 0) GameInventoryPanel.instance.AddCoins(moreCoins);
        for (float t = 0; t < 8f && !SingleGameController_1.instance.isPlayerDead; t += Engine.FrameTime) Engine.Step(Engine.FrameTime);
        Engine.Step(2.1f);
        Assert.Equal("Score: 1", Text("Canvas/GameOver/Score"));
    }

    static float Scale(string button) { return Host.Find("Canvas/GameOver/" + button).transform.localScale.x; }

    [Fact]
    public void ARoundOfFewerThan20CoinsOffersAVideoThatGives20()
    {
        GameOver();
        Assert.Equal(4, PlayerPrefs.GetInt("money_count"));
        Assert.Equal((0f, 1f), (Scale("Reward"), Scale("Reward20")));
        Host.Click("Canvas/GameOver/Reward20");
        Assert.Equal(24, PlayerPrefs.GetInt("money_count"));
        Assert.Equal("24", Text("Canvas/GameOver/Coins"));
        Engine.Step(0.6f);
        Assert.Equal(0f, Scale("Reward20"));
        Host.Click("Canvas/GameOver/Reward20");
        Assert.Equal(24, PlayerPrefs.GetInt("money_count"));
    }

    [Fact]
    public void ARoundOf20CoinsOrMoreOffersAVideoThatDoublesThem()
    {
        GameOver(moreCoins: 16);
        Assert.Equal(20, PlayerPrefs.GetInt("money_count"));
        Assert.Equal((1f, 0f), (Scale("Reward"), Scale("Reward20")));
        Host.Click("Canvas/GameOver/Reward");
        Assert.Equal(40, PlayerPrefs.GetInt("money_count"));
    }

    [Fact]
    public void ShareSendsAScreenshotWithTheBestScoreAndTheWatermarkShowsOnlyWhileItIsTaken()
    {
        GameOver();
        Host.Find("Canvas/GameOver/Share").GetComponent<Button>().Press();
        Assert.Equal("Canvas/Watermark: active", Text("Canvas/Watermark"));
        Engine.Step(Engine.FrameTime);
        Assert.Equal("Canvas/Watermark: not active", Text("Canvas/Watermark"));
        Assert.StartsWith("My record in game #TheStickmanVikings is 1 ", NativeShare.Last.Text);
        Assert.True(File.Exists(NativeShare.Last.Files.Single()));
    }

    [Fact]
    public void TheBestScoreIsPostedToTheLeaderboardWhichTheButtonShows()
    {
        GameOver();
        Assert.Equal(("YOUR_SCORE_LEADERBOARD_ID", 1L), PlayGamesPlatform.PostedScores.Single());
        Host.Click("Canvas/GameOver/Leaderboard");
        Assert.Contains("ShowLeaderboardUI: YOUR_SCORE_LEADERBOARD_ID: 1", log);
    }

    [Fact]
    public void AnOldBestScoreGoesToTheLeaderboardAtTheStartButBeforeSignInItStartsSignInInstead()
    {
        PlayerPrefs.SetInt("best_score", 7);
        NewProcess();
        Load("MainMenu");
        Load("level1");
        Assert.Equal(7, PlayerPrefs.GetInt("b_qar"));
        Assert.Empty(PlayGamesPlatform.PostedScores);
        Assert.True(PlayGamesPlatform.Instance.localUser.authenticated);
    }
}
