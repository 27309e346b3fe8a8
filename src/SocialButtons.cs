/*
 * Shows at most one cross-promotion button for two other apps and pays out coins when one is
 * opened. Each app has a PlayerPrefs flag that is set once the app is found installed on Android
 * or its store page is opened; Start then shows the second app's button while its flag is clear,
 * otherwise the first app's, otherwise neither.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SocialButtons : MonoBehaviour {

	public GameObject app1_bt;
	public GameObject app2_bt;
	bool hide_app1_icon;
	bool hide_app2_icon;

	// Use this for initialization
	void Start () {
		// Without both button references nothing is checked or shown.
		if (!app1_bt || !app2_bt)
			return;
		// Only apps not yet flagged are looked up, so a set flag is never cleared here.
		if (PlayerPrefs.GetInt ("TheStickmanNinja") == 0) {
			if (IsAppInstalled ("com.GalvaTro.TheStickmanNinja"))
				PlayerPrefs.SetInt ("TheStickmanNinja", 1);
		}
		if (PlayerPrefs.GetInt ("TheStickmanWizard") == 0) {
			if (IsAppInstalled ("com.GalvaTro.TheStickmanWizard"))
				PlayerPrefs.SetInt ("TheStickmanWizard", 1);
		}
		hide_app1_icon = GlobalVariables.GetBool("TheStickmanNinja");
		hide_app2_icon = GlobalVariables.GetBool("TheStickmanWizard");

		if (!hide_app2_icon && !hide_app1_icon) {
			app2_bt.SetActive (true);
			app1_bt.SetActive (false);
		} else if (!hide_app2_icon && hide_app1_icon) {
			app2_bt.SetActive (true);
			app1_bt.SetActive (false);
		} else if (hide_app2_icon && !hide_app1_icon) {
			app2_bt.SetActive (false);
			app1_bt.SetActive (true);
		} else {
			app2_bt.SetActive (false);
			app1_bt.SetActive (false);
		}
	}

	public void OpenApp1()
	{
		Application.OpenURL ("market://details?id=com.GalvaTro.TheStickmanNinja");
		PlayerPrefs.SetInt ("TheStickmanNinja", 1);
		app1_bt.SetActive (false);
		// Opening the store page awards 999 coins through ShopInventoryPanel.
		ShopInventoryPanel.instance.AddCoins (999);

        My_GoogleAnalytics.Instance.OpenAppADS("TheStickmanNinja");
    }

	public void OpenApp2()
	{
		Application.OpenURL ("market://details?id=com.GalvaTro.TheStickmanWizard");
		PlayerPrefs.SetInt ("TheStickmanWizard", 1);
		app2_bt.SetActive (false);
		ShopInventoryPanel.instance.AddCoins (999);

        My_GoogleAnalytics.Instance.OpenAppADS("TheStickmanWizard");
    }



	/// <summary>
	/// Asks the Android package manager for a launch intent; a null result or an exception counts
	/// as not installed.
	/// </summary>
	bool IsAppInstalled(string bundleID){
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");
		AndroidJavaObject launchIntent = null;
		try{
			launchIntent=packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage",bundleID);
		}catch(System.Exception e){
			Debug.Log ("exception"+e.Message);
		}
		//if app not installed
		if(launchIntent == null)
			return false;
		return true;
	}

	public void bt_MoreApp()
	{
		Application.OpenURL ("market://search?q=pub:GalvaTro");
	}

	public void bt_RateApp()
	{
		Application.OpenURL ("market://details?id=com.GalvaTro.TheStickmanVikings");
	}

	public void bt_Facebook()
	{
	}

	public void bt_Twitter()
	{
	}

	public void bt_Vk()
	{
	}

	public void bt_G_plus()
	{
	}
}
