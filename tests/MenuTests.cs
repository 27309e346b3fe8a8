using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void BootLoadsSavedStatisticsAndShowsTheMenu()
    {
        PlayerPrefs.SetInt("best_score", 42);
        NewProcess();
        Load("MainMenu");
        Assert.Equal("Best score: 42", Text("Canvas/MainPanel/Statistics/BestScore"));
        Assert.Equal("Canvas/MainPanel/NoAds: active", Host.Show("Canvas/MainPanel/NoAds", null));
    }
}
