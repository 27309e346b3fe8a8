using UnityEngine;
using UnityEngine.Advertisements;

/*
 * The game's ads. A finished rewarded video gives the reward that ScoreController chose:
 * the round's coins doubled, or 20 coins when the round earned fewer than 20.
 */
public class Start_Admob : PersistentSingleton<Start_Admob>
{
    const string rewarded_placement = "rewardedVideo";
    public bool small_banner_visible = true;

    public void Hide_Small_Baner()
    {
        small_banner_visible = false;
    }

    public bool RewardVideoIsLoaded()
    {
        return Advertisement.IsReady(rewarded_placement);
    }

    public void ShowRewardVideo()
    {
        Advertisement.Show(rewarded_placement, new ShowOptions { resultCallback = OnRewardVideoResult });
    }

    void OnRewardVideoResult(ShowResult result)
    {
        if (result != ShowResult.Finished)
            return;
        if (ScoreController.instance.coins_less_20)
            GameInventoryPanel.instance.GiveReward(20);
        else
            GameInventoryPanel.instance.DoubleCoins();
    }
}
