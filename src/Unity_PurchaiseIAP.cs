using UnityEngine;

/*
 * The game's in-app purchases. Status_Admob_Purchase is true while ads are on, so the menu offers
 * the No-Ads button; Bouth_ADS (a bought or restored No-Ads) turns them off for good.
 */
public class Unity_PurchaiseIAP : MonoBehaviour
{
    public static Unity_PurchaiseIAP Instance { get; private set; }

    public bool Status_Admob_Purchase
    {
        get { return !GlobalVariables.GetBool("no_ads"); }
    }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void Bouth_ADS()
    {
        GlobalVariables.SetBool("no_ads", true);
        if (MainMenu.Instance != null)
            MainMenu.Instance.Set_Active_No_Ads_Button(false);
    }
}
