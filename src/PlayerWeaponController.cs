/*
 * Drives the single-player character's aiming and its swaps between a bow and a spear. Update
 * reads touch input each frame unless the game is paused, the player is dead, or a swap is still
 * running. TouchControl follows one tracked finger and turns its start point and current point
 * into aiming and power calls on the bow or spear aiming component, then a launch on release.
 * SwitchWeapon fires an animator transition, tweens the head and body toward limits taken from the
 * outgoing weapon's angle, and locks further swaps until a timer calls CanChangeWeaponType, which
 * replays any swap requested in the meantime. SpearToBow, SpearToBowEnd and BowToSpear show and
 * hide the weapon objects and take the pose back from the animator.
 */
using UnityEngine;
using DG.Tweening;

public partial class PlayerWeaponController : MonoBehaviour
{
    /// <summary>
    /// pos1 is the world point where the current press started and pos2 is the latest point; the
    /// aiming components receive both as the drag.
    /// </summary>
    Vector2 pos1, pos2;

    public enum weapons_type {bow, spear, shuriken}

    /// <summary>
    /// Every handler branches on this value; bow goes to the bow aiming component and any other
    /// value, shuriken included, goes to the spear one.
    /// </summary>
    public weapons_type current_weapon_type;

    /// <summary>
    /// Written once by SaveFirstWeaponType; first_weapon_was_saved is never cleared in this class,
    /// so later calls cannot overwrite it.
    /// </summary>
    public weapons_type first_weapons_type;

    public Animator anim;

    /// <summary>
    /// Only its length is read, in Start, and that length sets both the tween duration and the swap
    /// lock duration.
    /// </summary>
    public AnimationClip spear_to_bow_anim;

    bool is_Dead;

    /// <summary>
    /// True from a Began on the tracked finger until its Ended or Canceled; SpearToBowEnd reads it
    /// to leave the head turned while aiming.
    /// </summary>
    bool isAiming;

    PlayerAimingBow player_aiming_bow;
    PlayerAimingSpear player_aiming_spear;

    bool first_weapon_was_saved;

    /// <summary>
    /// Set when a swap is requested during the lock; CanChangeWeaponType clears it and runs
    /// SwitchWeapon once.
    /// </summary>
    bool switch_pending;

    public Transform body;
    public Transform head;
    public GameObject bow;
    public GameObject arrow;
    public GameObject spear;

    public SpriteRenderer R_arm_spr_rnd;

    float change_anim_length;
    /// <summary>
    /// Cleared by SwitchWeapon and restored by CanChangeWeaponType; while false, Update skips all
    /// input.
    /// </summary>
    bool can_change_weapon_type = true;
    bool is_level1;
    /// <summary>
    /// fingerId of the touch that owns aiming, or -1 when no finger is tracked.
    /// </summary>
    private int f_id = -1;

    void Start()
    {
        // Both components must sit on this GameObject and are initialised before SwitchWeapon
        // runs, because it reads their angle fields.
        player_aiming_bow = GetComponent<PlayerAimingBow>();
        player_aiming_spear = GetComponent<PlayerAimingSpear>();

        player_aiming_bow.Init();
        player_aiming_spear.Init();

        change_anim_length = spear_to_bow_anim.length;

       

        // Runs the transition for the inspector-set weapon at start, which also locks swapping for
        // one animation length.
        SwitchWeapon();
    }

    

    void MouseControl()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (!isAiming)
            {
                
                isAiming = true;
            }
            Vector3 world_point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            pos1 = new Vector2(world_point.x, world_point.y);
        }

        if (Input.GetMouseButton(0) && isAiming)
        {
            Vector3 world_point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            pos2 = new Vector2(world_point.x, world_point.y);

            if (current_weapon_type == weapons_type.bow)
            {
                player_aiming_bow.RotateAimingBlog(pos1, pos2);
                player_aiming_bow.PowerArrorTimer();
            }
            else
            {
                player_aiming_spear.RotateAimingBlog(pos1, pos2);
                player_aiming_spear.PowerArrorTimer();
            }
        }

        if (Input.GetMouseButtonUp(0) && isAiming)
        {
            isAiming = false;
            if (current_weapon_type == weapons_type.bow)
            {
                player_aiming_bow.LunchArrow();
            }
            else
            {
                player_aiming_spear.LaunchSpear();
            }
        }
    }


    /// <summary>
    /// Only touches whose fingerId equals f_id can start aiming, change it or launch; other fingers
    /// are looped over but cause no action.
    /// </summary>
    void TouchControl()
    {
        

        // With no touches the tracking resets, so a finger lost without an Ended event cannot
        // leave aiming switched on.
        if (Input.touchCount <= 0)
        {
            f_id = -1;
            isAiming = false;
        }
        // Adoption runs before the phase checks in each iteration, so a newly adopted touch has
        // its Began handled in the same pass.
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (f_id == -1)
            {
                f_id = Input.GetTouch(i).fingerId;
            }
            else
            if (!isAiming && f_id > Input.touchCount - 1)
            {
                // While not aiming, a tracked id larger than the highest current touch index
                // counts as stale and is replaced; for example, f_id 1 with one remaining touch
                // gives 1 > 0, so that touch's id is taken.
                f_id = Input.GetTouch(i).fingerId;
            }

            if (Input.GetTouch(i).phase == TouchPhase.Began)
            {
                if (Input.GetTouch(i).fingerId == f_id)
                {
                    if (!isAiming)
                    {
                        
                        isAiming = true;
                    }
                    Vector3 world_point = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
                    pos1 = new Vector2(world_point.x, world_point.y);
                    // pos2 starts equal to pos1, so the first aim call sees a zero-length drag.
                    pos2 = pos1;

                    if (current_weapon_type == weapons_type.bow)
                    {
                        player_aiming_bow.RotateAimingBlog(pos1, pos2);
                        player_aiming_bow.PowerArrorTimer();
                    }
                    else
                    {
                        player_aiming_spear.RotateAimingBlog(pos1, pos2);
                        player_aiming_spear.PowerArrorTimer();
                    }

                }
            }

            if (Input.GetTouch(i).phase == TouchPhase.Moved)
            {
                if (isAiming)
                {
                    if (Input.GetTouch(i).fingerId == f_id)
                    {
                        Vector3 world_point = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
                        pos2 = new Vector2(world_point.x, world_point.y);
                        if (current_weapon_type == weapons_type.bow)
                        {
                            player_aiming_bow.RotateAimingBlog(pos1, pos2);
                            player_aiming_bow.PowerArrorTimer();
                        }
                        else
                        {
                            player_aiming_spear.RotateAimingBlog(pos1, pos2);
                            player_aiming_spear.PowerArrorTimer();
                        }
                    }
                }

                
            }

            // A resting finger makes the same aiming and power calls as a moving one, so both go
            // on every frame while held.
            if (Input.GetTouch(i).phase == TouchPhase.Stationary)
            {
                if (isAiming)
                {
                    if (Input.GetTouch(i).fingerId == f_id)
                    {
                        Vector3 world_point = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
                        pos2 = new Vector2(world_point.x, world_point.y);
                        if (current_weapon_type == weapons_type.bow)
                        {
                            player_aiming_bow.RotateAimingBlog(pos1, pos2);
                            player_aiming_bow.PowerArrorTimer();
                        }
                        else
                        {
                            player_aiming_spear.RotateAimingBlog(pos1, pos2);
                            player_aiming_spear.PowerArrorTimer();
                        }
                    }
                }
            }

            if (Input.GetTouch(i).phase == TouchPhase.Ended)
            {
                if (isAiming)
                {
                    if (Input.GetTouch(i).fingerId == f_id)
                    {
                        isAiming = false;
                        f_id = -1;
                        if (current_weapon_type == weapons_type.bow)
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

            // A canceled touch launches just like a lift instead of dropping the shot.
            if (Input.GetTouch(i).phase == TouchPhase.Canceled)
            {
                if (isAiming)
                {
                    if (Input.GetTouch(i).fingerId == f_id)
                    {
                        isAiming = false;
                        f_id = -1;
                        if (current_weapon_type == weapons_type.bow)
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

    void Update()
    {
        // Blocking input while can_change_weapon_type is false means no aiming or launching can
        // happen during a swap animation.
        if (PauseGame.instance.isPaused || is_Dead || !can_change_weapon_type)
        {
            return;
        }
        if (SingleGameController_1.instance.isPlayerDead)
        {
            return;
        }
        TouchControl();
    }

    
    /// <summary>
    /// First call wins; later calls return at once.
    /// </summary>
    public void SaveFirstWeaponType()
    {
        if (first_weapon_was_saved)
        {
            return;
        }
        first_weapon_was_saved = true;
        first_weapons_type = current_weapon_type;
    }

    /// <summary>
    /// While a swap is locked only the type is stored, and switch_pending makes CanChangeWeaponType
    /// perform the swap when the lock ends; otherwise the swap runs now.
    /// </summary>
    public void ChangeWeaponTypeToBow()
    {
        
        if (!can_change_weapon_type)
        {
            switch_pending = true;
            current_weapon_type = weapons_type.spear;
            return;
        }
        
        current_weapon_type = weapons_type.spear;
        
        SwitchWeapon();

    }


    

    /// <summary>
    /// Swaps at once with no lock check; SwitchWeapon's own tween kills, trigger resets and
    /// CancelInvoke restart any running transition.
    /// </summary>
    public void ChangeWeaponType()
    {
        current_weapon_type = weapons_type.spear;
        SwitchWeapon();

    }

    void SwitchWeapon()
    {
        
        // Killing the old tweens first keeps an earlier transition's rotation from fighting the
        // new one.
        head.DOKill();
        body.DOKill();

        // Clearing both triggers drops any queued transition, so only the trigger set below fires.
        anim.ResetTrigger("spear_to_bow");
        anim.ResetTrigger("bow_to_spear");
        // Only one unlock timer may exist; an older one could otherwise unlock before this
        // animation ends.
        CancelInvoke("CanChangeWeaponType");
        can_change_weapon_type = false;
        if (current_weapon_type == weapons_type.bow)
        {
            anim.SetTrigger("spear_to_bow");

            // The head follows the spear angle clamped to -25..25, so 40 gives 25 and -10 gives
            // -10, while the body turns back to zero.
            float angle = player_aiming_spear.angle;

            if (angle > 25)
            {
                head.DORotate(new Vector3(0, 0,25), change_anim_length);
            }
            else
            if (angle < -25)
            {
                head.DORotate(new Vector3(0, 0, -25), change_anim_length);
            }
            else
            {
                head.DORotate(new Vector3(0, 0, angle), change_anim_length);
            }

            
                body.DORotate(Vector3.zero, change_anim_length);

        }
        else
        {
            // SpearToBowEnd and KillPlayer turn the animator off, so it is switched back on before
            // the trigger.
            anim.enabled = true;

            anim.SetTrigger("bow_to_spear");

            player_aiming_bow.ResetBowString();
            float angle = player_aiming_bow.angle;

            // The body takes the bow angle clamped to -60..65 and the head clamped to -25..25; an
            // angle of 70 gives body 65 and head 25, and -30 gives body -30 and head -25.
            if (angle > 65)
            {
                body.DORotate(new Vector3(0, 0, 65), change_anim_length);
            }
            else
            if (angle < -60)
            {
                body.DORotate(new Vector3(0, 0, -60), change_anim_length);
            }
            else
            {
                body.DORotate(new Vector3(0, 0, angle), change_anim_length);

            }

            if (angle > 25)
            {
                head.DORotate(new Vector3(0, 0,25), change_anim_length);
            }
            else
            if (angle < -25)
            {
                head.DORotate(new Vector3(0, 0, -25), change_anim_length);
            }else
            {
                head.DORotate(new Vector3(0, 0, angle), change_anim_length);
            }

        }


        // Unlocks after the same duration the tweens use.
        Invoke("CanChangeWeaponType", change_anim_length);
    }

    void CanChangeWeaponType()
    {
       

        can_change_weapon_type = true;

        // The replayed swap uses whatever current_weapon_type holds now, so several requests
        // during one lock collapse into a single swap.
        if (switch_pending)
        {
            switch_pending = false;
            SwitchWeapon();
        }
    }

    public void SpearToBow()
    {
        spear.SetActive(false);
        player_aiming_bow.ResetBowString();
        bow.SetActive(true);
        // The bow is reset to -90 degrees about z each time it is shown.
        bow.transform.localRotation = Quaternion.Euler(0, 0, -90);
        arrow.SetActive(true);
    }

    public void SpearToBowEnd()
    {
        // Only in bow mode is the animator turned off, which leaves the head and body to scripted
        // rotation; in spear mode nothing happens.
        if (current_weapon_type == weapons_type.bow)
        {
            anim.enabled = false;
        }else
        {
            return;
        }
        // The head keeps its aim angle while a drag is active, and the body always returns to zero
        // over 0.1 seconds.
        if(isAiming == false)
        {
            head.DORotate(Vector3.zero, 0.1f);
        }
        body.DORotate(Vector3.zero, 0.1f);
    }

    public void BowToSpear()
    {
        spear.SetActive(true);
        bow.SetActive(false);
        arrow.SetActive(false);
        R_arm_spr_rnd.enabled = true;
    }

    public void BowToSpearEnd()
    {

    }

    /// <summary>
    /// Freezes the animator pose, then passes the death to the aiming component of the current
    /// weapon; any non-bow value goes to the spear.
    /// </summary>
    public void KillPlayer()
    {
       
        anim.enabled = false;

        if (current_weapon_type == weapons_type.bow)
        {
            player_aiming_bow.KillPlayer();
           
        }
        else
        {

            player_aiming_spear.KillPlayer();
        }

        
    }
}
