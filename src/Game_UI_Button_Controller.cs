/*
 * HUD of the invited match: the player's lives bar and the two score counters. Change_Live_Scrol
 * moves the bar up (true) or down (false) by an amount of its 0..1 range; Set_Scores gives a point
 * to the first (true) or the second (false) counter and shows it. The round reset fills the bar again.
 */
using UnityEngine;
using UnityEngine.UI;

public class Game_UI_Button_Controller : MonoBehaviour
{
    public static Game_UI_Button_Controller Instance { get; private set; }

    public Slider live_scrol;
    public Text score_one_text;
    public Text score_two_text;

    int score_one;
    int score_two;

    void Awake()
    {
        Instance = this;
    }

    // The round reset (Kill_all_arrow) that gives the player full hp again also fills the bar.
    void OnEnable()
    {
        Game_Send_Massage_Controller.Kill_all_arrow += Fill_Live_Scrol;
    }

    void OnDisable()
    {
        Game_Send_Massage_Controller.Kill_all_arrow -= Fill_Live_Scrol;
    }

    void Fill_Live_Scrol()
    {
        live_scrol.value = live_scrol.maxValue;
    }

    public void Change_Live_Scrol(bool increase, float amount)
    {
        // The slider keeps its value inside 0..1, so the bar never runs past empty or full.
        if (increase)
        {
            live_scrol.value += amount;
        }
        else
        {
            live_scrol.value -= amount;
        }
    }

    public void Set_Scores(bool one)
    {
        if (one)
        {
            score_one += 1;
            score_one_text.text = score_one.ToString();
        }
        else
        {
            score_two += 1;
            score_two_text.text = score_two.ToString();
        }
    }
}
