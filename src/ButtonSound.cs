/*
 * Plays a click sound if sound is on and it is not already playing, then delays a scene load or
 * quit by the clip's length so the sound can finish.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonSound : MonoBehaviour {
	private string target;
	private float clip_durection;

	public AudioSource audio;


	private void Awake()
	{
		clip_durection = audio.clip.length;
	}

	public void PlaySound()
	{
		if (!GlobalVariables.sound)
			return;

		if (audio.isPlaying)
			return;

		audio.Play();
	}

	public void PlaySoundAndLoadScene(string scene_to_load)
	{
		// Repeated taps keep only the latest scene target.
		CancelInvoke("LoadScene");
		PlaySound();
		target = scene_to_load;
		Invoke("LoadScene", clip_durection);
		
	}

	void LoadScene()
	{

			SELNONO_ScenesLoader.Instance.Load_Scene(target, true);
		
		
	}

	public void PlaySoundAndExitGame()
	{
		CancelInvoke("LoadScene");
		PlaySound();
		Invoke("ExitGame", clip_durection);
	}

	void ExitGame()
	{
		Application.Quit();
	}
}
