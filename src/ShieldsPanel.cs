/*
 * Runs the shield shop. Each slot's child 3 (buy) and child 4 (equip) are shown according to the
 * PlayerInventory.shield flags. A purchase spends money_count and saves ownership to PlayerPrefs,
 * and equipping saves current_shield_id and asks equip_on_player to spawn the shield. Slots are
 * matched to shields by index, and the Button handlers read the id from the parent's name. Start
 * syncs the buttons, restores the saved shield, writes the prices, then applies three unlock
 * gates: apples hit, best score and headshots.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShieldsPanel : MonoBehaviour {

	/// <summary>
	/// Holds the first panel to run Awake; later panels do not replace it.
	/// </summary>
	public static  ShieldsPanel  Instance;
	//===================
	public EquipOnPlayer  equip_on_player;
	//=========
	public GameObject[] slots;
	//================

	public int[] shield_cost;
	//================
	[Header("Apples_lock")]
	public GameObject[] lock_apples_slots;
	//==============
	public int[] target_apples_values;
	//==================

	[Header("Kills_lock")]

	public GameObject[] lock_bestscore_slots;
	//==============
	public int[] target_bestscore_values;
	//==================

	[Header("Headshots_lock")]

	public GameObject[] lock_headshots_slots;
	//==============
	public int[] target_headshots_values;
	//==================

	[Header("Sounds")]
	public AudioClip buy_sound;
	public AudioClip button_click_sound;

	//====================
	void  Awake ()
	{
		if(!Instance)
		{
			Instance = this;
		}	
	}
	//======================
	void  Start ()
	{
		// CheckEquipment must come first, because CheckEquipShield then hides the equip button of
		// the equipped slot and would otherwise be undone.
		CheckEquipment();

		CheckEquipShield(PlayerInventory.current_shield_id);

		SetCostText();

		// The lock checks run last, so a locked slot ends with children 2 and 3 hidden whatever
		// CheckEquipment set.
		CheckLock_apples();
		CheckLock_kills();
		CheckLock_headshots();
	}

	//================
	void  SetCostText ()
	{
		for (var i = 0; i < shield_cost.Length; i++) 
		{
			// The price text is child 1 of child 3; the loop length comes from shield_cost, so
			// slots must be at least as long.
			slots[i].transform.GetChild(3).transform.GetChild(1).GetComponent<Text>().text = "" + shield_cost[i];
		}
	}
	//=====================
		//============
	public void  CheckEquipment()
	{
		//===================
		for (int i = 0; i < PlayerInventory.shield.Count; i++) 
		{
			// A flag of 1 means owned: the buy group is hidden and the equip button shown.
			if(PlayerInventory.shield[i] == 1)
			{
				slots[i].transform.GetChild(3).gameObject.SetActive(false);
				slots[i].transform.GetChild(4).gameObject.SetActive(true);
			}
			else
			{
				slots[i].transform.GetChild(3).gameObject.SetActive(true);
				slots[i].transform.GetChild(4).gameObject.SetActive(false);
			}
		} 
	}
	//===============
	public void Buy (Button button)
	{
		// The id is the parent name from index 5 on, so a parent named slot_2 gives 2; any name
		// with something other than an integer after its first five characters makes int.Parse
		// throw.
		int id = int.Parse(button.transform.parent.name.Substring(5));
		//========
		if (PlayerInventory.money_count >= shield_cost[id]) 
		{
			// The purchase goes ahead only when money covers the price; otherwise nothing happens.
			BuyShield (id);
		}
	}
	//======================
	void BuyShield (int id)
	{	
		//====PLAY SOUND===
		if(GlobalVariables.sound)
		{
			AudioSource.PlayClipAtPoint(buy_sound, Vector3.zero);
		}
		//=========================

		PlayerInventory.money_count -= shield_cost[id];

		//=========
		PlayerInventory.shield[id] = 1;
		// Ownership is saved under shield_ followed by the id.
		PlayerPrefs.SetInt("shield_" + id, 1);

		//===========
		slots[id].transform.GetChild(3).gameObject.SetActive(false);
		slots[id].transform.GetChild(4).gameObject.SetActive(true);	

		//======UPDATE INVENTORY==========	
		ShopInventoryPanel.instance.UpdateInventory();

		// A shield is equipped as soon as it is bought.
		EquipShield(id);
	}
	//=============
	public void  EquipShield(int id)
	{
		//===========
		if(PlayerInventory.shield[id] == 0){equip_on_player.SpawnShield();return;}
		//=========

		CheckEquipButtons(id);

		//=========
		PlayerInventory.current_shield_id = id;
		// Only owned ids get here; an unowned id returns early after just spawning the shield
		// again. The choice is saved under current_shield_id.
		PlayerPrefs.SetInt("current_shield_id", id);

		equip_on_player.SpawnShield();
	}
	//=================

	public void  EquipShield(Button button)
	{		
		// Parses the id as Buy does, and unlike EquipShield(int) it plays the click sound.
		int id = int.Parse(button.transform.parent.name.Substring(5));
		//===========
		if(PlayerInventory.shield[id] == 0){equip_on_player.SpawnShield();return;}
		//=========

		CheckEquipButtons(id);

		//=========
		PlayerInventory.current_shield_id = id;
		PlayerPrefs.SetInt("current_shield_id", id);

		//===========
		equip_on_player.SpawnShield();

		//====PLAY SOUND===
		if(GlobalVariables.sound)
		{
			AudioSource.PlayClipAtPoint(button_click_sound, Vector3.zero);
		}
	}
	//============
	private void  CheckEquipButtons(int id)
	{
		// The chosen slot loses its equip button and gets a green tint (189, 255, 195); other
		// owned slots get the button back and white; unowned slots are left alone.
		for (int i = 0; i < slots.Length; i++) 
		{
			if(i == id)
			{
				slots[id].transform.GetChild(4).gameObject.SetActive(false);
				slots[id].GetComponent<Image>().color = new Color32(189, 255, 195, 255);
			}       
			else if(PlayerInventory.shield[i] == 1)
			{
				slots[i].transform.GetChild(4).gameObject.SetActive(true);
				slots[i].GetComponent<Image>().color = Color.white;
			}
		}		
	}
	//=============
	private void CheckEquipShield(int id)
	{
		// If the saved shield is not owned, slot 0 is marked and saved without calling
		// EquipShield, so nothing is spawned and ownership of 0 is not checked.
		if(PlayerInventory.shield[id] == 0)
		{
			CheckEquipButtons(0);

			//=========
			PlayerInventory.current_shield_id = 0;
			PlayerPrefs.SetInt("current_shield_id", 0);
		}
		else
		{
			// An owned saved shield goes through EquipShield, which also spawns it.
			EquipShield(id);
		}
	}
	//====================================
	//==========LOCKS============

	//===============
	private void  CheckLock_apples()
	{
		//========
		for (int i = 0; i < target_apples_values.Length; i++) 
		{
			// The threshold is inclusive: 10 apples against a target of 10 unlocks.
			if(Player_statistics.total_apples_count >= target_apples_values[i])
			{
				//====
				UnLock_apples(i);
			}
			else
			{
				//===
				Lock_apples(i);
			}
		}
	}
	//=====================
	private void  Lock_apples(int id)
	{
		//======
		lock_apples_slots[id].transform.GetChild(6).gameObject.SetActive(true);
		// Locking shows children 6 and 5, writes progress into child 5 (for example Hit 4/10) and
		// hides children 2 and 3.
		lock_apples_slots[id].transform.GetChild(5).gameObject.SetActive(true);

		//============
		lock_apples_slots[id].transform.GetChild(5).GetComponent<Text>().text = "Hit " + Player_statistics.total_apples_count + "/" + target_apples_values[id];

		//=======
		lock_apples_slots[id].transform.GetChild(2).gameObject.SetActive(false);
		lock_apples_slots[id].transform.GetChild(3).gameObject.SetActive(false);
	}
	//================
	private void  UnLock_apples(int id)
	{
		//======
		lock_apples_slots[id].transform.GetChild(6).gameObject.SetActive(false);
		// Unlocking only hides the overlay; children 2 and 3 keep whatever state they had.
		lock_apples_slots[id].transform.GetChild(5).gameObject.SetActive(false);
	}
	//===============
	private void  CheckLock_kills()
	{
		//================
		for (int i = 0; i < target_bestscore_values.Length; i++) 
		{
			// The best-score threshold is also inclusive.
			if(Player_statistics.best_score >= target_bestscore_values[i])
			{
				//====
				UnLock_best_score(i);
			}
			//==============
			else if(i == 0 || i == 1 || i == 2)
			{
				// For gates 0 to 2, owning the shield two indices higher also unlocks: gate 1
				// checks shield[3] even when the score is below target.
				if(PlayerInventory.shield[(i + 2)] == 1)
				{
					UnLock_best_score(i);
				}
				else
				{
					Lock_best_score(i);
				}
			}
			//=================
			else
			{
				//===
				Lock_best_score(i);
			}
		}
	}
	//=====================
	private void  Lock_best_score(int id)
	{
		//======
		lock_bestscore_slots[id].transform.GetChild(6).gameObject.SetActive(true);
		// Progress reads like Best score: 120/300.
		lock_bestscore_slots[id].transform.GetChild(5).gameObject.SetActive(true);

		//============
		lock_bestscore_slots[id].transform.GetChild(5).GetComponent<Text>().text = "Best score: " + Player_statistics.best_score + "/" + target_bestscore_values[id];

		//=======
		lock_bestscore_slots[id].transform.GetChild(2).gameObject.SetActive(false);
		lock_bestscore_slots[id].transform.GetChild(3).gameObject.SetActive(false);
	}
	//================
	private void  UnLock_best_score(int id)
	{
		//======
		lock_bestscore_slots[id].transform.GetChild(6).gameObject.SetActive(false);
		lock_bestscore_slots[id].transform.GetChild(5).gameObject.SetActive(false);
	}

	//==============
	private void  CheckLock_headshots()
	{
		//================
		for (int i = 0; i < target_headshots_values.Length; i++) 
		{
			// The headshot threshold is inclusive; progress reads like Make 3/5.
			if(Player_statistics.total_headshots_count >= target_headshots_values[i])
			{
				//====
				UnLock_headshotss(i);
			}
			else
			{
				//===
				Lock_headshots(i);
			}
		}
	}
	//=====================
	private void  Lock_headshots(int id)
	{
		//======
		lock_headshots_slots[id].transform.GetChild(6).gameObject.SetActive(true);
		lock_headshots_slots[id].transform.GetChild(5).gameObject.SetActive(true);

		//============
		lock_headshots_slots[id].transform.GetChild(5).GetComponent<Text>().text = "Make " + Player_statistics.total_headshots_count + "/" + target_headshots_values[id];

		//=======
		lock_headshots_slots[id].transform.GetChild(2).gameObject.SetActive(false);
		lock_headshots_slots[id].transform.GetChild(3).gameObject.SetActive(false);
	}
	//================
	private void  UnLock_headshotss(int id)
	{
		//======
		lock_headshots_slots[id].transform.GetChild(6).gameObject.SetActive(false);
		lock_headshots_slots[id].transform.GetChild(5).gameObject.SetActive(false);
	}
}
