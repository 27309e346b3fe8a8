/*
 * Shows a game title in a UI Text through a static instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class NamesGame : MonoBehaviour
{
    public static NamesGame Instance;

    public Text textGame;

    void Awake()
    {
        Instance = this;    
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void GetName(string nameGame)
    {
        textGame.text = nameGame;
    }

}
