/*
 * Keeps the synced two-player score and shows how a networked match ends. AddScore raises a count
 * and its label, DetectWinner compares the counts, and OnDisconnectedFromServer ends the match
 * when a side leaves. Each shows a banner and then, after a delay set through Invoke by method
 * name, opens the game-over canvas. Its text depends on whether this machine is the server.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class ScoreControllerMultiplayer : NetworkBehaviour
{
    public static ScoreControllerMultiplayer instance;

    public Text scoreOne;
    public Text scoreTwo;
    public Text textWin;

    [SyncVar]
    public int scoreOnePlayer;
    [SyncVar]
    public int scoreTwoPlayer;

    public GameObject winnerOne;
    public GameObject winnerTwo;
    public GameObject deadHeat;
    public GameObject gameOverCanvas;
    public GameObject enemyReached;

    public bool isTheEnd;

    // Use this for initialization
    void Awake ()
    {
        instance = this;
    }
    public void AddScore(int PlayerNum)
    {
        // Player number 2 credits the first player's score and 1 credits the second's; other
        // numbers change nothing.
        if (PlayerNum ==2)
        {
            scoreOnePlayer = scoreOnePlayer + 1;
            scoreOne.text = scoreOnePlayer.ToString();
        }
        else if (PlayerNum == 1)
        {
            scoreTwoPlayer = scoreTwoPlayer + 1;
            scoreTwo.text = scoreTwoPlayer.ToString();
        }
    }

    public void OnDisconnectedFromServer(string what)
    {
        isTheEnd = true;
        // Only "serv" and "local" pick a winner; any other text just marks the end and logs it.
        if (what == "serv")

        {
            Invoke("WinTwo", 2f);
            enemyReached.SetActive(true);
        }
        else if (what == "local")
        {
            enemyReached.SetActive(true);
            Invoke("WinOne", 2f);
        }
        Debug.Log("OnDisconnectedFromServer " + what);
    }

    public void DetectWinner()
    {
        isTheEnd = true;
        if (scoreOnePlayer > scoreTwoPlayer)
        {
            winnerOne.SetActive(true);
            Invoke("WinOne", 5f);
        }

        else if (scoreOnePlayer < scoreTwoPlayer)
        {
            winnerTwo.SetActive(true);
            Invoke("WinTwo", 5f);
        }

        else
        {
            deadHeat.SetActive(true);
            // Invoke finds methods by name, so renaming WinOne, WinTwo or WindDeadHeat means
            // changing these strings too.
            Invoke("WindDeadHeat", 5f);
        }
    }
    /// <summary>
    /// The server counts as player one here, so it wins in WinOne and loses in WinTwo.
    /// </summary>
    void WinOne()
    {
        gameOverCanvas.SetActive(true);
        if (isServer)
        {
            textWin.text = "You Won!";
        }
        else
        {
            textWin.text = "You Lose!";
        }
    }
    void WinTwo()
    {
        gameOverCanvas.SetActive(true);
        if (!isServer)
        {
            textWin.text = "You Won!";
        }
            else
        {
            textWin.text = "You Lose!";
        }
    }
    void WindDeadHeat()
    {
        gameOverCanvas.SetActive(true);
        if (isServer)
        {
            textWin.text = "Dead Heat!";
        }
        else
        {
            textWin.text = "Dead Heat!";
        }
    }
}
