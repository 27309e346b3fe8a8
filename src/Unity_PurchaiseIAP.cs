using UnityEngine;
using UnityEngine.Purchasing;

/*
 * The game's in-app purchases. Status_Admob_Purchase is true while ads are on, so the menu offers
 * the No-Ads button; Buy_No_Ads asks the store for it, and Bouth_ADS (a paid or restored No-Ads) turns
 * them off for good. Buy_Coins sells a coin pack through the store; paid coins go to Unity_SavedGame,
 * which keeps them in the cloud.
 */
public class Unity_PurchaiseIAP : PersistentSingleton<Unity_PurchaiseIAP>
{
    public bool Status_Admob_Purchase
    {
        get { return !GlobalVariables.GetBool("no_ads"); }
    }

    public void Bouth_ADS()
    {
        GlobalVariables.SetBool("no_ads", true);
        if (MainMenu.Instance != null)
            MainMenu.Instance.Set_Active_No_Ads_Button(false);
    }

    public void Buy_No_Ads()
    {
        Billing.Store.Purchase("no_ads", paid =>
        {
            if (paid)
                Bouth_ADS();
        });
    }

    public void Buy_Coins(int count)
    {
        Billing.Store.Purchase("coins_" + count, paid =>
        {
            if (paid)
                Unity_SavedGame.Instance.Buy_CoinsPlayerPref(count);
        });
    }
}
