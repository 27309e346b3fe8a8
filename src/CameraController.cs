/*
 * Sets up the camera at start with a random background colour, then picks size and placement from
 * screen shape, scene and hand setting, then reports the scene name to analytics.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraController : MonoBehaviour 
{
	public Color[] colors;
	int color_id;
	public Camera cam;
	BackgroundMusic background;

	private float camera_y, camera_scale;

	private void Start()
	{
		int color_random = Random.Range(0, colors.Length);
		color_id = color_random;
		cam.backgroundColor = colors[color_random];
		ChangeOrientation();
		Send_Analytics();
	}


	public void ChangeColor()
	{
		color_id++;
		// Wraps back to the first colour: with three colours the ids run 0, 1, 2, 0.
		if (color_id > colors.Length - 1)
		{
			color_id = 0;
		}
		cam.backgroundColor = colors[color_id];
	}

	void ChangeOrientation()
	{
		// A ratio of 1.37 or less, such as 4:3 at 1.33, lifts the camera 2 units with size 18;
		// 16:9 at 1.78 gets size 15, or 19 on level_tower.
		if ((float)Screen.width/(float)Screen.height <= 1.37f)
		{
			camera_y = 2;
			camera_scale = 18;
		}
		else
		{
			camera_y = 0;
			camera_scale = 15;

			if (SceneManager.GetActiveScene().name == "level_tower")
			{
				camera_scale = 19;
			}
		}

		if(SceneManager.GetActiveScene().name == "level1" || SceneManager.GetActiveScene().name == "Tutorial" || SceneManager.GetActiveScene().name == "MainGame_2")
		{
		// In these three scenes a false setting moves the camera to z 10 turned 180° about y,
		// mirroring the view for the other hand.
		if (GlobalVariables.player_potision)
		{
			Camera.main.orthographicSize = camera_scale;
			transform.position = new Vector3(0, camera_y, -10);
			transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
		}
		else
		{
			Camera.main.orthographicSize = camera_scale;
			transform.position = new Vector3(0, camera_y, 10);
			transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
		}
		}
		else
		{
			transform.position = new Vector3(0, camera_y, -10);
			Camera.main.orthographicSize = camera_scale;
		}
	}

	void Send_Analytics()
	{
		My_GoogleAnalytics.Instance.What_Scene_Enter(SceneManager.GetActiveScene().name);
	}
}
