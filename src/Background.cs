using UnityEngine;

/*
 * The scene's background. ChangeBackground steps GlobalVariables.background_id through 0 (off) and
 * 1..backgrounds.Length, saves it as "background_id" and shows the matching background.
 */
public class Background : MonoBehaviour
{
    public static Background instance { get; private set; }

    public GameObject[] backgrounds;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        ShowBackground();
    }

    public void ChangeBackground()
    {
        GlobalVariables.background_id = (GlobalVariables.background_id + 1) % (backgrounds.Length + 1);
        PlayerPrefs.SetInt("background_id", GlobalVariables.background_id);
        ShowBackground();
    }

    void ShowBackground()
    {
        for (int i = 0; i < backgrounds.Length; i++)
            backgrounds[i].SetActive(i + 1 == GlobalVariables.background_id);
    }
}
