/*
 * Keeps hp for a ragdoll body whose child rigidbodies are held kinematic until death, when they
 * are released and the matching controller's KillPlayer is called. Heal events from BonusHP and
 * HelmetController are subscribed only while the object is enabled. A heal restores full hp and
 * strips stuck enemy arrows, or pays 5 coins when hp is already full.
 */
using UnityEngine;

public class PlayerHPD : MonoBehaviour
{
    public ParticleSystem heal_Particle;
    public Rigidbody2D[] rgd_bodies;
    public float hp;
    public float max_hp;
    public Rigidbody2D body_rgd;

    public AudioClip head_shot_sound;
    public AudioClip[] impact_sounds;
    public AudioClip heal_sound;

    private bool isDead;
    public HelmetController helmet;

    private PlayerWeaponController player_weapon_controller;
    public PlayerWeaponControllerNet player_weapon_controller_net;

    public GameObject MainPlayerHp;

    private void OnEnable()
    {
        BonusHP.OnHit += DoHeal;
        HelmetController.OnHit += DoHeal;
    }

    private void OnDisable()
    {
        BonusHP.OnHit -= DoHeal;
        HelmetController.OnHit -= DoHeal;
    }

    private void Awake()
    {
        rgd_bodies = GetComponentsInChildren<Rigidbody2D>();
        for (int i = 0; i < rgd_bodies.Length; i++)
        {
            rgd_bodies[i].isKinematic = true;
        }
    }

    private void Start()
    {
        player_weapon_controller = GetComponent<PlayerWeaponController>();
        // max_hp is the inspector hp as it is at Start.
        max_hp = hp;
    }

    private void DoHeal()
    {
        if (isDead)
            return;


        // Healing only happens when damaged; at full hp the event pays 5 coins instead, if an
        // inventory panel exists.
        if (hp < max_hp)
        {
            Instantiate(heal_Particle, transform.position, heal_Particle.transform.rotation);
            hp = max_hp;
            if (GlobalVariables.sound)
            {
                AudioSource.PlayClipAtPoint(heal_sound, Vector3.zero);
            }

            Transform[] allChildren = GetComponentsInChildren<Transform>();

            foreach (Transform child in allChildren)
            {
                // Stuck arrows tagged e_arrow are removed unless their parent is tagged shield.
                if (child.tag == "e_arrow")
                {
                    if (child.gameObject.transform.parent.tag != "shield")
                    {
                        Destroy(child.gameObject);
                    }
                }
            }
        }
        else
        {
            if (GameInventoryPanel.instance)
                GameInventoryPanel.instance.AddCoins(5);
        }
    }

    public void TakeDamage(float damage)
    {
        // hp is not clamped and can go below zero; isDead makes sure Dead runs only once.
        hp -= damage;
        if (hp <= 0 && !isDead)
        {
            Dead();
        }
    }

    public void PlayImpactSound(int type)
    {
        if (GlobalVariables.sound)
        {
            // Types other than 1 and 2 play no sound.
            if (type == 1) //Попадание в голову
            {
                AudioSource.PlayClipAtPoint(head_shot_sound, Vector3.zero);
            }

            if (type == 2) //Удар мечом
            {
                AudioSource.PlayClipAtPoint(impact_sounds[Random.Range(0, impact_sounds.Length)], Vector3.zero);
            }
        }
    }

    private void Dead()
    {
        for (int i = 0; i < rgd_bodies.Length; i++)
        {
            if (rgd_bodies[i])
            {
                rgd_bodies[i].isKinematic = false;            
            }
        }
        body_rgd.isKinematic = false;

        // The first matching controller wins, and only the PlayerWeaponController path tells
        // SingleGameController_1 about the death.
        if (player_weapon_controller)
        {
            player_weapon_controller.KillPlayer();
            SingleGameController_1.instance.PlayerDead();
        }
        else if (MainPlayerHp.GetComponent<AimingVikingsPlayerOne>())
        {
            MainPlayerHp.GetComponent<AimingVikingsPlayerOne>().KillPlayer();
        }
        else if (MainPlayerHp.GetComponent<AimingVikingsPlayerTwo>())
        {
            MainPlayerHp.GetComponent<AimingVikingsPlayerTwo>().KillPlayer();
        }
        else if (player_weapon_controller_net)
        {
            player_weapon_controller_net.KillPlayer();
        }

        isDead = true;
        SoundEffects.instance.PlayDeadSounds();
        KillHelmet();
    }

    private void KillHelmet()
    {
        if (helmet != null)
        {
            helmet.ReleseHelmet();
        }
    }

    public void TakeExplosionDamage()
    {
        if (isDead)
            return;
        // An explosion kills outright whatever hp remains, unless the body is already dead.
        Dead();
    }

    public void AddHealth(int value)
    {
        // Both values end at the new hp: with 60 of 100, adding 20 gives 80 of 80.
        hp += value;
        max_hp = hp;
    }
}
