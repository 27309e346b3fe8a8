/*
 * Sets up the protective-skill button chosen at Start from
 * PlayerInventory.current_protective_skill: 0 or 3 is the energy shield, 1 or 4 the bow shield, 2
 * or 5 the flying shield, with 3–5 being the reflecting variants. The energy and bow buttons
 * activate their shield, grey the icon and drain a radial fill over the shield's life time. Their
 * Deactivated methods refill it over the reload time and make the button usable again. The
 * flying-shield button only reverses a shield that is already active.
 */
using UnityEngine;
using UnityEngine.UI;
using DG;
using DG.Tweening;

public class PlayerSkills : MonoBehaviour
{
    public EnergyShield energy_shield;
    public BowShield bow_shield;
    public Flying_Shield_K flying_shield;

    bool is_flying_shield_reload = false;

    [Header("energy_shield")]
    public float energy_shield_reload_time;
    public Image energy_shield_reload_img;
    public Image energy_shield_icon;
    public Sprite energy_shield_reflecting_sprite;

    [Header("bow_shield")]
    public float bow_shield_reload_time;
    public Image bow_shield_reload_img;
    public Image bow_shield_icon;
    public Sprite bow_shield_reflecting_sprite;

    [Header("flying_shield")]
    public Image flying_shield_reload_img;
    public Image flying_shield_icon;
    public Sprite flying_shield_reflecting_sprite;

    public GameObject energy_shield_bt;
    public GameObject bow_shield_bt;
    public GameObject flying_shield_bt;

    /// <summary>
    /// Icon tint while the skill is in use or reloading.
    /// </summary>
    public Color32 deactive_color;
    /// <summary>
    /// Fill tint while the shield is active; the fill turns white once the reload refill starts.
    /// </summary>
    public Color32 wail_color;

    public RectTransform SkillsPanel;


    /// <summary>
    /// True means ready. Shield1 requires it, clears it on activation, and only the delayed call in
    /// EnergyShieldDeactivated sets it again.
    /// </summary>
    bool is_energy_shield_reload = true;
    bool is_bow_shield_reload = true;


    void Start()
    {
        // When player_potision is false, a negative x scale mirrors the skills panel to the other
        // side of the screen.
        if (!GlobalVariables.player_potision)
        {
            //  Изменяем позицию инвентаря на экране
            SkillsPanel.localScale = new Vector3(-1, 1f, 1f);
        }

        // All three buttons start hidden so only the chosen one is shown; a skill value outside
        // 0–5 leaves every button hidden.
        energy_shield_bt.SetActive(false);
        bow_shield_bt.SetActive(false);
        flying_shield_bt.SetActive(false);

        if (PlayerInventory.current_protective_skill == 0 || PlayerInventory.current_protective_skill == 3)
        {
            //  Включаем кнопку щита в инвентаре
            energy_shield_bt.SetActive(true);
            energy_shield.gameObject.SetActive(true);
            //  -------------- if (reflecting)                                 ------------------------ --------
            if (PlayerInventory.current_protective_skill == 3)
            {
                energy_shield.MakeReflecting();
                // The reflecting variant replaces the inspector reload time with 12 seconds.
                energy_shield_reload_time = 12f;
                energy_shield_icon.sprite = energy_shield_reflecting_sprite;
            }
            //  -------------- if (reflecting)                                 ------------------------ --------
        }
        else if (PlayerInventory.current_protective_skill == 1 || PlayerInventory.current_protective_skill == 4)
        {
            //  Включаем кнопку щита в инвентаре
            bow_shield_bt.SetActive(true);
            bow_shield.gameObject.SetActive(true);
            //  -------------- if (reflecting)                                 ------------------------ --------
            if (PlayerInventory.current_protective_skill == 4)
            {
                bow_shield.MakeReflecting();
                bow_shield_reload_time = 12f;
                bow_shield_icon.sprite = bow_shield_reflecting_sprite;
            }
            //  -------------- if (reflecting)                                 ------------------------ --------
        }
        else if (PlayerInventory.current_protective_skill == 2 || PlayerInventory.current_protective_skill == 5)
        {
            //  Включаем кнопку щита в инвентаре
            flying_shield_bt.SetActive(true);
            flying_shield.gameObject.SetActive(true);
            //  - - - -                   if (reflecting) - - - -
            if (PlayerInventory.current_protective_skill == 5)
            {
                // For the reflecting flying shield, only the icon changes here.
                flying_shield_icon.sprite = flying_shield_reflecting_sprite;
            }
            //  - - - -                    if (reflecting) - - - -
        }
    }

    public void Shield1()
    {
        // Taps are ignored while the shield is active or still reloading.
        if (!energy_shield.is_active && is_energy_shield_reload)
        {
            energy_shield.Activate();
            is_energy_shield_reload = false;
            energy_shield_icon.color = deactive_color;
            energy_shield_reload_img.fillAmount = 1f;
            energy_shield_reload_img.color = wail_color;
            // Linear drain from full to empty over the shield's life time; e.g. with a life time
            // of 5 the fill is empty after 5 seconds.
            energy_shield_reload_img.DOFillAmount(0, energy_shield.life_time).SetEase(Ease.Linear);
        }
    }
    public void EnergyShieldDeactivated()
    {
        // The false flag makes the reload use scaled time, so a pause with timeScale 0 also halts
        // it.
        DOVirtual.DelayedCall(energy_shield_reload_time, () => { is_energy_shield_reload = true; }, false);
        energy_shield_reload_img.color = Color.white;
        // The refill runs over the same reload time as the delayed call and whitens the icon when
        // it completes. These are two separate timers that end together.
        energy_shield_reload_img.DOFillAmount(1f, energy_shield_reload_time).SetEase(Ease.Linear).OnComplete(() =>
                                                                                                               {
                                                                                                                   energy_shield_icon.color = Color.white;
                                                                                                               });
    }
    public void Shield2()
    {
        if (!bow_shield.is_active && is_bow_shield_reload)
        {
            bow_shield.Activate();
            is_bow_shield_reload = false;
            bow_shield_icon.color = deactive_color;
            bow_shield_reload_img.fillAmount = 1f;
            bow_shield_reload_img.color = wail_color;
            bow_shield_reload_img.DOFillAmount(0, bow_shield.life_time).SetEase(Ease.Linear);
        }
    }
    public void BowShieldDeactivated()
    {
        // Same reload pattern as the energy shield, using the bow shield's flag, images and reload
        // time.
        DOVirtual.DelayedCall(bow_shield_reload_time, () => { is_bow_shield_reload = true; }, false);
        bow_shield_reload_img.color = Color.white;
        bow_shield_reload_img.DOFillAmount(1f, bow_shield_reload_time).SetEase(Ease.Linear).OnComplete(() =>
                                                                                                                      {
                                                                                                                          bow_shield_icon.color = Color.white;
                                                                                                                      });
    }

    public void Shield3()
    {
        //  Если щит активен - сменить направление
        if (flying_shield.is_active)
        {
            // The only guard is that the shield is active. The fill runs over
            // flying_shield.reload_time, and when it completes the icon, fill and colour are
            // restored.
            flying_shield.ChangeDirection();
            flying_shield_icon.color = deactive_color;
            flying_shield_reload_img.fillAmount = 1f;
            flying_shield_reload_img.color = wail_color;
            flying_shield_reload_img.DOFillAmount(0, flying_shield.reload_time).SetEase(Ease.Linear).OnComplete(()=>
                            { flying_shield_icon.color = Color.white; flying_shield_reload_img.fillAmount = 1; flying_shield_reload_img.color=Color.white; });
        }
    }
}
