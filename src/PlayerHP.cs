/*
 * Tracks the player's health and turns the body into a loose ragdoll on death. Awake registers the
 * singleton, collects every child Rigidbody2D and freezes its rotation so the figure stays stiff
 * while alive. TakeDamage lowers hp and shrinks the on-screen live bar. Call_Dead_INET updates the
 * bar and scores and then runs Dead, which unfreezes the bones, makes the main body dynamic,
 * notifies the sender and plays a death sound. While enabled, the Kill_all_arrow event resets hp
 * to 4.
 */
using System;
using UnityEngine;

using DG.Tweening;
using Assets.All_Scripts;

public class PlayerHP : MonoBehaviour
{
	public static PlayerHP Instance { get; private set; }

	public Rigidbody2D[] rgd_bodies;

	public Game_PlayerSender game_player_sender;

	public float hp;
    public AudioClip head_shot_sound;
    public AudioClip[] impact_sounds;
    public AudioClip[] dead_sounds;

    public Rigidbody2D body_rgd;

    private void Awake () { 
		Instance = this;
		rgd_bodies = GetComponentsInChildren<Rigidbody2D> ();

		foreach (var bone in rgd_bodies){
			bone.freezeRotation = true;
		}
    }

    void Start()
    {
    }

    public void TakeDamage(float damage)
	{
		hp -= damage;
		// A hit of exactly 2 moves the bar by 0.5 and any other amount moves it by 1, so hp 4
		// minus 2 leaves 2 with a half step.
		if(damage == 2)
		{
			Game_UI_Button_Controller.Instance.Change_Live_Scrol(false, 0.5f);
		}
		else
		{	
			Game_UI_Button_Controller.Instance.Change_Live_Scrol(false, 1);
		}
			

		// Reaching zero here only clears the first-shot flag. Dead runs only through
		// Call_Dead_INET.
		if (hp <= 0)
		{
			Status_Scene.Inst.status_first_shot_after_dead = false;
			DOVirtual.DelayedCall(0.3f, () => { if (body_rgd.isKinematic) { } });
		}
			
	}


	public void Call_Dead_INET()
	{	
		Status_Scene.Inst.status_first_shot_after_dead = false;
		Game_UI_Button_Controller.Instance.Change_Live_Scrol(false, 1);

		// Set_Scores always receives the opposite of MainCamera_orientation.
		if (Status_Scene.Inst.MainCamera_orientation)
		{
			Game_UI_Button_Controller.Instance.Set_Scores(false);
		}
		else
		{
			Game_UI_Button_Controller.Instance.Set_Scores(true);
		}

		Dead();

	}



	void Dead()
	{
		foreach (var bone in rgd_bodies) {
			bone.freezeRotation = false;
		}

        body_rgd.isKinematic = false;

		// The sender is optional, and the kill notice is skipped when it is unset.
		if (game_player_sender != null)
		{
			game_player_sender.KillPlayer();
		}

        PlayDeadSounds();
    }


    public void PlayImpactSound(int type)
    {
        if (GlobalVariables.sound)
        {
            // Type 1 plays the headshot clip and type 2 plays a random impact clip. Any other type
            // plays nothing. Integer Random.Range excludes its upper bound, so the index stays
            // inside the array.
            if (type == 1)
            {
                AudioSource.PlayClipAtPoint(head_shot_sound, Vector3.zero);
            }
            else if (type == 2)
            {
                AudioSource.PlayClipAtPoint(impact_sounds[UnityEngine.Random.Range(0, impact_sounds.Length)], Vector3.zero);
            }
        }
    }

    void PlayDeadSounds()
    {
        if (GlobalVariables.sound)
        {
            AudioSource.PlayClipAtPoint(dead_sounds[UnityEngine.Random.Range(0, dead_sounds.Length)], Vector3.zero);
        }
    }


    void OnEnable()
	{
		// Subscribing here and unsubscribing in OnDisable keeps a disabled player from being
		// reset.
		Game_Send_Massage_Controller.Kill_all_arrow += Restart_HP;
	}

	void OnDisable()
	{
		Game_Send_Massage_Controller.Kill_all_arrow -= Restart_HP;
	}

	void Restart_HP()
	{
		hp = 4;
	}

}
