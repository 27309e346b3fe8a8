/*
 * Offers a rating prompt and stores the answer in PlayerPrefs under "showRateUs", where 1 means
 * keep asking and 0 means never again. The panel opens in Start when the scene loader's counter is
 * even, for example on counts 2 and 4 but not 3.
 */
using UnityEngine;

public class RateUs : MonoBehaviour
{

    public GameObject PanelRateUs;
    public int showRateUs;

    void Start()
    {
        Debug.Log(SELNONO_ScenesLoader.Instance.countSceneMainForRateUs);
        // The first run stores 1 so the prompt is allowed.
        if (!PlayerPrefs.HasKey("showRateUs"))
        {
            PlayerPrefs.SetInt("showRateUs", 1);
            showRateUs = 1;
        }
        else
        {
            showRateUs = PlayerPrefs.GetInt("showRateUs");
        }

        if (SELNONO_ScenesLoader.Instance.countSceneMainForRateUs % 2 == 0)
        {
             OpenRateUs();
             Debug.Log("OpenRateUs ()");
        }
    }
   
    void Update()
    {

    }

    public void OpenRateUs()
    {
        if (showRateUs == 1)
        {
            PanelRateUs.SetActive(true);
        }
        else 
        {     
            return;
        }
     
    }

    public void CloseRateUs()
    {
        PanelRateUs.SetActive(false);
    }

    public void RateNow()
    {
        My_GoogleAnalytics.Instance.RateUs("RateNow");

        Application.OpenURL("market://details?id=com.GalvaTro.TheStickmanVikings");
        // Rating clears the flag for good and grants 1000 coins.
        PlayerPrefs.SetInt("showRateUs", 0);
        ShopInventoryPanel.instance.AddCoins(1000);
        CloseRateUs();
    }

    public void ForgetIt()
    {
        My_GoogleAnalytics.Instance.RateUs("ForgetIt");

        PlayerPrefs.SetInt("showRateUs", 0);
        CloseRateUs();
    }

    public void RemindLater()
    {
        My_GoogleAnalytics.Instance.RateUs("RemindLater");
        // Leaves the flag at 1, so the panel returns on the next even count.
        CloseRateUs();
    }
}
