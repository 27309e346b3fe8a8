/*
 * Counts points for two local players, shows them and passes both totals to Spawn_Obstacle_K after
 * each point. Each count is kept as a random negative start plus a matching offset, so the shown
 * sum begins at 0. For example, qar -40 with qar_k 40 shows 1 after one point.
 */
using UnityEngine;
using UnityEngine.UI;

public class Score_Controller_K : MonoBehaviour
{
    public static Score_Controller_K instance { get; private set; }

    public Text score_text_player_one, score_text_player_two;

    private int qar = 0, qar_k, t_qar = 0, t_qar_k;

	// Use this for initialization
	void Awake ()
    {
        instance = this;
    }

    void Start()
    {
        qar  = Random.Range(-100, -10);
        qar_k = -qar;

        t_qar = Random.Range(-100, -10);
        t_qar_k = -t_qar;
    }

    public void AddPoint(string player)
    {

        if (player == "one")
        {
            qar++;
        }
        else if (player == "two")
        {
            t_qar++;
        }
        UpdateScoreCount(player);

    }

    void UpdateScoreCount(string player)
    {
        if (player == "one")
        {
            score_text_player_one.text = string.Empty + (qar + qar_k);
        }
        else if(player == "two")
        {
            score_text_player_two.text = string.Empty + (t_qar + t_qar_k);
        }
        // Names other than "one" and "two" still reach obstacle spawning, with unchanged totals.
        Spawn_Obstacle_K.Instance.SpawnObstacles(new int[]{ qar + qar_k, t_qar + t_qar_k });
    }
	
}
