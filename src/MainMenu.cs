/*
 * Runs the main menu: it shows the no-ads button according to the purchase status from
 * Unity_PurchaiseIAP, and loads and saves the ads and analytics consent toggles through
 * Status_Scene. Exit and the no-ads button report to My_GoogleAnalytics first. Start reads
 * Unity_PurchaiseIAP.Instance and Status_Scene.Inst, so those must be set up before it runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {

    public Toggle toggle_AdMob;

    public Toggle toggle_GoogleAnl;

    public static MainMenu Instance { get; private set; }

    [SerializeField]
    GameObject No_Ads;

    void Awake () {
        Instance = this;
    }

    void Start () {
        Get_Active_No_Ads_Button();

        StartVisible_toggle_AdMob();
    }
	
	public void Play () {

	}

	public void Exit () {
        // Ends the analytics session before quitting; Application.Quit does nothing in the editor.
        My_GoogleAnalytics.Instance.Button_Stop_Session();

        Application.Quit ();
	}


    //--------------------------------NO_ADS--------------------------------//

    public void Get_Active_No_Ads_Button() {
        // The button is shown when Status_Admob_Purchase is true and hidden otherwise.
        if (Unity_PurchaiseIAP.Instance.Status_Admob_Purchase)
        {
            No_Ads.SetActive(true);
        } else {
            No_Ads.SetActive(false);
        }
    }


    /// <summary>
    /// Lets other code set the button's visibility directly, without checking the purchase status.
    /// </summary>
    public void Set_Active_No_Ads_Button(bool stat) {
        if (stat)
        {
            No_Ads.SetActive(true);
        }
        else
        {
            No_Ads.SetActive(false);
        }
    }


    public void Click_Button_No_Ads() {
        //https://developers.google.com/analytics/devguides/collection/android/v4/events
        My_GoogleAnalytics.Instance.Click_Button_NO_ADS();
        Unity_PurchaiseIAP.Instance.Buy_No_Ads();

    }



    //==========================GDPR==========================//




    private void StartVisible_toggle_AdMob()
    {
        if (Assets.All_Scripts.Status_Scene.Inst.GetAcces_GDPR())
        {
            toggle_AdMob.isOn = true;
        }
        else
        {
            toggle_AdMob.isOn = false;
        }

        if (Assets.All_Scripts.Status_Scene.Inst.GetAcces_GoogleAnlGDPR())
        {
            toggle_GoogleAnl.isOn = true;
        }
        else
        {
            toggle_GoogleAnl.isOn = false;
        }
        
    }


    /// <summary>
    /// Copies both toggle states into Status_Scene, then has analytics reapply consent; flipping a
    /// toggle alone changes nothing until this runs.
    /// </summary>
    public void SubmitButton()
    {
        if (toggle_AdMob.isOn)
        {
            Assets.All_Scripts.Status_Scene.Inst.SetAcces_GDPR(true);

        }
        else
        {
            Assets.All_Scripts.Status_Scene.Inst.SetAcces_GDPR(false);

        }

        if (toggle_GoogleAnl.isOn)
        {
            Assets.All_Scripts.Status_Scene.Inst.SetAcces_GoogleAnlGDPR(true);
        }
        else
        {
            Assets.All_Scripts.Status_Scene.Inst.SetAcces_GoogleAnlGDPR(false);
        }


        My_GoogleAnalytics.Instance.Update_StatAnalyticGDPR();

    }



    public void OpenPrivacePolicy()
    {
        // Opens the privacy policy page in the system browser.
        Application.OpenURL("http://dorbevo.com/private-policy.html");
    }

}
