/*
 * Runs the settings screen: it loads saved choices, copies them into GlobalVariables, and keeps
 * button sprites and labels in step. The first Awake of a run writes defaults for missing
 * PlayerPrefs keys and reads storage, while later Awakes take the GlobalVariables copies instead.
 * Each button handler flips its value, saves it, updates GlobalVariables and any dependent object,
 * then redraws through SwitchSetting.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSettings : MonoBehaviour {

	[Header("Sound")]
	public bool sound;
	public Image sound_img;
	public Sprite sound_on;
	public Sprite sound_off;


	[Header("Music")]
	public bool music;
	public Image music_img;
	public Sprite music_on;
	public Sprite music_off;

	[Header("Background")]
	public Text background_text;

	[Header("Player_potision")]
	public bool player_potision;
	public Text player_potision_text;
	public Image left_img;
	public Image right_img;
	public Sprite player_potision_spr;
	public Sprite player_potision_empty_spr;

	[Header("Invitation")]
	public bool invitation;
	public Text invitation_text;
	public Image invitation_img;
	public Sprite invitation_spr_on, invitation_spr_off;

	[Header("Aiming_tip")]
	public int aiming_tip;
	public Text aiming_tip_text;
	public Image aiming_tip_img;
	public Sprite aiming_tip_spr_1, aiming_tip_spr_2;

	bool is_aiming_tip_button_pressed;

	private void Awake()
	{
		// is_first_launch stays false until this branch finishes, so storage is read once per run.
		if (GlobalVariables.is_first_launch == false)
		{
			if (!PlayerPrefs.HasKey("tutorial_is_completed"))
			{
				PlayerPrefs.SetInt("tutorial_is_completed", 0);
			}
			if (!PlayerPrefs.HasKey("player_potision"))
			{
				PlayerPrefs.SetInt("player_potision", 1);
			}
			if (!PlayerPrefs.HasKey("sound"))
			{
				PlayerPrefs.SetInt("sound", 1);
			}
			if (!PlayerPrefs.HasKey("music"))
			{
				PlayerPrefs.SetInt("music", 1);
			}

		
			player_potision = GlobalVariables.GetBool("player_potision");
			sound = GlobalVariables.GetBool("sound");
			music = GlobalVariables.GetBool("music");

			// A missing key saves 0 but leaves aiming_tip at its inspector value for this run.
			if(!PlayerPrefs.HasKey("aiming_tip"))
			{
				PlayerPrefs.SetInt("aiming_tip", 0);
			}
			else 
			{
				aiming_tip = PlayerPrefs.GetInt("aiming_tip");
			}

			// Unlike the other flags, invitation gets no default written before it is read.
			invitation = GlobalVariables.GetBool("invitation");

			// The integer Random.Range excludes its upper bound, so a first run picks background 1
			// or 2.
			if (!PlayerPrefs.HasKey("background_id"))
				PlayerPrefs.SetInt("background_id", Random.Range(1, 3));
			GlobalVariables.background_id = PlayerPrefs.GetInt("background_id");

			// The hand setting also drives the scene status object's camera orientation.
			Assets.All_Scripts.Status_Scene.Inst.MainCamera_orientation = player_potision;

			GlobalVariables.player_potision = player_potision;
			GlobalVariables.sound = sound;
			GlobalVariables.music = music;
			GlobalVariables.aiming_tip = aiming_tip;
			
			GlobalVariables.invitation = invitation;

			SwitchSetting();

			GlobalVariables.is_first_launch = true;
		}
		else if (GlobalVariables.is_first_launch == true)
		{
			sound = GlobalVariables.sound;
			music = GlobalVariables.music;
			player_potision = GlobalVariables.player_potision;
			invitation = GlobalVariables.invitation;
			aiming_tip = GlobalVariables.aiming_tip;

			SwitchSetting();
		}
	}

	void SwitchSetting()
	{
		if (invitation)
		{
			invitation_text.text = "Invitation";
			invitation_img.sprite = invitation_spr_on;
		}
		else
		{
			invitation_text.text = "Invitation";
			invitation_img.sprite = invitation_spr_off;
		}

		if (player_potision)
		{
			player_potision_text.text = "Left hand";
			left_img.sprite = player_potision_spr;
			right_img.sprite = player_potision_empty_spr;
		}
		else
		{
			player_potision_text.text = "Right hand";
			left_img.sprite = player_potision_empty_spr;
			right_img.sprite = player_potision_spr;
		}

		if (sound)
		{
			sound_img.sprite = sound_on;
		}
		else
		{
			sound_img.sprite = sound_off;
		}

		if (music)
		{
			music_img.sprite = music_on;
		}
		else
		{
			music_img.sprite = music_off;
		}

		// Only 0 and 1 are handled; 0 hides the icon by making it clear rather than swapping
		// sprites.
		if (aiming_tip == 0)
		{
			aiming_tip_text.text = "Aiming Tip OFF";
			aiming_tip_img.color = Color.clear;
		}
		else if (aiming_tip == 1)
		{
			aiming_tip_text.text = "Aiming Tip";
			aiming_tip_img.color = Color.white;
			aiming_tip_img.sprite = aiming_tip_spr_1;
		}
		
	}

	public void Button_Invitation()
	{
		if (invitation)
		{
			invitation = false;
		}
		else
		{
			invitation = true;
		}
			GlobalVariables.SetBool("invitation", invitation);
		GlobalVariables.invitation = invitation;

		SwitchSetting();
	}


	public void PlayerPotision()
	{
		if (player_potision)
		{
			player_potision = false;
		}
		else
		{
			player_potision = true;
		}

		GlobalVariables.SetBool("player_potision", player_potision);
		GlobalVariables.player_potision = player_potision;
		Assets.All_Scripts.Status_Scene.Inst.MainCamera_orientation = player_potision;

		SwitchSetting();
	}

	public void Sound()
	{
		if (sound)
		{
			sound_img.sprite = sound_off;
			sound = false;
			GlobalVariables.SetBool("sound", false);
		}
		else
		{
			sound_img.sprite = sound_on;
			sound = true;
			GlobalVariables.SetBool("sound", true);
		}
		GlobalVariables.sound = sound;

		// Redraws everything, so the sound sprite set above is simply set again.
		SwitchSetting();
	}

	public void Music()
	{
		if (music)
		{
			music = false;
			GlobalVariables.SetBool("music", false);
			// Music acts on the persistent player at once, not only on the saved flag.
			BackgroundMusic.Instance.StopMusic();
		}
		else
		{
			music = true;
			GlobalVariables.SetBool("music", true);
			BackgroundMusic.Instance.PlayMusic();
		}
		GlobalVariables.music = music;

		SwitchSetting();
	}

	public void AimingTip()
	{
		// Analytics hears only the first press for each instance of the settings screen.
		if (!is_aiming_tip_button_pressed)
		{
			is_aiming_tip_button_pressed = true;
			My_GoogleAnalytics.Instance.Aming_Tip();
		}
		// Cycles between 0 and 1: from 1 the increment gives 2, which wraps back to 0.
		aiming_tip++;
		if (aiming_tip > 1)
		{
			aiming_tip = 0;
		}

		// Saved as a plain int, while the boolean settings go through GlobalVariables.SetBool.
		PlayerPrefs.SetInt("aiming_tip", aiming_tip);
		GlobalVariables.aiming_tip = aiming_tip;
		SwitchSetting();
	}

	public void ChangeBackground()
	{
		Background.instance.ChangeBackground();

		// Reads the id after Background changes it: 0 shows OFF, and 2 shows Background 2.
		if (GlobalVariables.background_id == 0)
			background_text.text = "Background OFF";
		else
			background_text.text = "Background " + GlobalVariables.background_id;

	}
}
