/*
 * Each frame, an Escape press while the scene named "Main" or "level0" is active asks the scene
 * loader singleton to load "MainMenu"; Escape is ignored in any other scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExitScript : MonoBehaviour
{
	void Update ()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if (SceneManager.GetActiveScene().name == "Main")
            {
                SELNONO_ScenesLoader.Instance.Load_Scene("MainMenu", true);

            }
            else if (SceneManager.GetActiveScene().name == "level0")
            {
                SELNONO_ScenesLoader.Instance.Load_Scene("MainMenu", true);
            }
        } 
	}
}
