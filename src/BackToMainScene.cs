/*
 * Pressing Escape plays the button sound and loads the MainMenu scene.
 */
using UnityEngine;

public class BackToMainScene : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			buttonSound.PlaySoundAndLoadScene("MainMenu");
		}
	}

	public ButtonSound buttonSound;
}
