/*
 * Holds an enemy's health and its single status state (normal, burning, frozen or poisoned), and
 * decides when and how the enemy dies. Body parts deliver hits through TakeDamage, which records
 * arrow statistics, spawns blood, subtracts damage and then either ends the enemy's life or
 * applies the hit's status effect. Update counts down the active effect's timer each frame, drains
 * health per second while the enemy is burning or poisoned, and clears the effect when its timer
 * runs out. Death is handed to E_dead, whose FrozenDead, FireDead, PoisonDead or Dead method is
 * chosen by the state at that moment.
 */
using UnityEngine;

public class E_hp : MonoBehaviour
{
    public enum states { normal, on_fire, frozen, poisoned}
    public enum types_of_enemies { archer, swordsman, mage, spearman}

    public types_of_enemies enemy_type;

    [Header("Health and health states")]
    public float hp;
    public states current_state;
    [HideInInspector]
    public bool isDead;

    EnemyAimingD enemy_aiming;
    SwordsmanMove swordsman_move;
    E_dead e_dead;

    float birning_time;
    float freezing_time;
    float poisoning_time;

    public Animator anim;
    GameObject poison;

    public Transform body_trs;
    public SpriteRenderer[] body_sprites;

    void Awake()
    {
        e_dead = transform.GetComponent<E_dead>();
        if(enemy_type == types_of_enemies.archer)
        {
            enemy_aiming = transform.GetComponent<EnemyAimingD>();
        }                    

        if(enemy_type == types_of_enemies.swordsman)
        {
            swordsman_move = transform.GetComponent<SwordsmanMove>();
        }
    }

    void Update()
    {
        if (isDead)
            return;

        // The damage rate is read from CurrentWeapon on every frame and scaled by deltaTime in
        // TakeDamageFromFire; for example, 10 per second over a 3-second burn removes about 30 hp.
        if (current_state == states.on_fire)
        {
            if (birning_time > 0)
            {
                birning_time -= Time.deltaTime;
                TakeDamageFromFire(CurrentWeapon.instance.fire_damage_per_second);
            }
            else
            {
                UnBurnEnemy();
            }
        }
        // Freezing deals no damage. It only holds the enemy until UnFreezeEnemy, which kills the
        // enemy if hp is already at or below 0.
        if (current_state == states.frozen)
        {
            if (freezing_time > 0)
            {
                freezing_time -= Time.deltaTime;
            }
            else
            {
                UnFreezeEnemy();
            }
        }
        if (current_state == states.poisoned)
        {
            if (poisoning_time > 0)
            {
                poisoning_time -= Time.deltaTime;
                TakeDamageFromPoison(CurrentWeapon.instance.poison_damage_per_second);
            }
            else
            {
                UnPoisonEnemy();
            }
        }
    }

    public void TakeDamage(Transform body_part, Transform blade, float arrow_z, float damage, int damage_type)
    {        

        // Statistics, the impact sound and blood all come before the isDead check, so they still
        // happen when a corpse is hit.
        if(blade.tag == "Arrow")
        {
            CheackArrowHit(body_part,damage);
        }

        SoundEffects.instance.PlayImpactSound(body_part.name);

        // Freezing hits and frozen bodies do not bleed.
        if(current_state != states.frozen && damage_type != 2)
            Effects.instance.SpawnBlood(body_part,blade,arrow_z);

        if (isDead)
            return;

        // Each damaging hit on a living archer calls SetMissOffset on its aiming component.
        if (enemy_type == types_of_enemies.archer)
        {
            enemy_aiming.SetMissOffset();
        }


        hp -= damage;

        if (hp <= 0)
        {
            // A lethal freeze hit on an unfrozen enemy freezes it instead of killing it at once.
            // When freezing_duration ends, UnFreezeEnemy sees hp at or below 0 and calls Dead,
            // which takes the FrozenDead path; any later hit also reaches Dead.
            if (damage_type == 2 && current_state != states.frozen)
            {
                FreezeEnemy();
            }
            else
            Dead();

        }
        else
        {
            ChangeEnemyState(damage_type);            
        }
    }

    void Dead()
    {
        // A frozen enemy gets the shattering death in E_dead.
        if (current_state == states.frozen)
        {
            e_dead.FrozenDead();
        }
        else
        {
            e_dead.Dead();
        }
    }

    public void TakeExplosionDamage()
    {
        if (isDead)
            return;

        // An explosion kills outright whatever the remaining hp, and counts as a body hit in the
        // statistics.
        Player_statistics.ArrowHit(true, false, false);
        if (current_state == states.frozen)
        {
            e_dead.FrozenDead();
        }
        else
        {
            e_dead.DeadFromExplosion();
        }
    }

    void ChangeEnemyState(int damage_type)//0-nothing, 1-fire, 2-freeze, 3-poison
    {
        // Values outside 1 to 3, such as 6, leave the state unchanged.
        if (damage_type == 0)
            return;
        else if (damage_type == 1)
        {
            BurnEnemy();
            return;
        }
        else if (damage_type == 2)
        {
            FreezeEnemy();
            return;
        } else if(damage_type == 3)
        {
            PoisonEnemy();
            return;
        }
    }

    void BurnEnemy()
    {
        // Another fire hit on a burning enemy only resets the timer to the full duration.
        if (current_state == states.on_fire)
        {
            birning_time = CurrentWeapon.instance.fire_damage_duration;
            return;
        }
        // Fire thaws a frozen enemy before setting it alight.
        if (current_state == states.frozen)
            UnFreezeEnemy();
        current_state = states.on_fire;
        birning_time = CurrentWeapon.instance.fire_damage_duration;
        // Any poison effect object is removed, because burning replaces the poisoned state.
        Destroy(poison);
    }

    public void InstantlyBurnEnemy()
    {
        if (current_state == states.on_fire)
            return;

        if (current_state == states.frozen)
            UnFreezeEnemy();
        current_state = states.on_fire;
        birning_time = CurrentWeapon.instance.fire_damage_duration;
        // Unlike BurnEnemy, this also spawns a fire effect parented to the body transform.
        Instantiate(Effects.instance.instantly_burn_fire, body_trs.position, body_trs.rotation, body_trs);
        Destroy(poison);
    }

    void UnBurnEnemy()
    {
        current_state = states.normal;
    }

    void TakeDamageFromFire(float damage)
    {
        if (isDead)
            return;

        hp -= damage * Time.deltaTime;
        if (hp <= 0)
        {
            e_dead.FireDead();
        }
    }

    public void InstantlyFreezeEnemy()
    {
        if (current_state == states.frozen)
            return;

        // Health is set to 2 whatever it was, so once the enemy is frozen, any hit of 2 or more
        // kills it.
        hp = 2;
        FreezeEnemy();
    }

    void FreezeEnemy()
    {
        current_state = states.frozen;
        // Freezing ends poisoning: it replaces the state and removes the poison effect object.
        Destroy(poison);
        freezing_time = CurrentWeapon.instance.freezing_duration;
        if (anim != null)
            anim.enabled = false;
        // The i-th renderer receives the i-th ice sprite from Effects, so body_sprites must follow
        // the same order as that shared array; null entries are skipped.
        for (int i = 0; i < body_sprites.Length; i++)
        {
            if(body_sprites[i] != null)
                body_sprites[i].sprite = Effects.instance.ice_body_sprites[i];
        }

        if (enemy_type == types_of_enemies.archer)
        {
            enemy_aiming.Freeze();
        }
        else if (enemy_type == types_of_enemies.swordsman)
        {
            swordsman_move.Freeze();
        }

        SoundEffects.instance.PlayFreezeSound();
    }

    void UnFreezeEnemy()
    {
        // A thaw with no health left kills the enemy instead; current_state is still frozen at
        // this point, so Dead routes to FrozenDead.
        if (hp <= 0)
        {
            Dead();
            return;
        }

        current_state = states.normal;
        if (anim != null)
            anim.enabled = true;
        // Sprites are restored by index from the shared Effects.body_sprites array, not from
        // copies kept by this enemy.
        for (int i = 0; i < body_sprites.Length; i++)
        {
            if(body_sprites[i] != null)
                body_sprites[i].sprite = Effects.instance.body_sprites[i];
        }

        if (enemy_type == types_of_enemies.archer)
        {
            enemy_aiming.UnFreeze();
        }
        else if (enemy_type == types_of_enemies.swordsman)
        {
            swordsman_move.UnFreeze();
        }
    }

    public void PoisonEnemy()
    {
        if (isDead)
            return;

        // Poison neither stacks nor refreshes its timer, and it cannot be applied to a frozen
        // enemy.
        if (current_state == states.poisoned || current_state == states.frozen)
            return;
        current_state = states.poisoned;
        poisoning_time = CurrentWeapon.instance.poison_damage_duration;
        // The effect object is kept in poison so that freezing, burning or UnPoisonEnemy can
        // destroy it later.
        poison = Instantiate(Effects.instance.poison_effect, body_trs.position, body_trs.rotation, body_trs);
    }

    void UnPoisonEnemy()
    {
        current_state = states.normal;
        Destroy(poison);
    }

    void TakeDamageFromPoison(float damage)
    {
        if (isDead)
            return;

        hp -= damage * Time.deltaTime;
        if (hp <= 0)
        {
            // The poison state and its effect are cleared before the poison death runs.
            UnPoisonEnemy();
            e_dead.PoisonDead();
        }
    }

    void CheackArrowHit(Transform b_part, float dmg)
    {
        // A hit that will finish the enemy (dmg at least the remaining hp, which is above 0) on
        // the part named "head" counts as a headshot kill. It shows the headshot popup and flags
        // E_dead for the headshot reward. For example, hp 3 hit for 5 on the head qualifies. Here
        // dmg has already been scaled by the part's multiplier.
        if(hp <= dmg && hp > 0)
        {
            if(b_part.name == "head")
            {
                Player_statistics.ArrowHit(true, true, true);

                Vector2 show_headshoot_pos = new Vector2(b_part.position.x - 3, b_part.position.y + 1);
                Effects.instance.ShowHeadShotEffect(show_headshoot_pos);
                e_dead.SetHeadshoted();                
            }
            else
            {
                Player_statistics.ArrowHit(true, false, false);
            }
        }else if(b_part.name == "head")
        {
            if (current_state == states.frozen)
                Player_statistics.ArrowHit(true, true, true);
            else
                Player_statistics.ArrowHit(true, true, false);
        }
        else
        {
            Player_statistics.ArrowHit(true, false, false);
        }
    }


    /// <summary>
    /// Marks the enemy dead and destroys it immediately, without going through E_dead and so
    /// without its rewards or effects.
    /// </summary>
    public void Test()
    {
        if (isDead)
            return;

        isDead = true;
        Destroy(gameObject);
    }
}
