/*
 * Keeps the score of a two-player match. Each point for one player hides one of the opponent's
 * five hearts, and bonus hearts give them back. The heart index equals the scoring player's points
 * minus one. AddScore may show a bonus heart, updates the pulse on the last heart, and starts
 * detectWinner. Two seconds later, detectWinner spawns the winner's avatar if it is missing, calls
 * Winner, and shows the game over canvas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Multi_Score_Conroller : MonoBehaviour
{
    public static Multi_Score_Conroller Instance;

    private int score_One_Player;
    private int score_Two_Player;
    private int max_Hp_One_Player = 5;
    private int max_Hp_Two_player = 5;

    public GameObject[] heart_One_Player;
    public GameObject[] heart_Two_Player;

    /// <summary>
    /// Set once either score reaches five; nothing in this class clears it.
    /// </summary>
    public bool over_Game;

    private void Awake()
    {
        Instance = this;
    }
    void Start()
    {

    }

    void Update()
    {

    }

    public void AddScore(string player)
    {
        if (player == "one")
        {
            score_One_Player += 1;
            // For example, player one's third point hides heart_Two_Player[2].
            heart_Two_Player[score_One_Player - 1].SetActive(false);

        }
        else if (player == "two")
        {
            score_Two_Player += 1;
            heart_One_Player[score_Two_Player - 1].SetActive(false);
        }

        if (score_One_Player >= 5 || score_Two_Player >= 5)
        {
            over_Game = true;
        }

        // Random.value lies between 0 and 1, so about one point in four shows the bonus heart.
        if (Random.value <= 0.25f)
        {
            Bonus_Heart_MultiPlayer.Instance.VisibleHeart();
        }
        HeartAnimation();
        StartCoroutine(detectWinner());
    }
    IEnumerator detectWinner()
    {
        yield return new WaitForSeconds(2f);
        // Player one's branch is checked first, so it is the one taken if both scores are at five.
        if (score_One_Player >= 5)
        {
            if (!AimingVikingsPlayerOne.Instance)
            {
                // If the winner's avatar is gone, a new one spawns at an integer x from -21 to -12
                // and y -21. The spawn controller places it, and it gets two seconds before Winner
                // is called.
                GameObject first = Instantiate(Multi_Spawn_Controller.Instance.Player_One, new Vector2(Random.Range(-21, -11), -21), Quaternion.identity);
                Multi_Spawn_Controller.Instance.SetNewPosition(first, 1);
                yield return new WaitForSeconds(2f);
            }
            if (AimingVikingsPlayerOne.Instance)
            {
                AimingVikingsPlayerOne.Instance.Winner();
            }
            over_Game = true;
            yield return new WaitForSeconds(2f);
            ScoreController.instance.ShowGameOverCanvasMutiplayer();
        }
        else if (score_Two_Player >= 5)
        {
            if (!AimingVikingsPlayerTwo.Instance)
            {
                GameObject second = Instantiate(Multi_Spawn_Controller.Instance.Player_Two, new Vector2(Random.Range(21, 11), -21), Quaternion.identity);
                Multi_Spawn_Controller.Instance.SetNewPosition(second, 2);
                yield return new WaitForSeconds(2f);
            }
            if (AimingVikingsPlayerTwo.Instance)
            {
                AimingVikingsPlayerTwo.Instance.Winner();
            }
            over_Game = true;
            yield return new WaitForSeconds(2f);
            ScoreController.instance.ShowGameOverCanvasMutiplayer();
        }

        else if (score_One_Player >= 5 && score_Two_Player >= 5)
        {
            if (!AimingVikingsPlayerTwo.Instance && !AimingVikingsPlayerOne.Instance)
            {
                GameObject first = Instantiate(Multi_Spawn_Controller.Instance.Player_One, new Vector2(Random.Range(-21, -11), -21), Quaternion.identity);
                Multi_Spawn_Controller.Instance.SetNewPosition(first, 1);
                GameObject second = Instantiate(Multi_Spawn_Controller.Instance.Player_Two, new Vector2(Random.Range(21, 11), -21), Quaternion.identity);
                Multi_Spawn_Controller.Instance.SetNewPosition(second, 2);
                yield return new WaitForSeconds(2f);
            }
            AimingVikingsPlayerOne.Instance.Winner();
            AimingVikingsPlayerTwo.Instance.Winner();
            over_Game = true;
            yield return new WaitForSeconds(2f);
            ScoreController.instance.ShowGameOverCanvasMutiplayer();
        }
    }

    public void AddHeart(string player)
    {
        if (player == "one")
        {
            // Restoring a heart undoes the opponent's last point; for example, with
            // score_Two_Player at 3, heart_One_Player[2] reappears and the score drops to 2. At 0
            // nothing changes.
            if (score_Two_Player != 0)
            {

                heart_One_Player[score_Two_Player - 1].SetActive(true);
                score_Two_Player -= 1;
            }

        }
        else if (player == "two")
        {
            if (score_One_Player != 0)
            {
                heart_Two_Player[score_One_Player - 1].SetActive(true);
                score_One_Player -= 1;
            }
        }

        HeartAnimation();
    }

    void HeartAnimation()
    {
        // A player's fifth heart animates only while the opponent has four points, one away from
        // winning.
        if (score_One_Player == 4)
        {
            heart_Two_Player[4].GetComponent<Animator>().enabled = true;
        }
        else
        {
            heart_Two_Player[4].GetComponent<Animator>().enabled = false;
        }
        if (score_Two_Player == 4)
        {
            heart_One_Player[4].GetComponent<Animator>().enabled = true;
        }
        else
        {
            heart_One_Player[4].GetComponent<Animator>().enabled = false;
        }
    }
}
