using UnityEngine;
using UnityEngine.SceneManagement;

/*
 * Persistent scene loader. Load_Scene loads the scene (callers that show their own "wait" plate pass
 * false for show_loading; this loader has no plate of its own). Loads of the main menu are counted
 * for RateUs.
 */
public class SELNONO_ScenesLoader : PersistentSingleton<SELNONO_ScenesLoader>
{
    public int countSceneMainForRateUs;

    public void Load_Scene(string scene, bool show_loading)
    {
        if (scene == "MainMenu")
            countSceneMainForRateUs++;
        SceneManager.LoadScene(scene);
    }
}
