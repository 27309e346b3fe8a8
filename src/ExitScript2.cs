/*
 * Handles Escape on the menu screen as a two-step exit. The first press, with the shop closed,
 * turns the listed panels off and shows the exit panel. A later press calls the main menu's Exit.
 * While the shop is open, Escape returns to the play panel instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExitScript2 : MonoBehaviour
{
    public GameObject PlayPanel, InfoPanel, SettingsPanel, Privacy_preferences, ExitPanel, StatisticPanel, ShopPanel;

    /// <summary>
    /// Set when the exit panel is shown. Until ResetExitBool clears it, the next Escape with the
    /// shop closed calls Exit rather than reopening the exit panel.
    /// </summary>
    bool exit_bool = false;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            //  Panel ON
            if (!exit_bool && !ShopPanel.active)
            {
                PlayPanel.SetActive(false);ShopPanel.SetActive(false);
                InfoPanel.SetActive(false);SettingsPanel.SetActive(false);Privacy_preferences.SetActive(false);
                ExitPanel.SetActive(true);
                StatisticPanel.SetActive(false);
                exit_bool = true;
            }
            else if (ShopPanel.active)
            {
                PlayPanel.SetActive(true); ShopPanel.SetActive(false);
                InfoPanel.SetActive(false); SettingsPanel.SetActive(false); Privacy_preferences.SetActive(false);
                ExitPanel.SetActive(false);
                StatisticPanel.SetActive(false);
            }
            //  Panel OFF
            else
            {
                MainMenu.Instance.Exit();
            }
        }
    }

    public void ResetExitBool()
    {
        exit_bool = false;
    }
}
