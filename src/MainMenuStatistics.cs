/*
 * Fills the menu statistic labels once at Start from the static totals in Player_statistics, so
 * later changes to those totals are not shown until the object starts again.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuStatistics : MonoBehaviour {

    public Text best_score;
    public Text best_score_2;
    public Text headshots;
    public Text headshots_combo;
    public Text apples;
    public Text arrows;
    public Text accuracy;
    public Text kills;
    public Text deaths;
    public Text money_earned;

	// Use this for initialization
	void Start () {
        SetStatisticValues();
	}

    void SetStatisticValues()
    {
        best_score.text = "Best score: " + Player_statistics.best_score;
        // The second best-score label copies the first one's full text, including its "Best score:
        // " prefix.
        best_score_2.text = best_score.text;
        headshots.text = "" + Player_statistics.total_headshots_count;
        headshots_combo.text = "" + Player_statistics.total_headshots_combo;
        apples.text = "" + Player_statistics.total_apples_count;
        arrows.text = "" + Player_statistics.total_arrows_count;
        // Accuracy is already an integer clamped to 0–100, so only a percent sign is appended.
        accuracy.text = "" + Player_statistics.total_accuracy+ "%";
        kills.text = "" + Player_statistics.total_kills;
        deaths.text = "" + Player_statistics.total_deaths;
        money_earned.text = "" + Player_statistics.total_money_earned;
    }

}
