/*
 * Ends a match. Winner parses both score texts as integers and plays the leading player's
 * particles and fireworks, with a floating "WINNER!" at pos1 or pos2. A tie gets no celebration.
 * In every case the game-over canvas replaces both game canvases two seconds later.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public partial class Winner_Controller_K : MonoBehaviour {
    public Transform pos1, pos2;

    public static Winner_Controller_K Instance { get; set; }
    public ParticleSystem playerOneParticleWin;
    public ParticleSystem playerTwoParticleWin;
    public AudioSource Fireworks;
    public GameObject Canvas;
    public GameObject Canvas_2;
    public GameObject GameOverCanvas;
    public bool gameOver=false;

    // Use this for initialization
    void Start () {
        Instance = this;
        FloatingTextController.GetCanvas();
    }

   public void Winner()
   {
        gameOver = true;
        // Both score texts must hold plain integers for int.Parse, e.g. "7" against "5" makes
        // player one the winner.
        if (int.Parse(Score_Controller_K.instance.score_text_player_one.text) > int.Parse(Score_Controller_K.instance.score_text_player_two.text))
        {
            playerOneParticleWin.Play();
            Fireworks.Play();
            FloatingTextController.FloatingText("WINNER!",pos1);
        }
        else if (int.Parse(Score_Controller_K.instance.score_text_player_one.text) < int.Parse(Score_Controller_K.instance.score_text_player_two.text))
        {
            playerTwoParticleWin.Play();
            Fireworks.Play();
            FloatingTextController.FloatingText("WINNER!",pos2);
        }
        
       
        // Invoke finds the method by its name string, so renaming ShowGameOverCanvas would
        // silently stop the game-over screen from appearing.
        Invoke("ShowGameOverCanvas", 2f);
    }

    void ShowGameOverCanvas()
    {
        Canvas.SetActive(false);
        Canvas_2.SetActive(false);
        GameOverCanvas.SetActive(true);
    }
}
