/*
 * Handles a player body's death: Start stiffens the ragdoll and clears that player's weapon, and
 * Dead releases the ragdoll, awards a point to the opponent, plays effects, removes the helmet and
 * asks the spawner for a new player. Which player this is depends on whether Player_Aiming_K or
 * Player_Two_Aiming_K is attached. The other death methods run Dead first and then add their own
 * effect or break the body apart.
 */
using UnityEngine;

public class E_Dead_K : MonoBehaviour
{
    private Rigidbody2D[] rgd_bodies;
    public Rigidbody2D body_rgd;
    private Player_Aiming_K enemy_aiming;
    private Player_Two_Aiming_K enemy_two_aiming;
    public HelmetController helmet;    
    private E_HP_K hp;

    void Start()
    {
        hp = GetComponent<E_HP_K>();
        if (hp.enemy_type == E_HP_K.types_of_enemies.archer && GetComponent<Player_Aiming_K>())//ссылка на прицеливание игрока
        {
            enemy_aiming = GetComponent<Player_Aiming_K>();
        }
        else if (hp.enemy_type == E_HP_K.types_of_enemies.archer && GetComponent<Player_Two_Aiming_K>())
        {
            enemy_two_aiming = GetComponent<Player_Two_Aiming_K>();
        }
        // GetComponentsInChildren also returns body_rgd itself, so the root's rotation is frozen
        // too while alive.
        rgd_bodies = (body_rgd.GetComponentsInChildren<Rigidbody2D>());
        for (int i = 0; i < rgd_bodies.Length; i++)
        {
            rgd_bodies[i].freezeRotation = true;
        }
        if (GetComponent<Player_Aiming_K>())
        {
            // Relies on the weapon instance already set in that class's Awake; id 0 turns off
            // every arrow effect and resets the slot.
            Current_Weapon_Player_One_K.instance.ChangeCurrentWeapon(0);
            GetComponent<Player_Aiming_K>().countArrow = 0;
        }
        else if (GetComponent<Player_Two_Aiming_K>())//обнуление оружия
        {
            Current_Weapon_Player_Two_K.instance.ChangeCurrentWeapon(0);
            GetComponent<Player_Two_Aiming_K>().countArrow = 0;
        }
    }

    public void Dead()
    {
        hp.isDead = true;
        body_rgd.isKinematic = false;
        for (int i = 0; i < rgd_bodies.Length; i++)
        {
            rgd_bodies[i].freezeRotation = false;
        }
        if (GetComponent<Player_Aiming_K>())
        {
            // The point goes to the opponent: player one dying scores for two, and the reverse.
            Score_Controller_K.instance.AddPoint("two");//Количество очков начисляется при убийстве 
        }
        else if (GetComponent<Player_Two_Aiming_K>())
        {
            Score_Controller_K.instance.AddPoint("one");
        }
        // The +1 marker appears 6 units above the body.
        Vector2 pos = new Vector2(transform.position.x, transform.position.y + 6);//позиция
        Effects.instance.SpawnPlusOne(pos);
        SoundEffects.instance.PlayDeadSounds();
        if (hp.enemy_type == E_HP_K.types_of_enemies.archer && GetComponent<Player_Aiming_K>())
        {
            enemy_aiming.KillPlayer();
        }
        else if (hp.enemy_type == E_HP_K.types_of_enemies.archer && GetComponent<Player_Two_Aiming_K>())
        {
            enemy_two_aiming.KillPlayer();
        }
        KillHelmet();
        if (GetComponent<Player_Aiming_K>())
        {
            Player_Spawner_K.Instance.SpawnPlayer("one");//Респавн первого игрока
        }
        else if (GetComponent<Player_Two_Aiming_K>())
        {
            Player_Spawner_K.Instance.SpawnPlayer("two");//Респавн второго игрока
        }
    }

    public void DeadFromExplosion()
    {
        Dead();
    }

    public void FireDead()
    {
        Dead();
        Effects.instance.BurnDeadEffect(hp.body_trs);
    }

    public void FrozenDead()
    {
        Dead();
        // Disabling every hinge lets the frozen body split into separate pieces, and reparenting
        // keeps them under this object so destroying it removes them too.
        HingeJoint2D[] joints = body_rgd.GetComponentsInChildren<HingeJoint2D>();
        for (int i = 0; i < joints.Length; i++)
        {
            joints[i].enabled = false;
            joints[i].gameObject.layer = 12;
        }
        for (int i = 0; i < rgd_bodies.Length; i++)
        {
            rgd_bodies[i].transform.SetParent(transform);
        }
    }

    public void PoisonDead()
    {
        Dead();
        Effects.instance.PoisonDeadEffect(hp.body_trs);
    }

    public void DestroyEnemy()
    {
        Destroy(gameObject);
    }

    public void DestroyAfterTime()
    {
        Destroy(gameObject, 4);
    }

    private void KillHelmet()
    {
        if (helmet != null)
        {
            helmet.ReleseHelmet();
            // The helmet is let go first and removed 6 seconds later.
            Destroy(helmet.gameObject, 6);
        }
    }
}
