/*
 * Keeps a copy of the consent flag read from Status_Scene, taken in Awake and again in
 * Update_StatAnalyticGDPR. Every event method goes through Send, which checks only that copy. A
 * change of consent therefore counts only after Update_StatAnalyticGDPR is called. Being a
 * persistent singleton, one instance keeps this flag across scene loads.
 */
using Assets.All_Scripts;
using UnityEngine;

/*
 * The game's analytics events, sent to the Google Analytics tracker. Nothing is sent while the player
 * has not given the analytics consent (Status_Scene.GetAcces_GoogleAnlGDPR).
 */
public class My_GoogleAnalytics : PersistentSingleton<My_GoogleAnalytics>
{
    public GoogleAnalyticsV4 googleAnalytics;

    bool consent;

    protected override void Awake()
    {
        base.Awake();
        consent = Status_Scene.Inst.GetAcces_GoogleAnlGDPR();
    }

    public void Update_StatAnalyticGDPR()
    {
        consent = Status_Scene.Inst.GetAcces_GoogleAnlGDPR();
        // Withdrawing consent ends the running session at once. Granting it starts nothing here:
        // events are simply logged again from the next call.
        if (!consent)
            googleAnalytics.StopSession();
    }

    void Send(string category, string action, string label = "", long value = 0)
    {
        // Label and value default to empty and zero, so Click_Button_NO_ADS logs category
        // "Button", action "NO_ADS", label "", value 0.
        if (consent)
            googleAnalytics.LogEvent(category, action, label, value);
    }

    public void Button_Stop_Session()
    {
        if (consent)
            googleAnalytics.StopSession();
    }

    public void Click_Button_NO_ADS() { Send("Button", "NO_ADS"); }
    public void RateUs(string choice) { Send("RateUs", choice); }
    public void OpenAppADS(string game) { Send("OpenAppADS", game); }
    /// <summary>
    /// Only two actions are possible: "level1" when the flag is true, "other" for every other case.
    /// </summary>
    public void Click_Button_Share(bool isLevel1) { Send("Share", isLevel1 ? "level1" : "other"); }
    public void Click_Play_Invitation() { Send("Invitation", "Play"); }
    public void What_Scene_Enter(string scene) { Send("Scene", scene); }
    /// <summary>
    /// The score travels as the event value, for example 350 gives category "Score", action
    /// "GameOver", label "" and value 350.
    /// </summary>
    public void Send_Score(int score) { Send("Score", "GameOver", "", score); }
    public void We_Showed_Button_Reward(bool double_coins) { Send("Reward", double_coins ? "Double" : "20_coins"); }
    public void Aming_Tip() { Send("Settings", "Aming_Tip"); }
}
