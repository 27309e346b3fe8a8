/*
 * Tracks a fighter's health and elemental status and hands each death to the E_Dead_K component on
 * the same object. TakeDamage is the entry point: it plays the impact sound and blood, subtracts
 * damage, tweens the health slider, and then either changes status through ChangeEnemyState or
 * ends in a freeze or a death call. Update ticks the current status every frame. Fire and poison
 * drain hp per second at the rate given by the weapon singleton that matches the aiming component
 * present, while freezing only counts down. current_state holds one status at a time, burning or
 * freezing destroys any poison effect object, and a thaw with hp at or below zero finishes the
 * death.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class E_HP_K : MonoBehaviour
{
    /// <summary>
    /// Only archers get their slider and aiming references assigned in Start; other types keep
    /// whatever slider_life holds from the Inspector.
    /// </summary>
    public types_of_enemies enemy_type;

    public static E_HP_K Instance { get; set; }

    [Header("Health and health states")]
    public float hp;
    public states current_state;
    public Animator anim;
    /// <summary>
    /// This class never sets the flag. It only reads it to stop damage and status ticks once other
    /// code marks the death.
    /// </summary>
    [HideInInspector] public bool isDead;

    private Player_Aiming_K enemy_aiming;

    private Player_Two_Aiming_K enemy_aiming_two;

    private SwordsmanMove swordsman_move;

    private E_Dead_K e_dead;

    /// <summary>
    /// Seconds left on each status. Each is set from the weapon singleton when its status begins
    /// and counted down in Update.
    /// </summary>
    private float birning_time,
                 freezing_time,
                 poisoning_time;
    /// <summary>
    /// Poison particle instance parented to body_trs; it is destroyed whenever the status moves
    /// away from poisoned.
    /// </summary>
    private GameObject poison;

    public Transform body_trs;

    /// <summary>
    /// Indexed in step with Effects.instance.ice_body_sprites and Effects.instance.body_sprites, so
    /// both of those arrays need at least this many entries.
    /// </summary>
    public SpriteRenderer[] body_sprites;

    public enum states
    {
        normal,
        on_fire,
        frozen,
        poisoned
    }
    public enum types_of_enemies
    {
        archer,
        swordsman,
        mage
    }
    public Slider slider_life;
    void Start()
    {
        e_dead = transform.GetComponent<E_Dead_K>();
        // For archers, the aiming component present picks the HP slider and the spawner slot. If
        // both components are present, the player-two branch runs last and overwrites slider_life.
        if (enemy_type == types_of_enemies.archer)
        {
            if (transform.GetComponent<Player_Aiming_K>())
            {

                enemy_aiming = transform.GetComponent<Player_Aiming_K>();
                slider_life = GameObject.Find("Slider_HP_Player_One").GetComponent<Slider>();
                slider_life.value = hp;
                // After 0.1 s this object replaces the spawner's OnePLayer reference, but only if
                // a reference is already set there.
                DOVirtual.DelayedCall(0.1f, () =>
                {
                    if (Player_Spawner_K.Instance.OnePLayer)
                    {
                        Player_Spawner_K.Instance.OnePLayer = this;
                    }
                });
            }

            if (transform.GetComponent<Player_Two_Aiming_K>())
            {
                enemy_aiming_two = transform.GetComponent<Player_Two_Aiming_K>();
                slider_life = GameObject.Find("Slider_HP_Player_Two").GetComponent<Slider>();
                slider_life.value = hp;
                DOVirtual.DelayedCall(0.1f, () =>
                {
                    if (Player_Spawner_K.Instance.TwoPlayer)
                    {
                        Player_Spawner_K.Instance.TwoPlayer = this;
                    }
                });
            }
        }
    }

    void Update()
    {
        if (isDead) { return; }

        if (current_state == states.on_fire)
        {
            // The check comes before the subtraction, so the last frame with positive time still
            // deals damage even if the time then drops below zero.
            if (birning_time > 0)
            {
                birning_time -= Time.deltaTime;
                // With neither aiming component present, no damage rate is read, so the object
                // stays on fire without losing hp until the time runs out.
                if (transform.GetComponent<Player_Aiming_K>())
                {
                    TakeDamageFromFire(Current_Weapon_Player_One_K.instance.fire_damage_per_second);
                }
                else if (transform.GetComponent<Player_Two_Aiming_K>())
                {
                    TakeDamageFromFire(Current_Weapon_Player_Two_K.instance.fire_damage_per_second);
                }
            }
            else
            {
                UnBurnEnemy();
            }
        }

        if(current_state == states.frozen)
        {
            if(freezing_time > 0)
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
            if(poisoning_time > 0)
            {
                poisoning_time -= Time.deltaTime;
                if (transform.GetComponent<Player_Aiming_K>())
                {
                    TakeDamageFromPoison(Current_Weapon_Player_One_K.instance.poison_damage_per_second);
                }
                else if (transform.GetComponent<Player_Two_Aiming_K>())
                {
                    TakeDamageFromPoison(Current_Weapon_Player_Two_K.instance.poison_damage_per_second);
                }
            }
            else
            {
                UnPoisonEnemy();
            }
        }
    }

    /// <summary>
    /// damage_type follows the codes in ChangeEnemyState: 0 regular, 1 fire, 2 cold, 3 poison.
    /// Blood spawns even after death, but not on a frozen body or from a cold hit.
    /// </summary>
    public void TakeDamage(Transform body_part, Transform blade, float arrow_z, float damage, int damage_type)
    {
        SoundEffects.instance.PlayImpactSound(body_part.name);

        if (current_state != states.frozen && damage_type != 2)
        {
            Effects.instance.SpawnBlood(body_part, blade, arrow_z);
        }

        if (isDead) { return; }


        // The headshot effect shows only on the hit that takes hp from positive to zero or below
        // on the part named "head". For example, hp 30 and damage 30 shows it, and later hits on a
        // body already at hp 0 do not.
        if (hp <= damage && hp > 0 && body_part.name == "head")
        {
            Vector2 pos = new Vector2(body_part.position.x - 3f, body_part.position.y + 1f);
            Effects.instance.ShowHeadShotEffect(pos);
        }

        hp -= damage;

        // The slider animates to the new hp over half a second. Slider.value is clamped to the
        // slider's range, so negative hp shows as empty.
        slider_life.DOValue(hp, 0.5f);

        if (hp <= 0)
        {
           
            // A lethal cold hit on an unfrozen target freezes it instead of killing it; hp stays
            // at or below zero, so UnFreezeEnemy finishes the death when freezing_time runs out. A
            // lethal hit of any type on a frozen target goes to FrozenDead.
            if(damage_type == 2 && current_state != states.frozen)//2 - frozen damage
            {
                FreezeEnemy();
            }
            else
            {
                Dead();
            }
        }
        else
        {
            ChangeEnemyState(damage_type);
        }
    }

    void Dead()
    {
        if (current_state == states.frozen)
        {
            e_dead.FrozenDead();
        }
        else
        {
            e_dead.Dead();
        }
    }

    /// <summary>
    /// An explosion kills outright whatever the hp, without touching hp or the slider.
    /// </summary>
    public void TakeExplosionDamage()
    {
        if (isDead) { return; }
        e_dead.DeadFromExplosion();
    }

    void ChangeEnemyState(int damage_type)
    {
        // 0 - regular arrow
        //1 - fire arrow
        //2 - cold arrow
        //3 - poison arrow
        if (damage_type == 0) { return; }
        if (damage_type == 1) { BurnEnemy(); }
        if (damage_type == 2) { FreezeEnemy(); }
        if (damage_type == 3) { PoisonEnemy(); }
    }

    void BurnEnemy()
    {
        // Burning replaces a freeze, which restores sprites and the animator, and also replaces
        // poison by destroying its effect. The duration comes from the owning player's weapon.
        if (current_state == states.frozen) { UnFreezeEnemy(); }
        current_state = states.on_fire;
        Destroy(poison);
        if (transform.GetComponent<Player_Aiming_K>())
        {
            birning_time = Current_Weapon_Player_One_K.instance.fire_damage_duration;
        }
        else if (transform.GetComponent<Player_Two_Aiming_K>())
        {
            birning_time = Current_Weapon_Player_Two_K.instance.fire_damage_duration;
        }
    }

    void UnBurnEnemy()
    {
        current_state = states.normal;
    }

    void TakeDamageFromFire(float damage)
    {
        
        if (isDead) { return; }
        // The damage is a per-second rate scaled by frame time; for example, 10 per second over a
        // 3 s burn drains about 30 hp in total.
        hp -= damage * Time.deltaTime;
        // A zero-length tween sets the slider right away on every tick.
        slider_life.DOValue(hp, 0);
        if (hp <= 0)
        {
            e_dead.FireDead();
        }
    }

    void FreezeEnemy()
    {
        // There is no guard on the current state, so freezing again resets freezing_time and
        // reapplies the ice sprites.
        current_state = states.frozen;
        Destroy(poison);

        if (transform.GetComponent<Player_Aiming_K>())
        {
            freezing_time = Current_Weapon_Player_One_K.instance.freezing_duration;
        }
        else if (transform.GetComponent<Player_Two_Aiming_K>())
        {
            freezing_time = Current_Weapon_Player_Two_K.instance.freezing_duration;
        }

        if (anim != null)
        {
            // The animator is turned off so it cannot overwrite the ice sprites swapped in below.
            anim.enabled = false;
        }

        for(int i = 0; i < body_sprites.Length; i++)
        {
            body_sprites[i].sprite = Effects.instance.ice_body_sprites[i];
        }

        // Archers also stop aiming, through whichever aiming component they carry.
        if (enemy_type == types_of_enemies.archer)
        {
            if (transform.GetComponent<Player_Aiming_K>())
            {

                enemy_aiming.Freeze();
            }
            if (transform.GetComponent<Player_Two_Aiming_K>())
            {

                enemy_aiming_two.Freeze();
            }
        }
    }

    void UnFreezeEnemy()
    {
        // A target frozen by a lethal cold hit dies here at the thaw instead of returning to
        // normal.
        if(hp <= 0)
        {
            Dead();
            return;
        }

        current_state = states.normal;

        if (anim != null)
        {
            anim.enabled = true;
        }

        for (int i = 0; i < body_sprites.Length; i++)
        {
            // Restores the default body sprites from Effects by index; the same set is used for
            // every object.
            body_sprites[i].sprite = Effects.instance.body_sprites[i];
        }

        if (enemy_type == types_of_enemies.archer)
        {
            if (transform.GetComponent<Player_Aiming_K>())
            {
                enemy_aiming.UnFreeze();
            }
            if (transform.GetComponent<Player_Two_Aiming_K>())
            {
                enemy_aiming_two.UnFreeze();
            }
        }
    }

    /// <summary>
    /// Frozen targets ignore poison. Reapplying poison restarts the duration and replaces the
    /// effect object instead of stacking.
    /// </summary>
    public void PoisonEnemy()
    {
        if (isDead) { return; }
        if (current_state == states.frozen) { return; }
        current_state = states.poisoned;

        if (transform.GetComponent<Player_Aiming_K>())
        {
            poisoning_time = Current_Weapon_Player_One_K.instance.poison_damage_duration;
        }
        else if (transform.GetComponent<Player_Two_Aiming_K>())
        {
            poisoning_time = Current_Weapon_Player_Two_K.instance.poison_damage_duration;
        }

        Destroy(poison);
        poison = Instantiate(Effects.instance.poison_effect, body_trs.position, body_trs.rotation, body_trs);
    }
    
    void UnPoisonEnemy()
    {
        current_state = states.normal;
        Destroy(poison);
    }

    void TakeDamageFromPoison(float damage)
    {
        if (isDead) { return; }
        hp -= damage * Time.deltaTime;
        slider_life.DOValue(hp, 0);
        if (hp <= 0)
        {
            // The poison effect and status are cleared before the death handler runs.
            UnPoisonEnemy();
            e_dead.PoisonDead();
        }
    }
}
