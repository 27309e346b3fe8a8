/*
 * Keeps one music player alive across scene loads and stops it when the saved music setting is
 * off. It also freezes game time and pauses the music while focus is lost.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackgroundMusic : MonoBehaviour {

	public static BackgroundMusic Instance;

	public AudioSource audio;

	private static bool created = false;

	private void Awake()
	{
		// The static flag survives scene loads, so any later copy destroys itself, though
		// CheckMusic still runs on that copy first.
		if (!created)
		{
			DontDestroyOnLoad(gameObject);
			created = true;
			Instance = this;
		} else
		{
			Destroy(gameObject);
		}

		CheckMusic();
	}

	void CheckMusic()
	{
		if (!PlayerPrefs.HasKey("music"))
		{
			// A missing key means music is on.
			PlayerPrefs.SetInt("music",1);
		}

		if (!GlobalVariables.GetBool("music"))
		{
			audio.Stop();
		}
	}

	public void PlayMusic()
	{
		audio.Play();
	}

	public void StopMusic()
	{
		audio.Stop();
	}


	public void OnBackroundSoundChange(bool hasFocus) {
    if (hasFocus) {
        Time.timeScale = 1;
        Debug.Log("<<<<<<<<<<<<    ФОКУС ПОЯВИЛСЯ баннер  >>>>>>>>>>>>>");

        if (GlobalVariables.music)
        {
            audio.Play();
        }
        else
        {
            audio.Stop();
        }

        GlobalVariables.is_music_paused = false;
    }
    else
    {
        Debug.Log("<<<<<<<<<<<<    ФОКУС БЫЛ ПОТЕРЕН Баннерт >>>>>>>>>>>>>");

        audio.Pause();
        
        GlobalVariables.is_music_paused = true;

        Time.timeScale = 0;

    }
}


}
