using UnityEngine;
using UnityEngine.SceneManagement;

/*
 * Persistent scene loader. Load_Scene loads the scene (callers that show their own "wait" plate pass
 * false for show_loading; this loader has no plate of its own). Loads of the main menu are counted
 * for RateUs.
 */
public class SELNONO_ScenesLoader : MonoBehaviour
{
    public static SELNONO_ScenesLoader Instance { get; private set; }

    public int countSceneMainForRateUs;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void Load_Scene(string scene, bool show_loading)
    {
        if (scene == "MainMenu")
            countSceneMainForRateUs++;
        SceneManager.LoadScene(scene);
    }
}
