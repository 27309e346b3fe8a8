/*
 * Holds game-wide settings as static fields and stores booleans in PlayerPrefs as the ints 1 and
 * 0.
 */
using UnityEngine;
using UnityEngine.Networking;

public class GlobalVariables {
	/// <summary>
	/// Only invitation is initialised to true; the other four start false.
	/// </summary>
	public static bool player_potision, sound, music, is_music_paused, invitation = true;
	public static int background_id, aiming_tip;
	public static string next_scene_after_tutorial;
	public static bool is_first_launch;
	public static bool status_show_tutorial_scene;
	public static int deaths_from_first_enemy_count;
	public static bool is_exit_or_reload;

	//--------------------------------------set/get Bool--------------------------------------//

	public static void SetBool(string key, bool state) {
		if (state)
			PlayerPrefs.SetInt(key, 1);
		else
			PlayerPrefs.SetInt(key, 0);
	}

	public static bool GetBool(string key) {
		int b = PlayerPrefs.GetInt(key);
		// Any stored value other than 1, including the default 0 for a missing key, reads as
		// false.
		if (b == 1)
			return true;
		else
			return false;
	}

}
