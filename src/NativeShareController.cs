/*
 * Shares a screenshot with a localized promotional message. ShareScreenshotWithText shows the
 * watermark, builds the text from the system language and best score, and reports the share click.
 * It then starts a coroutine that captures the screen after rendering, saves it as a PNG and hands
 * it to NativeShare before hiding the watermark again.
 */
using System.Collections;
using System.IO;

using DG.Tweening;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using Assets.All_Scripts;



public class NativeShareController : MonoBehaviour
{
	private string message;
	public GameObject watermark = null;
	public string ScreenshotName = "screenshot.png";

	public void ShareScreenshotWithText(string text)
	{
        Debug.Log("Media Share");

		watermark.SetActive(true);

		string link = "https://play.google.com/store/apps/details?id=com.GalvaTro.TheStickmanVikings";
        int score = Player_statistics.best_score;
        // Russian, Ukrainian and Belarusian systems get Russian text, and every other language
        // gets English.
        if (Application.systemLanguage == SystemLanguage.Russian ||
                Application.systemLanguage == SystemLanguage.Ukrainian  ||
                Application.systemLanguage == SystemLanguage.Belarusian
                )
        {
            // A best score of 0 or below leaves the record line out of the message.
            if (score > 0)
            {
                message = "The Stickman Vikings – отличная игра!\nМой рекорд " + score + "! \n" + link + " \n#TheStickmanVikings";
            }
            else
            {
                message = "The Stickman Vikings – отличная игра!\nЕе можно найти в Google Play \n" + link + " \n#TheStickmanVikings";
            }
        }
        else
        {
            if (score > 0)
            {
                message = "My record in game #TheStickmanVikings is " + score + " \nTry to beat it! \n" + link;
            }
            else
            {
                message = "The Stickman Vikings - a great game.\nYou can find it in Google Play \n" + link;
            }
        }
        Debug.Log("message = " + message);
        
        // The analytics call receives true only when the active scene is named level1.
        if (SceneManager.GetActiveScene().name == "level1")
		{
			My_GoogleAnalytics.Instance.Click_Button_Share(true);
		}
		else
		{
			My_GoogleAnalytics.Instance.Click_Button_Share(false);
		}

		text = message;

		string path = Application.persistentDataPath + "/" + ScreenshotName;
		if (File.Exists(path))
		{ File.Delete(path); }
		StartCoroutine(TakeSSAndShare(message));
    }

	private IEnumerator TakeSSAndShare(string message)
	{
		// Waiting for the end of the frame ensures the frame, including the watermark, is fully
		// drawn before ReadPixels copies it.
		yield return new WaitForEndOfFrame();

		Texture2D ss = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		ss.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		ss.Apply();
        
		string filePath = Path.Combine(Application.temporaryCachePath, "shared img.png");
		File.WriteAllBytes(filePath, ss.EncodeToPNG());

		// To avoid memory leaks
		Destroy(ss);

		new NativeShare().AddFile(filePath).SetSubject("Cool Game").SetText(message).Share();

		// The watermark appears in the captured image and is hidden only after sharing starts.
		watermark.SetActive(false);

	}


}
