/*
 * Turns an enemy into a ragdoll corpse and runs the rewards and cleanup of its death. The ragdoll
 * rigidbodies are made kinematic in Awake, and Dead releases them. Dead then plays the popup and
 * sound, stops the behaviour component for this enemy type, pays coins and score, drops the
 * helmet, and schedules destruction of both the enemy and its platform. FireDead, FrozenDead and
 * PoisonDead run Dead first and then add their own effect; E_hp chooses which of them to call.
 */
using UnityEngine;

public class E_dead : MonoBehaviour
{
    public delegate void EnemyDeadAction();
    /// <summary>
    /// The event is static, so subscribers hear deaths of every enemy. It is raised by DestroyEnemy
    /// and DestroyAfterTime, but never for swordsmen.
    /// </summary>
    public static event EnemyDeadAction OnEnemyDead;

    public Rigidbody2D[] rgd_bodies;
    public Rigidbody2D body_rgd;

    [Header("Platform under enemy")] public EnemyPlatform enemy_platform;

    EnemyAimingD enemy_aiming;
    SwordsmanMove swordsman_move;
    E_mageAttack mage_attack;
    EnemySpearmanAiming spearman_aiming;
    public Transform apple;
    public HelmetController helmet;

    E_hp hp;

    public bool is_headshoted;
    public bool is_headshoted_by_ice_arrow;

    public int money_reward;

    void Awake()
    {
        hp = transform.GetComponent<E_hp>();

        // Only the component that matches enemy_type is fetched; the others stay null, and Dead
        // uses only the one for that type.
        if(hp.enemy_type == E_hp.types_of_enemies.archer)
            enemy_aiming = transform.GetComponent<EnemyAimingD>();

        if (hp.enemy_type == E_hp.types_of_enemies.swordsman)
            swordsman_move = transform.GetComponent<SwordsmanMove>();

        if (hp.enemy_type == E_hp.types_of_enemies.mage)
            mage_attack = transform.GetComponent<E_mageAttack>();

        if (hp.enemy_type == E_hp.types_of_enemies.spearman)
            spearman_aiming = transform.GetComponent<EnemySpearmanAiming>();

        // The limbs stay kinematic, following their transforms rather than physics, until Dead
        // switches them back.
        for (int i = 0; i < rgd_bodies.Length; i++)
        {
            rgd_bodies[i].isKinematic = true;
        }
    }

    public void Dead()
    {
        // This flag is set first so that E_hp's Update and damage methods stop acting on this
        // enemy for the rest of the death handling.
        hp.isDead = true;
        body_rgd.isKinematic = false;
        for (int i = 0; i < rgd_bodies.Length; i++)
        {
            rgd_bodies[i].isKinematic = false;
        }

        // The +1 popup appears one unit to the right of the enemy's origin and five units above
        // it.
        Vector2 show_plus_one_pos = new Vector2(transform.position.x + 1, transform.position.y + 5);
        Effects.instance.SpawnPlusOne(show_plus_one_pos);
        // When Dead is reached through FrozenDead, current_state is still frozen, so the ice death
        // sound plays.
        if (hp.current_state == E_hp.states.frozen)
            SoundEffects.instance.PlayIceDeadSounds();
        else
            SoundEffects.instance.PlayDeadSounds();

        if (hp.enemy_type == E_hp.types_of_enemies.archer)
        {
            enemy_aiming.KillEnemy();
            // An archer holding an apple releases it by unparenting it, so the apple is not
            // removed when the enemy object is destroyed.
            if (enemy_aiming.with_apple)
                if (apple != null)
                    apple.SetParent(null);
        }
        else if (hp.enemy_type == E_hp.types_of_enemies.swordsman)
        {
            // The animator is switched off for swordsmen and mages now that their limbs are
            // dynamic.
            hp.anim.enabled = false;
            swordsman_move.KillEnemy();
        }
        else if (hp.enemy_type == E_hp.types_of_enemies.mage)
        {
            hp.anim.enabled = false;
            mage_attack.KillEnemy();
        }
        else if (hp.enemy_type == E_hp.types_of_enemies.spearman)
        {
            spearman_aiming.KillEnemy();
        }

        AddMoney();
        ScoreController.instance.AddPoint();
        SingleGameController_1.instance.firs_enemy_was_killed = true;
        KillHelmet();

        // Both the platform and the enemy are destroyed after a delay, so the ragdoll stays
        // visible; the enemy's own delay is 4 seconds.
        enemy_platform.DestroyAfterTime();
        DestroyAfterTime();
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
        // Every hinge under the body is disabled so the frozen corpse falls apart into separate
        // pieces, each moved to layer 4.
        HingeJoint2D[] hingejoints = body_rgd.GetComponentsInChildren<HingeJoint2D>();
        for (int i = 0; i < hingejoints.Length; i++)
        {
            hingejoints[i].enabled = false;
            hingejoints[i].gameObject.layer = 4;
        }
        // The limbs are reparented under this enemy, so the delayed Destroy from DestroyAfterTime
        // removes them as well.
        for (int i = 0; i < rgd_bodies.Length; i++)
        {           
            rgd_bodies[i].transform.SetParent(transform);
        }
        
    }

    public void PoisonDead()
    {
        Dead();
        Effects.instance.PoisonDeadEffect(hp.body_trs);
        SoundEffects.instance.PlayPoisonSound();
    }

    public void DestroyEnemy()
    {
        if(hp.enemy_type != E_hp.types_of_enemies.swordsman)
        {
            if (OnEnemyDead != null)
                OnEnemyDead();
        }
        Destroy(gameObject);
    }

    public void DestroyAfterTime()
    {
        if (hp.enemy_type != E_hp.types_of_enemies.swordsman)
        {
            if (OnEnemyDead != null)
                OnEnemyDead();
        }
        // The enemy is destroyed four seconds after death.
        Destroy(gameObject, 4);
    }

    void KillHelmet()
    {
        if (helmet != null)
        {
            helmet.ReleseHelmet();
            // ReleseHelmet unparents the helmet, so it is no longer removed together with the
            // enemy; ReleseHelmet also schedules its own destruction after 6 seconds.
            Destroy(helmet.gameObject, 6);
        }
    }

    public void SetHeadshoted()
    {
        is_headshoted = true;
    }

    void AddMoney()
    {
        Player_statistics.kills_count += 1;
        // A headshot pays double money_reward multiplied by one more than the headshot streak; for
        // example, reward 5 with a streak of 2 pays (2+1)*(5+5) = 30, plus gold_bonus_count. An
        // ice-arrow headshot pays this even with a streak of 0, while a normal headshot needs a
        // streak above 0. Any other kill pays money_reward plus the bonus.
        if (is_headshoted_by_ice_arrow)
        {
            GameInventoryPanel.instance.AddCoins(((Player_statistics.headshots_in_row + 1) * (money_reward + money_reward)) + SingleGameController_1.instance.gold_bonus_count);
        }
        else if (is_headshoted && Player_statistics.headshots_in_row > 0)
        {
            GameInventoryPanel.instance.AddCoins(((Player_statistics.headshots_in_row + 1) * (money_reward + money_reward)) + SingleGameController_1.instance.gold_bonus_count);
        }
        else
        {
            GameInventoryPanel.instance.AddCoins(money_reward + SingleGameController_1.instance.gold_bonus_count);
        }
    }
}
