using UnityEngine;
using UnityEngine.Advertisements;
using DG.Tweening;

/*
 * The game's ads. A finished rewarded video gives the reward that ScoreController chose:
 * the round's coins doubled, or 20 coins when the round earned fewer than 20. It pays once a
 * game over: the reward button shrinks away and the coins labels show the new count.
 */
public class Start_Admob : PersistentSingleton<Start_Admob>
{
    const string rewarded_placement = "rewardedVideo";
    public bool small_banner_visible = true;
    ScoreController rewarded;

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
        ScoreController score = ScoreController.instance;
        if (result != ShowResult.Finished || rewarded == score)
            return;
        rewarded = score;
        if (score.coins_less_20)
            GameInventoryPanel.instance.GiveReward(20);
        else
            GameInventoryPanel.instance.DoubleCoins();
        (score.coins_less_20 ? score.Rewarted_button_20_coins : score.rewarted_button).DOScale(0, 0.5f);
        GameInventoryPanel.instance.UpdateInventory();
        score.money_count_text.text = GameInventoryPanel.instance.money_count_text.text;
    }
}
