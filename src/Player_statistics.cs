/*
 * Keeps statistics in static fields: lifetime totals that Initialize loads from PlayerPrefs, and
 * per-round counters that ResetStatistics clears. ArrowHit updates the hit count and the headshot
 * streak during a round. SetTotalValues adds the round to the totals, counts one death, stores the
 * money and best score, and saves. Accuracy is hits divided by arrows, as an integer percentage
 * clamped to 0–100.
 */
using UnityEngine;

public class Player_statistics : MonoBehaviour {

    //  Глобальные значения
    public static int total_headshots_count;
    public static int total_headshots_combo;
    public static int total_apples_count;
    public static int total_arrows_count;
    public static int total_number_of_hits;
    public static int total_accuracy;
    public static int total_kills;
    public static int total_deaths;
    public static int total_money_earned;
    public static int best_score;

    //  Раунд
    public static int headshots_count;
    public static int headshots_in_row;
    public static int apples_count;
    public static int number_of_hits;      
    public static int arrows_count;          
    public static int kills_count;

    public static void Initialize()
    {
        total_headshots_count = PlayerPrefs.GetInt("total_headshots_count");
        total_headshots_combo = PlayerPrefs.GetInt("total_headshots_combo");
        total_apples_count = PlayerPrefs.GetInt("total_apples_count");
        total_arrows_count = PlayerPrefs.GetInt("total_arrows_count");
        total_number_of_hits = PlayerPrefs.GetInt("total_number_of_hits");
        // GetTotalAccuracy works from the hits and arrows just read, so those must be loaded
        // first. The saved "total_accuracy" key is not read back.
        total_accuracy = GetTotalAccuracy();
        total_kills = PlayerPrefs.GetInt("total_kills");
        total_deaths = PlayerPrefs.GetInt("total_deaths");
        total_money_earned = PlayerPrefs.GetInt("total_money_earned");
        // SaveTotalValues does not write the best score; GetBestScore reads it from the b_qar keys
        // that ScoreController writes.
        best_score = GetBestScore();
    }

    //  При загрузке уровня
    public static void ResetStatistics()
    {
        headshots_count = 0;
        headshots_in_row = 0;
        apples_count = 0;
        number_of_hits = 0;
        arrows_count = 0;
        kills_count = 0;
    }

    public static void ArrowHit(bool is_hit, bool is_headshot, bool increase_headshot_counter)
    {
        if (is_hit)
        {
            number_of_hits++;

            if (is_headshot)
            {
                if (increase_headshot_counter)
                {
                    headshots_in_row++;     //  5 headshots in row
                    headshots_count++;
                    // The lifetime combo record rises as soon as the current streak passes it;
                    // e.g. with a record of 3, a fourth headshot in a row makes it 4. A headshot
                    // with increase_headshot_counter false leaves the streak and the count
                    // unchanged.
                    if (total_headshots_combo < headshots_in_row) total_headshots_combo = headshots_in_row;
                }
            }
            else
            {
                // A body hit or a miss ends the streak.
                headshots_in_row = 0;
            }
        }
        else
        {
            headshots_in_row = 0;
        }
    }

    //  При проигрыше
    public static void SetTotalValues(int m, int b_s)
    {
       
        total_headshots_count += headshots_count;
        total_apples_count += apples_count;
        total_arrows_count += arrows_count;
        total_number_of_hits += number_of_hits;
        // Recomputed after the round's hits and arrows are added. The combo record is already up
        // to date from ArrowHit.
        total_accuracy = GetTotalAccuracy();
        total_kills += kills_count;
        total_deaths++;
        total_money_earned += m;
        // This overwrites the stored best rather than taking a maximum, so the caller must pass a
        // best it has already compared.
        best_score = b_s;

        SaveTotalValues();
    }

    static void SaveTotalValues()
    {
        PlayerPrefs.SetInt("total_headshots_count",total_headshots_count);
        PlayerPrefs.SetInt("total_headshots_combo", total_headshots_combo);
        PlayerPrefs.SetInt("total_apples_count", total_apples_count);
        PlayerPrefs.SetInt("total_arrows_count", total_arrows_count);
        PlayerPrefs.SetInt("total_number_of_hits", total_number_of_hits);
        PlayerPrefs.SetInt("total_accuracy", total_accuracy);
        PlayerPrefs.SetInt("total_kills", total_kills);
        PlayerPrefs.SetInt("total_deaths", total_deaths);
        PlayerPrefs.SetInt("total_money_earned", total_money_earned);
    }

    public static void AddTotalMoney(int m)
    {
        total_money_earned += m;
        SaveTotalMoney();
    }

    public static void SaveTotalMoney()
    {
        PlayerPrefs.SetInt("total_money_earned", total_money_earned);
    }

    //  ----------------------------   GetScores   ---------------------------- 
    public static int GetAccuracy()
    {
        int a;
        if (arrows_count > 0)
        {
            // Float division before scaling; e.g. 7 hits from 9 arrows gives 77.7, which truncates
            // to 77. Zero arrows returns 0 and skips the division.
            a = (int) (((float)number_of_hits / (float)arrows_count) * 100);
        }
        else a = 0;

        // The clamp covers a hit count larger than the arrow count.
        if (a > 100) a = 100;

        return a;
    }

    public static int GetTotalAccuracy()
    {
        if (total_arrows_count > 0)
        {
            // Also writes the static total_accuracy as a side effect of returning it.
            total_accuracy = (int)(((float)total_number_of_hits / (float)total_arrows_count) * 100);
        }
        else total_accuracy = 0;

        if (total_accuracy > 100) total_accuracy = 100;

        return total_accuracy;
    }

    private static int GetBestScore()
    {
        // When the split keys exist, the best score is their sum. Otherwise the old single key is
        // used, and 0 if that is absent too.
        if (!PlayerPrefs.HasKey("b_qar")){
            if (PlayerPrefs.HasKey("best_score")) return PlayerPrefs.GetInt("best_score");
            return 0;
        }
        else return (PlayerPrefs.GetInt("b_qar")+PlayerPrefs.GetInt("b_qar_k"));
    }
}
