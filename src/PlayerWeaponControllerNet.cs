/*
 * Networked version of the weapon controller, built on the Unity Networking high-level API, where
 * only the spear aiming component is driven. Each frame every instance compares the synchronised
 * drag points with the last pair it applied and turns the player when they differ, while only the
 * local player reads touches and writes those points. Weapon changes use the same lock-and-replay
 * pattern, but SwitchWeapon always fires the same animator trigger. KillPlayer is routed through
 * the server so that an RPC freezes the animator and kills the aiming component on every client.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Networking;

public class PlayerWeaponControllerNet : NetworkBehaviour
{

    public enum weapons_type { bow, spear, shuriken }

    public weapons_type current_weapon_type;

    public weapons_type first_weapons_type;

    public Animator anim;

    bool is_Dead;

    bool isAiming;

    /// <summary>
    /// Set in the inspector rather than fetched, and used for every weapon type in this class.
    /// </summary>
    public AimingVikingsPlayerOne_Net player_aiming_spear;

    bool first_weapon_was_saved;

    bool switch_pending;

    public Transform body;
    public Transform head;
    public GameObject bow;
    public GameObject arrow;
    public GameObject spear;

    public SpriteRenderer R_arm_spr_rnd;

    /// <summary>
    /// SyncVar fields are replicated from server to clients; these hold the drag start and the
    /// current drag point.
    /// </summary>
    [SyncVar] public Vector2 pos1;
    [SyncVar] public Vector2 pos2;

    /// <summary>
    /// The last pair Moving applied; comparing against it makes RotationPlayer run only when the
    /// points change.
    /// </summary>
    [SyncVar] public Vector2 prev_pos1;
    [SyncVar] public Vector2 prev_pos2;

    float change_anim_length;
    bool can_change_weapon_type = true;
    bool is_level1;
    private int f_id = -1;

    void Start()
    {
        // Initialised before SwitchWeapon so the aiming component is ready when the first
        // transition starts.
        player_aiming_spear.Init();

      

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

           
           
                player_aiming_spear.RotationPlayer(pos1, pos2);
                player_aiming_spear.PowerArrorTimer();
            
        }

        if (Input.GetMouseButtonUp(0) && isAiming)
        {
            isAiming = false;
           
               
            player_aiming_spear.LaunchSpear();
            
        }
    }


    /// <summary>
    /// Same single-finger tracking as the offline controller, but every phase drives spear aiming
    /// and launching whatever current_weapon_type holds.
    /// </summary>
    void TouchControl()
    {
        

        // With no touches the tracking resets, so aiming cannot stay on after the finger is gone.
        if (Input.touchCount <= 0)
        {
            f_id = -1;
            isAiming = false;
        }
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (f_id == -1)
            {
                f_id = Input.GetTouch(i).fingerId;
            }
            else
            if (!isAiming && f_id > Input.touchCount - 1)
            {
                // While not aiming, a tracked id larger than the highest touch index is replaced
                // by this touch's id.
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
                    // The first rotation call sees a zero-length drag because both points match.
                    pos2 = pos1;

                    
                        player_aiming_spear.RotationPlayer(pos1, pos2);
                        player_aiming_spear.PowerArrorTimer();
                    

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
                       
                            player_aiming_spear.RotationPlayer(pos1, pos2);
                            player_aiming_spear.PowerArrorTimer();
                        
                    }
                }

                
            }

            if (Input.GetTouch(i).phase == TouchPhase.Stationary)
            {
                if (isAiming)
                {
                    if (Input.GetTouch(i).fingerId == f_id)
                    {
                        Vector3 world_point = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
                        pos2 = new Vector2(world_point.x, world_point.y);
                       
                            player_aiming_spear.RotationPlayer(pos1, pos2);
                            player_aiming_spear.PowerArrorTimer();
                        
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
                       
                            player_aiming_spear.LaunchSpear();
                        
                    }
                }
            }

            if (Input.GetTouch(i).phase == TouchPhase.Canceled)
            {
                if (isAiming)
                {
                    if (Input.GetTouch(i).fingerId == f_id)
                    {
                        isAiming = false;
                        f_id = -1;

                        // A cancel launches the spear just like a lift.
                        player_aiming_spear.LaunchSpear();
                        
                    }
                }
            }
        }
    }

    void Update()
    {
        // Once the match has ended, neither rotation updates nor touch input run.
        if (ScoreControllerMultiplayer.instance.isTheEnd)
        {
            return;
        }

        

        Moving();



    }

    void Moving()
    {

        // The check sits before the local-player test, so remote copies also turn whenever their
        // synchronised points change.
        if (pos2 != prev_pos2 || pos1 != prev_pos1)
        {

            prev_pos1 = pos1; prev_pos2 = pos2;

            player_aiming_spear.RotationPlayer(pos1, pos2);
        }

        
    
        // Only the owning client reads touches and writes pos1 and pos2.
        if (!isLocalPlayer) { return; }



       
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
    /// During the lock only the type is stored, and switch_pending makes CanChangeWeaponType
    /// perform the swap when the lock ends.
    /// </summary>
    public void ChangeWeaponTypeToBow()
    {
        
        if (!can_change_weapon_type)
        {
            switch_pending = true;
            current_weapon_type = weapons_type.bow;
            return;
        }
        
        current_weapon_type = weapons_type.bow;
        
        SwitchWeapon();

    }

    /// <summary>
    /// Ignored while locked, without queueing. With a saved first type it reverts to that type,
    /// swapping only if the two differ, and clears the saved flag and any queued swap so the next
    /// call toggles. Otherwise it toggles: bow becomes spear, and spear or shuriken becomes bow.
    /// </summary>
    public void ChangeWeaponType()
    {
        if (!can_change_weapon_type)
        {
            return;
        }

        if (first_weapon_was_saved)
        {
            switch_pending = false;
            first_weapon_was_saved = false;

            if (current_weapon_type != first_weapons_type)
            {
                current_weapon_type = first_weapons_type;
                SwitchWeapon();
            }
            return;
        }
        else
        {
            if (current_weapon_type == weapons_type.bow)
            {
                current_weapon_type = weapons_type.spear;
            }else
            {
                current_weapon_type = weapons_type.bow;
            }
           
        }
       
        SwitchWeapon();
    }

    private void SwitchWeapon()
    {
       
        head.DOKill();
        body.DOKill();

        anim.ResetTrigger("spear_to_bow");
        anim.ResetTrigger("bow_to_spear");
        // Cancelling keeps a single unlock timer, so an earlier one cannot end the lock early.
        CancelInvoke("CanChangeWeaponType");
        can_change_weapon_type = false;
      
        // The animator is re-enabled because SpearToBowEnd and Rpc_KillPlayer can leave it off.
        anim.enabled = true;

        // The same trigger fires whatever type is selected.
        anim.SetTrigger("bow_to_spear");

        Invoke("CanChangeWeaponType", change_anim_length);
    }

    void CanChangeWeaponType()
    {
       

        can_change_weapon_type = true;

        // A swap requested during the lock runs once here, using the type stored at request time.
        if (switch_pending)
        {
            switch_pending = false;
            SwitchWeapon();
        }
    }

    

    public void SpearToBowEnd()
    {
        // Only in bow mode is the animator turned off; in spear mode nothing happens.
        if (current_weapon_type == weapons_type.bow)
        {
            anim.enabled = false;
        }
        else
        {
            return;
        }
        // The head keeps its angle while aiming, and the body returns to zero over 0.1 seconds.
        if (isAiming == false)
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
    /// The server calls the RPC directly, while a client sends the Command, which runs on the
    /// server and broadcasts the RPC, so both paths reach Rpc_KillPlayer on every client.
    /// </summary>
    public void KillPlayer()
    {
        if (isServer)
        {
            Rpc_KillPlayer();
        }
        else
        {
            Cmd_KillPlayer();
        }
    }

    [Command]
    void Cmd_KillPlayer()
    {
        Rpc_KillPlayer();
    }

    [ClientRpc]
    void Rpc_KillPlayer()
    {

        // Stopping the animator freezes the pose before the aiming component handles the death.
        anim.enabled = false;

        player_aiming_spear.KillPlayer();


    }


}
