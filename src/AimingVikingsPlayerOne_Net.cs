/*
 * Drives one player's aiming, spear throwing, death and respawn in a two-player UNet match. Drag
 * points enter through RotationPlayer and RotateAimingBlog, which work out angle and power
 * locally, then pass the same points on through a Command (client) or ClientRpc (host) so the
 * other copies repeat the math. LaunchSimpleSpear turns the aim into a force and has the server
 * spawn the projectile in CmdFire. ShowSpear later shows the held spear again. Start lets a
 * joining client trigger StartGame everywhere, and SpawnAxe spreads the chosen axe id. KillPlayer
 * scores and sinks the player, then the server swaps in a fresh player object.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using DG.Tweening;

public partial class AimingVikingsPlayerOne_Net : NetworkBehaviour
{
    /// <summary>
    /// fingerVector is the drag direction, flipped for player two; previous_fingerVector lets a
    /// repeated identical drag be skipped; vDistance is the raw drag capped at length 6;
    /// directionVector is the unit vector of the clamped angle.
    /// </summary>
    Vector2 fingerVector, previous_fingerVector, vDistance, directionVector;

    public Transform r_arm_part, head, body, r_arm_rotate;
    public bool isAiming = false;
    float  k = 0;
    public GameObject arrow, spear, spear_bullet;
    GameObject spearInstance;
    public bool is_Dead, spear_is_active;
    /// <summary>
    /// SyncVar values travel from server to clients; prev_angle is the start point of each rotation
    /// lerp.
    /// </summary>
    [SyncVar]
    public float angle, prev_angle;
    /// <summary>
    /// power is the capped drag length times 142, so it runs from 0 to 852; a throw needs at least
    /// 71, which is a drag of length 0.5.
    /// </summary>
    float power, distance, offset;
    
    float D;
    
    [SyncVar]
    Vector2 force;
    float deg, required_angle;
    public AudioClip[] lunching_arrow_sound;
    public Animator anim;

    public bool isEquip = true;

    public AnimationClip spear_throw_anim;
    bool can_throw_spear;

    [Header("Power arrow")]
    public GameObject power_bullet;

    /// <summary>
    /// Two countdowns that run one after the other before the power spear turns on.
    /// </summary>
    public float base_arrow_holding_time;
    public float second_base_arrow_holding_time;
    float current_arrow_holding_time;
    float second_current_arrow_holding_time;
    bool power_arrow_activated;
    ParticleSystem power_arrow_effect;
    ParticleSystem power_arrow_activate_effect;
    public AudioClip power_arrow_sound;

    public AimTips aiming;

    public GameObject win_Player, shieldController;
    public bool IsBlockLevel;

    public GameObject platform;
    public bool IsPlayerOne;

    public SpriteRenderer player_axe_spr_rnd;
    [SyncVar]
    public int  axe_Id,helmet_Id;
    public int player_Id;
    public Sprite[] axes;

    NetworkMgr network;


    void Start()
    {
        Init();

        if (isLocalPlayer)
        {
            axe_Id = PlayerInventory.current_axe_id;

            // A client that is not the host, and sees no second player yet, asks the server to
            // start the game for everyone.
            if (!isServer && !Timer_K.connectedTwoPlayer)
            {
                CmdReady();
                
            }

         
            SpawnAxe(axe_Id);

        }

        

    }

   



    /// <summary>
    /// Runs on the server: the Rpc starts the game on each client's local player, and the direct
    /// call starts it on the server's own side.
    /// </summary>
    [Command]
    void CmdReady()
    {
        RpcStartGame();
        StartGame();
    }

    [ClientRpc]
    void RpcStartGame()
    {
        if (isLocalPlayer)
        {
            StartGame();
        }
    }

    /// <summary>
    /// The static flag makes any later Start skip CmdReady; it also shows the Timer text and tells
    /// each NetworkMgr the game has begun.
    /// </summary>
    void StartGame()
    {
        Timer_K.connectedTwoPlayer = true;
        GameObject.FindGameObjectWithTag("Timer").GetComponent<Text>().enabled = true;
        foreach (NetworkMgr mgr in FindObjectsOfType<NetworkMgr>()) mgr.OnGameStarted();
    }

    /// <summary>
    /// The host broadcasts directly, while a client goes through the server, so the sprite and
    /// prefab are always applied in Rpc_SpawnAxe.
    /// </summary>
    public void SpawnAxe(int id_axe)
    {
        if (isServer)
        {
            Rpc_SpawnAxe(id_axe);
        }
        else
        {
            Cmd_SpawnAxe(id_axe); 
        }

    }

    [ClientRpc]
    void Rpc_SpawnAxe(int id_axe)
    {
        // Out-of-range ids are ignored; for example id 3 loads "Prefabs/Axe/NET/axe_3" and uses
        // axes[3] as the sprite.
        if (id_axe < 0 || id_axe >= axes.Length)
        {
            return;
        }

        spear_bullet = Resources.Load<GameObject>("Prefabs/Axe/NET/axe_" + id_axe);

        player_axe_spr_rnd.sprite = axes[id_axe];
    }



    [Command]
    void Cmd_SpawnAxe(int id_axe)
    {
        // The id is checked on the server before it is broadcast.
        if (id_axe < 0 || id_axe >= axes.Length)
        {
            return;
        }

        Rpc_SpawnAxe(id_axe);

    }





    void Update()
    {

        // While connected, not equipped and timerLoading, the local player resends its axe every
        // frame.
        if (Timer_K.connectedTwoPlayer && !isEquip && Timer_K.timerLoading)
        {
            if (isLocalPlayer)
            {
                axe_Id = PlayerInventory.current_axe_id;
                SpawnAxe(axe_Id);
            }

        }

    }


    void OnEnable()
    {
        // Static event; the unsubscribe in OnDisable stops disabled or destroyed players from
        // being moved by SetPosition.
        Multi_Spawn_Controller.SpawnBlocked += SetPosition;
    }

    void OnDisable()
    {
        Multi_Spawn_Controller.SpawnBlocked -= SetPosition;

    }

    /// <summary>
    /// Called from Start: readies the throw, resets both countdowns, finds the scene object named
    /// "AimTips" and loads the power effect.
    /// </summary>
    public void Init()
    {
      
        can_throw_spear = true;
        anim.Play("Spear_idle");

        current_arrow_holding_time = base_arrow_holding_time;
        second_current_arrow_holding_time = second_base_arrow_holding_time;

        aiming = GameObject.Find("AimTips").GetComponent<AimTips>();

        LoadPowerArrowEffect();

    }

    public void SetPosition()
    {
        transform.DOMoveY(-9.74f, 0.5f);
    }
    public void RotationPlayer(Vector2 pos1, Vector2 pos2)
    {
        // Unity's overloaded bool check returns early when the component or object has already
        // been destroyed.
        if (!this || !this.gameObject)
        {
            return;
        }

        RotateAimingBlog(pos1, pos2);



    }


    /// <summary>
    /// Same math as RotateAimingBlog but without forwarding again, so clients never echo the call
    /// back.
    /// </summary>
    [ClientRpc]
    public void Rpc_RotateAimingBlog(Vector2 pos1, Vector2 pos2)
    {
        if (!this || !this.gameObject)
        {
            return;
        }

        // Player two subtracts the other way, so both sides get angles in the same range.
        if (IsPlayerOne)
        {
            fingerVector = pos1 - pos2;
        }
        else
        {
            fingerVector = pos2 - pos1;
        }
        // A drag vector equal to the last accepted one changes nothing, so it is dropped.
        if (previous_fingerVector == fingerVector)
        {
            return;
        }
        fingerVector.Normalize();
        // Example: a drag of length 0.4 gives power 56.8, so only distance updates; a drag of
        // length 10 is capped at 6 and gives 852.
        vDistance = Vector2.ClampMagnitude(pos1 - pos2, 6f);
        power = vDistance.magnitude * 142;
        Moving(pos1, pos2);

        if (power < 71)
        {
            return;
        }
        Rotating(pos2);

        previous_fingerVector = fingerVector;
    }

    public void RotateAimingBlog(Vector2 pos1, Vector2 pos2)
    {
        if (!this || !this.gameObject)
        {
            return;
        }

        if (IsPlayerOne)
        {
            fingerVector = pos1 - pos2;
        }
        else
        {
            fingerVector = pos2 - pos1;
        }
        if (previous_fingerVector == fingerVector)
        {
            return;
        }
        fingerVector.Normalize();
        vDistance = Vector2.ClampMagnitude(pos1 - pos2, 6f);
        power = vDistance.magnitude * 142;
        Moving(pos1, pos2);

        if (power < 71)
        {
            return;
        }
        Rotating(pos2);

        previous_fingerVector = fingerVector;

        // Forwarding happens only after a drag passes both early returns; the Command version does
        // not rebroadcast, so other clients see the server's result only through the SyncVar
        // angle.
        if (isServer)
        {
            Rpc_RotateAimingBlog(pos1, pos2);
        }
        else
        {
            Cmd_RotateAimingBlog(pos1, pos2);
        }
    }
    /// <summary>
    /// Runs on the server copy and updates the SyncVars angle and prev_angle there.
    /// </summary>
    [Command]
    public void Cmd_RotateAimingBlog(Vector2 pos1, Vector2 pos2)

    {
        if (!this || !this.gameObject)
        {
            return;
        }

        if (IsPlayerOne)
        {
            fingerVector = pos1 - pos2;
        }
        else
        {
            fingerVector = pos2 - pos1;
        }
        if (previous_fingerVector == fingerVector)
        {
            return;
        }
        fingerVector.Normalize();
        vDistance = Vector2.ClampMagnitude(pos1 - pos2, 6f);
        power = vDistance.magnitude * 142;
        Moving(pos1, pos2);

        if (power < 71)
        {
            return;
        }
        Rotating(pos2);

        previous_fingerVector = fingerVector;
    }

    /// <summary>
    /// Stores the distance between the two points, capped at 6, for the aim tip display.
    /// </summary>
    private void Moving(Vector2 pos1, Vector2 pos2)
    {
        distance = Vector2.Distance(pos1, pos2);
        if (distance > 6)
        {
            distance = 6;
        }
    }

    private void Rotating(Vector2 pos2)
    {
        if(!this || !this.gameObject)
        {
            return;
        }
        // Example: fingerVector (0.6, 0.8) gives 53.13 degrees; results are clamped to the range
        // -60 to 65.
        angle = Mathf.Atan2(fingerVector.y, fingerVector.x) * Mathf.Rad2Deg;
        if (angle > 65)
        {
            angle = 65;
        }
        else if (angle < -60)
        {
            angle = -60;

        }

        if (angle == prev_angle)
        {
            return;
        }

        // The head follows only within plus or minus 25 degrees; each lerp starts from prev_angle
        // with a factor of deltaTime*20, about 0.33 at 60 fps.
        if (angle < 25 && angle > -25)
        {
            head.rotation = Quaternion.Lerp(Quaternion.AngleAxis(prev_angle, Vector3.forward), Quaternion.AngleAxis(angle, Vector3.forward), Time.deltaTime * 20);
        }
        else if (angle >= 25)
        {
            head.rotation = Quaternion.Lerp(Quaternion.AngleAxis(prev_angle, Vector3.forward), Quaternion.AngleAxis(25, Vector3.forward), Time.deltaTime * 20);
        }
        else
        {
            head.rotation = Quaternion.Lerp(Quaternion.AngleAxis(prev_angle, Vector3.forward), Quaternion.AngleAxis(-25, Vector3.forward), Time.deltaTime * 20);
        }
        // Since angle is already clamped, the body lerps toward the angle itself.
        if (angle > 65)
        {
            body.rotation = Quaternion.Lerp(Quaternion.AngleAxis(prev_angle, Vector3.forward), Quaternion.AngleAxis(35, Vector3.forward), Time.deltaTime * 20);
        }
        else if (angle < -60)
        {
            body.rotation = Quaternion.Lerp(Quaternion.AngleAxis(prev_angle, Vector3.forward), Quaternion.AngleAxis(angle, Vector3.forward), Time.deltaTime * 20);
        }
        else
        {
            body.rotation = Quaternion.Lerp(Quaternion.AngleAxis(prev_angle, Vector3.forward), Quaternion.AngleAxis(angle, Vector3.forward), Time.deltaTime * 20);
        }


        // Arm tilt grows with power, up to 85.2 degrees at full power.
        r_arm_rotate.localEulerAngles = new Vector3(0, 0, power / 10);
        directionVector = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));

        if (IsPlayerOne)
        {
            aiming.ShowAimingTip(pos2, distance, directionVector, arrow.transform.position);
        }
        else
        {
            // Player two faces the other way, so its aim tip direction is negated.
            aiming.ShowAimingTip(pos2, distance, -directionVector, arrow.transform.position);
        }


        // Kept for the next call's lerp start and for the unchanged-angle check.
        prev_angle = angle;

    }

    public void LaunchSpear()
    {

        // Only the local player starts the throw animation; the arm snaps back and any power
        // effect stops.
        if (power >= 71 && can_throw_spear)
        {
            if (!isLocalPlayer)
                return;
            r_arm_rotate.DOLocalRotate(new Vector3(0, 0, 0), 0.03f);
            anim.SetTrigger("throw_spear");
            DeactivatePowerEffects();
        }


    }

    void ReleaseSpearAfterDeath()
    {
        // Detaches the held spear and gives it the arm's velocity, so it falls with the body; it
        // is invoked after KillPlayer.
        spear.transform.SetParent(null);

        spear.GetComponent<Rigidbody2D>().isKinematic = false;
        spear.GetComponent<Rigidbody2D>().velocity = r_arm_rotate.GetComponent<Rigidbody2D>().velocity;
    }



    public void LaunchSimpleSpear()
    {
        if (power >= 71 && can_throw_spear)
        {
            if (!isLocalPlayer)
                return;
            if (IsPlayerOne)
            {
                // The drag length appears twice, once directly and once inside power, so force
                // grows with its square: a full drag gives 6 × 852 = 5112.
                force = directionVector * vDistance.magnitude * power;
            }
            else
            {
                force = -directionVector * vDistance.magnitude * power;
            }

            // This blocks more throws until ShowSpear sets the flag back.
            can_throw_spear = false;
            CmdFire(force);


        }
    }
    [Command]
    public void CmdFire(Vector2 force)
    {
        GameObject spear_instance = null;
        if (IsPlayerOne)
        {
            // The projectile spawns at a fixed point for each side, mirrored on x for player two,
            // using the held spear's rotation.
            spear_instance = Instantiate(spear_bullet, new Vector3(-15.45503f, 6.127208f, 0f), spear.transform.rotation);
        }
        else
        {
            spear_instance = Instantiate(spear_bullet, new Vector3(15.45503f, 6.127208f, 0f), spear.transform.rotation);
        }

        spear.SetActive(false);

        Rigidbody2D spearRb = spear_instance.GetComponent<Rigidbody2D>();

        if (!IsPlayerOne)
        {
            // Player two's projectile is flipped, and its blade angle is negated to match.
            spear_instance.transform.localScale = new Vector2(-1, 1);
            spear_instance.GetComponentInChildren<AxeController_Net>().angleBlade *= -1;
        }
        // Force and owner id are set before NetworkServer.Spawn makes the projectile on clients.
        spear_instance.GetComponent<SynchronizationDataAxe>().SetForce(force);
        spear_instance.GetComponent<SynchronizationDataAxe>().SetPlayerId(player_Id);
        NetworkServer.Spawn(spear_instance.gameObject);

        // The held spear comes back 0.1 s before the throw animation ends.
        Invoke("ShowSpear", spear_throw_anim.length - 0.1f);
    }

    /// <summary>
    /// Runs where it was invoked, which is the server copy; the Rpc shows the spear again on
    /// clients too.
    /// </summary>
    void ShowSpear()
    {
        if (isServer)
        {
            Rpc_ShowSpear();
        }
        else
        {
            Cmd_ShowSpear();
        }

        spear.SetActive(true);
        can_throw_spear = true;
    }

    [ClientRpc]
    void Rpc_ShowSpear()
    {
        spear.SetActive(true);
        can_throw_spear = true;
    }

    [Command]
    void Cmd_ShowSpear()
    {
        Rpc_ShowSpear();    
    }

    public void KillPlayer()
    {
        // The is_Dead guard means one score and one respawn per life.
        if (!is_Dead)
        {
            is_Dead = true;
            anim.enabled = false;


            CancelInvoke("FindAngleAndPower");
            CancelInvoke("LaunchingArrow");

            // After 1 s the body sinks to y = -21 over 1 s, then respawn is requested.
            gameObject.transform.DOMoveY(-21, 1f).SetDelay(1f).OnComplete(() =>
            {
                Respawn(player_Id);
            });

            ScoreControllerMultiplayer.instance.AddScore(player_Id);
            Invoke("ReleaseSpearAfterDeath", Random.Range(0.1f, 0.3f));
        }

    }


    public void Respawn(int playerNum)
    {
        Cmd_Respawn(playerNum);
    }


    [Command]
    void Cmd_Respawn(int playerNum)
    {
        
        // Only player numbers 1 and 2 have a prefab; any other number does nothing. The old object
        // is destroyed 0.1 s after the connection is moved to the new one.
        if (playerNum == 1)
        {
            GameObject newPlayer = Instantiate(Resources.Load("Player/Player_One_Net", typeof(GameObject))) as GameObject;

            NetworkServer.ReplacePlayerForConnection(connectionToClient,
            newPlayer, playerControllerId);
            Destroy(gameObject, 0.1f);


        }
        else if (playerNum == 2)
        {
            GameObject newPlayer = Instantiate(Resources.Load("Player/Player_Two_Net", typeof(GameObject))) as GameObject;
            NetworkServer.ReplacePlayerForConnection(connectionToClient,
            newPlayer, playerControllerId);
            Destroy(gameObject, 0.1f);
        }
    }

    void LaunchPowerArrow()
    {
        spear.SetActive(false);
        // A local Instantiate with a direct AddForce, using the same force formula without the
        // side flip; the projectile is tagged as player 1.
        spearInstance = Instantiate(power_bullet, arrow.transform.position, arrow.transform.rotation);

        force = directionVector * vDistance.magnitude * power;
        spearInstance.GetComponent<Rigidbody2D>().AddForce(force);

        spearInstance.GetComponentInChildren<AxeController>().player = 1;

        if (GlobalVariables.sound)
        {
            AudioSource.PlayClipAtPoint(power_arrow_sound, Vector3.zero);
        }
        Player_statistics.arrows_count++;

        DeactivatePowerArrow();
        Invoke("ShowSpear", spear_throw_anim.length - 0.1f);
    }

    /// <summary>
    /// Each call uses one frame's time: with base 1 and second 0.5, the spear activates after about
    /// 1.5 s of calls. Spear ids below 10 have no power mode.
    /// </summary>
    public void PowerArrorTimer()
    {
        if (power_arrow_activated) return;
        if (PlayerInventory.current_spear_id < 10) return;

        if (current_arrow_holding_time > 0)
        {
            current_arrow_holding_time -= Time.deltaTime;
        }
        else
        {
            StartPowerArrow();
        }
    }

    void StartPowerArrow()
    {
        if (second_current_arrow_holding_time > 0)
        {
            second_current_arrow_holding_time -= Time.deltaTime;
        }
        else
        {
            SetPowerArrow();
        }
    }

    void SetPowerArrow()
    {
        power_arrow_activated = true;
        // The effect exists only when LoadPowerArrowEffect loaded it, which needs the same spear
        // id of 10 or more that gates the timer.
        if(!power_arrow_activate_effect.isPlaying)
            power_arrow_activate_effect.Play();

     
    }

    void DeactivatePowerArrow()
    {
        // Resets the countdowns only while the power spear is active; DeactivatePowerArrow2 resets
        // them regardless.
        if (!power_arrow_activated)
        {
            return;
        }


        power_arrow_activated = false;

        current_arrow_holding_time = base_arrow_holding_time;
        second_current_arrow_holding_time = second_base_arrow_holding_time;
    }

    void DeactivatePowerArrow2()
    {
        power_arrow_activated = false;
        current_arrow_holding_time = base_arrow_holding_time;
        second_current_arrow_holding_time = second_base_arrow_holding_time;
    }

    void DeactivatePowerEffects()
    {
        // Stops only the particle effect; power_arrow_activated stays true.
        if (!power_arrow_activated)
            return;

        power_arrow_activate_effect.Stop();

    }

    void LoadPowerArrowEffect()
    {
        if (PlayerInventory.current_spear_id < 10) return;
        // Assets are picked by the current spear id; the effect is parented to the arrow at its
        // local origin.
        power_bullet = Resources.Load<GameObject>("Prefabs/Spears/PowerSpears/p_spear_" + PlayerInventory.current_spear_id);

        power_arrow_activate_effect = Instantiate(Resources.Load<ParticleSystem>("Prefabs/Spears/Effects/PAAE_" + PlayerInventory.current_spear_id), arrow.transform);
        power_arrow_activate_effect.transform.localPosition = Vector2.zero;

        power_arrow_sound = Resources.Load<AudioClip>("Prefabs/PowerArrowEffects/Sounds/PAS_" + 1);
    }


  

    public void Winner()
    {
        // Does nothing when no win object is assigned.
        if (!win_Player)
        {
            return;
        }
        win_Player.SetActive(true);


    }

    void RespawnAfterDeath()
    {
        Respawn(player_Id);
    }
}
