/*
 * Turns a one-finger touch drag into aiming and firing for the bow or the spear, and animates
 * switches between the two weapons. The world point where the touch starts is kept as pos1 and the
 * latest point as pos2. Each frame both go to RotateAimingBlog on the active aiming component, and
 * the release fires. A switch sets current_weapon_type first, then SwitchWeapon fires an animator
 * trigger and tweens head and body. Both weapon changes and input stay locked for the length of
 * spear_to_bow_anim. A change asked for during that lock is kept in switch_pending and run when
 * the lock ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public partial class PlayerWeaponController_0 : MonoBehaviour
{
	/// <summary>
	/// pos1 is the world point where the current aim began and pos2 the latest one; they always go
	/// to RotateAimingBlog as a pair.
	/// </summary>
	Vector2 pos1, pos2;

	public enum weapons_type
	{
		bow,
		spear,
		shuriken
	}

	/// <summary>
	/// This is set before SwitchWeapon runs, so during a locked switch it already names the weapon
	/// being switched to.
	/// </summary>
	public weapons_type current_weapon_type;
	//==================================

	public weapons_type first_weapons_type;
	//==================================

	public Animator anim;
	/// <summary>
	/// Only this clip's length is used: it is the duration of every switch tween and of the lockout
	/// before the next switch.
	/// </summary>
	public AnimationClip spear_to_bow_anim;

	/// <summary>
	/// While true, Update returns at once, so no input is read.
	/// </summary>
	bool is_Dead = false;
	//===
	bool isAiming = false;
	//===

	PlayerAimingBow player_aiming_bow;
	PlayerAimingSpear player_aiming_spear;

	/// <summary>
	/// Set by SaveFirstWeaponType and cleared by ChangeWeaponType; while it is set,
	/// ChangeWeaponType goes back to first_weapons_type instead of toggling.
	/// </summary>
	bool first_weapon_was_saved  = false;

	/// <summary>
	/// Marks that a change was asked for during the lockout; CanChangeWeaponType runs it once.
	/// </summary>
	bool switch_pending = false;

	public Transform  body;
	public Transform  head;

	public GameObject bow;
	public GameObject arrow;
	public GameObject spear;

	public SpriteRenderer R_arm_spr_rnd;
	//=================

	float  change_anim_length;

	bool is_level1 = false;

	/// <summary>
	/// False from the start of SwitchWeapon until CanChangeWeaponType runs change_anim_length
	/// seconds later; Update also skips touch input for that time.
	/// </summary>
	bool can_change_weapon_type = true;

	void Start()
	{
		// Both aiming components are fetched and initialised before the first switch, because
		// SwitchWeapon reads their angle fields.
		player_aiming_bow   = GetComponent<PlayerAimingBow>();
		player_aiming_spear = GetComponent<PlayerAimingSpear>();
		//-------------
		player_aiming_bow.Init();
		player_aiming_spear.Init();

		change_anim_length = spear_to_bow_anim.length;

		// The game starts on the spear, so this runs the spear branch of SwitchWeapon and fires
		// bow_to_spear.
		ChangeWeaponTypeToSpear();
	}

	//=====================
	void  MouseControl()
	{
		// A press outside UI elements starts aiming and records the start point; pos2 keeps its
		// old value until the first held frame.
		if(Input.GetMouseButtonDown(0))
		{
			// Проверяем, что никаких UI элементов не затронули
			if(!EventSystem.current.IsPointerOverGameObject())
			{
				///////////////////
				if(!isAiming)
				{
					isAiming = true;   
				}
				/////////////////

				Vector3 world_point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				pos1 = new Vector2(world_point.x, world_point.y);  
			}
		}

		// Each held frame aims again from the fixed start point to the current pointer.
		if(Input.GetMouseButton(0) && isAiming)
		{
			// Проверяем, что никаких UI элементов не затронули
			if(!EventSystem.current.IsPointerOverGameObject())
			{
				Vector3 world_point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				pos2 = new Vector2(world_point.x, world_point.y); 

				if(current_weapon_type ==  weapons_type.bow)
				{
					player_aiming_bow.RotateAimingBlog(pos1, pos2);	
				}
				else
				{
					player_aiming_spear.RotateAimingBlog(pos1, pos2);	
				}
			}
		}

		// A release over a UI element neither fires nor clears isAiming.
		if(Input.GetMouseButtonUp(0) && isAiming)
		{
			// Проверяем, что никаких UI элементов не затронули

			if(!EventSystem.current.IsPointerOverGameObject())
			{
				isAiming = false;

				if(current_weapon_type ==  weapons_type.bow)
				{
					player_aiming_bow.LunchArrow();	
				}
				else
				{
					player_aiming_spear.LaunchSpear();	
				}
			}
		}
	}
	//===================
	int    f_id = -1;
	/// <summary>
	/// Follows one finger by its fingerId in f_id, where -1 means no finger is followed; with no
	/// touches, both the followed finger and aiming are reset.
	/// </summary>
	void  TouchControl()
	{
		if(Input.touchCount <= 0)
		{
			f_id = -1;
			isAiming = false;
		}

		for (var i = 0; i < Input.touchCount; i++)
		{
			if(f_id == -1)
			{
				// With no finger followed, the touch being looked at is taken over.
				f_id = Input.GetTouch(i).fingerId;
			}
			//================
			else if(!isAiming && f_id > Input.touchCount-1)
			{
				// fingerId is compared here with the touch count, not with an index: with f_id 3
				// and two touches (3 > 1), while not aiming, the current touch's id is taken.
				f_id = Input.GetTouch(i).fingerId;
			}
			//=============
			if(Input.GetTouch(i).phase == TouchPhase.Began)
			{
				if(Input.GetTouch(i).fingerId == f_id)
				{
					// Aiming starts only when the followed finger touches down outside UI
					// elements.
					if(!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
					{
						///////////////////
						if(!isAiming)
						{
							isAiming = true;   
						}
						/////////////////

						Vector3 world_point = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
						pos1 = new Vector2(world_point.x, world_point.y); 
						// pos2 equals pos1 here, so the first rotate call sees a drag of zero
						// length.
						pos2 = pos1;

						if(current_weapon_type ==  weapons_type.bow)
						{
							player_aiming_bow.RotateAimingBlog(pos1, pos2);	
						}
						else
						{
							player_aiming_spear.RotateAimingBlog(pos1, pos2);	
						}
					}
				}
			}
			//==============
			if(Input.GetTouch(i).phase == TouchPhase.Moved && isAiming)
			{
				// Moved and Stationary are handled the same way, so the aim is refreshed every
				// frame while the finger is down.
				if(Input.GetTouch(i).fingerId == f_id)
				{
					if(!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
					{
						Vector3 world_point = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
						pos2 = new Vector2(world_point.x, world_point.y); 

						if(current_weapon_type ==  weapons_type.bow)
						{
							player_aiming_bow.RotateAimingBlog(pos1, pos2);	
						}
						else
						{
							player_aiming_spear.RotateAimingBlog(pos1, pos2);	
						}
					}
				}
			}
			//===============
			if(Input.GetTouch(i).phase == TouchPhase.Stationary && isAiming)
			{
				if(Input.GetTouch(i).fingerId == f_id)
				{
					if(!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
					{
						Vector3 world_point = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
						pos2 = new Vector2(world_point.x, world_point.y); 

						if(current_weapon_type ==  weapons_type.bow)
						{
							player_aiming_bow.RotateAimingBlog(pos1, pos2);	
						}
						else
						{
							player_aiming_spear.RotateAimingBlog(pos1, pos2);	
						}
					}
				}
			}
			//====================
			if(Input.GetTouch(i).phase == TouchPhase.Ended && isAiming)
			{
				if(Input.GetTouch(i).fingerId == f_id)
				{
					if(!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
					{
						// Ending the touch releases the finger and fires the current weapon.
						isAiming = false;
						f_id = -1;

						if(current_weapon_type ==  weapons_type.bow)
						{
							player_aiming_bow.LunchArrow();	
						}
						else
						{
							player_aiming_spear.LaunchSpear();	
						}
					}
				}
			}
			//==============================
			if(Input.GetTouch(i).phase == TouchPhase.Canceled && isAiming)
			{
				if(Input.GetTouch(i).fingerId == f_id)
				{
					if(!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
					{
						// A cancelled touch fires exactly like an ended one.
						isAiming = false;
						f_id = -1;

						if(current_weapon_type ==  weapons_type.bow)
						{
							player_aiming_bow.LunchArrow();	
						}
						else
						{
							player_aiming_spear.LaunchSpear();	
						}
					}
				}
			}
		}
	}
	//===================

	void  Update()
	{
		// Input is ignored while dead or during a switch, so aiming cannot start partway through
		// the switch animation.
		if(is_Dead || !can_change_weapon_type){return;}

		TouchControl();	
	}

	//===================

	public void  SaveFirstWeaponType()
	{
		// Only the first call is kept until ChangeWeaponType clears the flag.
		if(first_weapon_was_saved){return;}

		first_weapon_was_saved = true;
		first_weapons_type     = current_weapon_type;
	}

	//===================

	public void  ChangeWeaponTypeToBow()
	{
		if(!can_change_weapon_type)
		{
			// While locked, the type is set now and the switch is deferred; the switch that runs
			// later uses whatever type is current then, so the last request wins.
			switch_pending = true;

			current_weapon_type = weapons_type.bow;
			return;	
		}

		current_weapon_type = weapons_type.bow;
		// No check is made for the bow already being active, so asking again plays the switch once
		// more.
		SwitchWeapon();
	}


	public void  ChangeWeaponTypeToSpear ()
	{
		if(!can_change_weapon_type)
		{
			// Same deferral as ChangeWeaponTypeToBow, aimed at the spear.
			switch_pending = true;

			current_weapon_type = weapons_type.spear;
			return;	
		}

		current_weapon_type = weapons_type.spear;
		SwitchWeapon();
	}

	public void  ChangeWeaponType()
	{
		// Unlike the explicit setters, a call during the lockout is dropped and not deferred.
		if(!can_change_weapon_type){return;}

		//========
		if(first_weapon_was_saved)
		{
			// A saved first weapon is restored and all pending state is cleared; the animation
			// runs only if the weapon actually differs.
			switch_pending = false;

			first_weapon_was_saved = false;

			if(current_weapon_type != first_weapons_type)
			{
				current_weapon_type    = first_weapons_type;

				SwitchWeapon();
			}
			return;
		}
		//========

		if(current_weapon_type == weapons_type.bow)
		{
			current_weapon_type = weapons_type.spear;
		}
		else
		{
			current_weapon_type = weapons_type.bow;
		}
		SwitchWeapon();
	}
	//==============
	void  SwitchWeapon()
	{
		// Running tweens are killed and both triggers reset, so a new switch replaces a
		// half-finished one instead of queueing behind it.
		head.DOKill();
		body.DOKill();

		anim.ResetTrigger("spear_to_bow");
		anim.ResetTrigger("bow_to_spear");

		// Any earlier scheduled unlock is cancelled, so only one is pending, due
		// change_anim_length after this call.
		CancelInvoke("CanChangeWeaponType");

		can_change_weapon_type = false;

		if(current_weapon_type == weapons_type.bow)
		{
			anim.SetTrigger("spear_to_bow");

			// The head takes the spear's angle clamped to ±25 degrees, for example 40 gives 25 and
			// -10 gives -10, while the body straightens to 0.
			float angl = player_aiming_spear.angle;

			if(angl > 25f)
			{
				head.DORotate(Vector3.forward * 25f, change_anim_length);
			}
			else if(angl < -25f)
			{
				head.DORotate(-Vector3.forward * 25f, change_anim_length);
			}
			else
			{
				head.DORotate(Vector3.forward * angl, change_anim_length);
			}

			body.DORotate(Vector3.zero, change_anim_length);

		}
		else
		{
			// The animator is turned back on because SpearToBowEnd turns it off once the bow is in
			// place; this branch also covers shuriken.
			anim.enabled = true;
			anim.SetTrigger("bow_to_spear");

			player_aiming_bow.ResetBowString();

			// The body follows the bow angle clamped to -60..65 and the head is clamped to ±25: 70
			// gives body 65 and head 25, while -70 gives body -60 and head -25.
			float angl = player_aiming_bow.angle;

			if(angl > 65f)
			{
				body.DORotate(Vector3.forward * 65f, change_anim_length);
			}
			else if(angl < -60f)
			{
				body.DORotate(-Vector3.forward * 60f, change_anim_length);
			}
			else
			{
				body.DORotate(Vector3.forward * angl, change_anim_length);
			}

			if(angl > 25f)
			{
				head.DORotate(Vector3.forward * 25f, change_anim_length);
			}
			else if(angl < -25f)
			{
				head.DORotate(-Vector3.forward * 25f, change_anim_length);
			}
			else
			{
				head.DORotate(Vector3.forward * angl, change_anim_length);
			}

		}

		Invoke("CanChangeWeaponType", change_anim_length);
	}
	//==========
	void  CanChangeWeaponType()
	{
		can_change_weapon_type = true;

		if(switch_pending)
		{
			switch_pending = false;
			// The deferred switch runs SwitchWeapon, which starts a new lockout.
			SwitchWeapon();
		}
	}
	//====================
	public void  SpearToBow()
	{
		spear.SetActive(false);

		// The bow string is reset before the bow is shown, and the bow is placed at -90 degrees
		// about its local z axis.
		player_aiming_bow.ResetBowString();

		bow.SetActive(true);
		bow.transform.localRotation = Quaternion.Euler(0f, 0f, -90f);

		arrow.SetActive(true);
	}
	public void  SpearToBowEnd()
	{
		// If a switch back to the spear has been asked for since, this returns and leaves the
		// animator running.
		if(current_weapon_type == weapons_type.bow)
		{
			anim.enabled = false;
		}
		else{return;}

		// The animator is frozen and the body eased back to zero over 0.1 s; the head is left as
		// it is while aiming.
		if(!isAiming)
		{
			head.DORotate(Vector3.zero, 0.1f);
		}

		body.DORotate(Vector3.zero, 0.1f);
	}
	//====================
	public void  BowToSpear()
	{
		spear.SetActive(true);

		bow.SetActive(false);
		arrow.SetActive(false);

		// The right-arm sprite renderer is turned back on along with the spear.
		R_arm_spr_rnd.enabled = true;
	}
	//====================
	public void  BowToSpearEnd()
	{
	}
	//=============
	public void  KillPlayer()
	{
		// The animator is frozen before death is passed to the active aiming component; any
		// non-bow type goes to the spear's.
		anim.enabled = false;

		//======
		if(current_weapon_type == weapons_type.bow)
		{
			player_aiming_bow.KillPlayer();
		}
		else
		{
			player_aiming_spear.KillPlayer();
		}
	}
}
