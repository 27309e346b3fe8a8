/*
 * Tracks the player's selected weapon slot and switches to it. ChangeCurrentWeapon checks the
 * inventory count for the requested id, sets bow or spear mode through PlayerWeaponController,
 * turns on the matching arrow effect and has PlayerEquipment show the item. Slot highlight images
 * are swapped around each change, so only the current slot stays highlighted. Awake sets the
 * static instance and Start selects the first slot.
 */
using UnityEngine;
using UnityEngine.UI;
public class CurrentWeapon : MonoBehaviour
{
	[Header("Weapon parameters")]
	public float fire_damage_per_second;
	public float fire_damage_duration;
	public float freezing_duration;
	public float poison_damage_per_second;
	public float poison_damage_duration;

	[Header("Current Weapon ID")]
	public int current_weapon_id;
	public int current_weapon_slot;
	[Header("Arrow effects")]
	public GameObject[] arrow_effects;

	public GameObject[] slot_select_imgs;
	public PlayerWeaponController player_weapon_controller;

	public PlayerWeapons player_weapons;

	public Image first_weapon_slot_img;
	public Sprite arrow_img;
	public Sprite spear_img;
	public static CurrentWeapon instance { get; private set; }
	private void Awake()
	{
		instance = this;
	}
	void Start()
	{
		// Highlight 0 stays visible while 1 and 2 are hidden, so slot_select_imgs needs at least
		// three entries.
		for (int i = 1; i < 3; i++)
		{
			slot_select_imgs[i].SetActive(false);
		}
		current_weapon_id = 0;
		current_weapon_slot = 0;
	}
	//изменяет текущее оружие боеприпасы порядок отображения порядок скрытия старого
	public void ChangeCurrentWeapon(int id, int slot_id)// id-тип оружия slot_id - порядковый номер слота для скрытия 
	{
		Debug.Log("id" + id + "slot_id" + slot_id);
		if (SingleGameController_1.instance.isPlayerDead)
		{
			return;
		}
		// The old highlight is hidden first. If neither branch below matches, the same slot is
		// re-highlighted at the end, so a request with no stock leaves the selection unchanged.
		slot_select_imgs[current_weapon_slot].SetActive(false);
		Debug.Log("PlayerInventory.weapon_counts[id]" + PlayerInventory.axe_count[id]);
		if (PlayerInventory.axe_count[id] > 0)
		{
			if (player_weapons.player_have_spear)
			{
				player_weapon_controller.ChangeWeaponTypeToBow();
			}

			// This must run before current_weapon_id is updated, because SwitchArrowEffects
			// compares against the previous id. For example, id 2 maps to effect index 1.
			SwitchArrowEffects(id - 1);
			current_weapon_id = id;
			current_weapon_slot = slot_id;
			PlayerEquipment.instance.SpawnAxe(id);// показывает ось
		}
		else if (id == 0)
		{
			if (player_weapons.player_have_spear)
			{
				player_weapon_controller.ChangeWeaponType();
				if (player_weapon_controller.current_weapon_type == PlayerWeaponController.weapons_type.bow)
				{
					first_weapon_slot_img.sprite = arrow_img;
				}
				else
				{
					first_weapon_slot_img.sprite = spear_img;
				}
				if (player_weapons.hand_is_active)
				{
					player_weapons.DisableHend();
				}
				player_weapon_controller.ChangeWeaponTypeToBow();
			}
			SwitchArrowEffects(id - 1);
			current_weapon_id = 0;
			current_weapon_slot = 0;
			PlayerEquipment.instance.SpawnAxe(0);
		}
		slot_select_imgs[current_weapon_slot].SetActive(true);
	}
	private void SwitchArrowEffects(int effect_id)
	{
		// Returns early when the requested effect already belongs to the selected weapon.
		if (effect_id == current_weapon_id - 1)
		{
			return;
		}
		for (int i = 0; i < arrow_effects.Length; i++)
		{
			arrow_effects[i].SetActive(false);
		}
		// Index -1 comes from weapon id 0 and leaves every effect hidden.
		if (effect_id == -1)
		{
			return;
		}
		arrow_effects[effect_id].SetActive(true);
	}
}
