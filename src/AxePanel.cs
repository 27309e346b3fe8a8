/*
 * Runs the axe shop panel: it shows prices and owned counts, buys axes in bundles, and puts owned
 * axes into two equip slots (slot2 and slot3) next to a fixed first slot. Start fills price texts,
 * redraws the slot icons and owned state from PlayerInventory, then re-applies the saved current
 * axe. Buy parses the slot index and bundle size from GameObject names, takes money, updates
 * PlayerInventory and PlayerPrefs, and hands off to EquipAxe. EquipAxe highlights the chosen slot,
 * fills the first empty equip slot, saves the choice and asks EquipOnPlayer to respawn the axe.
 * PlayerInventory and PlayerPrefs must hold the same values, so each change writes to both.
 */
using UnityEngine;
using UnityEngine.UI;

public class AxePanel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake by the first AxePanel to wake; any later instance leaves it pointing at the
    /// first.
    /// </summary>
    public static AxePanel Instance;

    public EquipOnPlayer equip_on_player;
    public GameObject[] slots;
    /// <summary>
    /// Indexed the same way as slots and PlayerInventory.axes, so prices[i] is the cost of the axe
    /// shown in slots[i].
    /// </summary>
    public int[] prices;

    [Header("Kills_lock")]
    public GameObject[] lock_bestscore_slots;
    public int[] target_bestscore_values;

    [Header("Sounds")]
    public AudioClip buy_sound;
    public AudioClip button_click_sound;

    public GameObject slot1;
    public GameObject slot2;
    public GameObject slot3;
    void Awake()
    {
        // Keeps the first instance, so a second panel in the scene does not take over the shared
        // reference.
        if(!Instance)
        {
            Instance = this;
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        SetCostText();
        CheckEquipment();
        CheckEquipAxe(PlayerInventory.current_axe_id);
    }

    void SetCostText()
    {
        // Loops over prices, not slots, so slots needs at least as many entries as prices or
        // indexing throws.
        for (int i = 0; i < prices.Length; i++)
        {
            slots[i].transform.GetChild(3).transform.GetChild(1).GetComponent<Text>().text = string.Empty + prices[i];
        }
    }

    /// <summary>
    /// Only 2 and 3 do anything; any other value, including 1, returns with nothing changed,
    /// because the first slot cannot be cleared.
    /// </summary>
    public void Clear(int sl)
    {
        if(sl == 2)
        {
            PlayerInventory.current_axe_slot2_id = 0;
            PlayerPrefs.SetInt("current_axe_slot2_id", 0);
            // A null sprite is what EquipAxe checks to find a free slot, so clearing the sprite is
            // what makes this slot reusable.
            slot2.transform.Find("Axe").GetComponent<Image>().sprite = null;
            slot2.transform.Find("Axe").GetComponent<Image>().color = Color.clear;
        } else if(sl == 3)
        {
            PlayerInventory.current_axe_slot3_id = 0;
            PlayerPrefs.SetInt("current_axe_slot3_id", 0);
            slot3.transform.Find("Axe").GetComponent<Image>().sprite = null;
            slot3.transform.Find("Axe").GetComponent<Image>().color = Color.clear;
        }
    }

    public void CheckEquipment()
    {
        Debug.Log("PlayerInventory.current_axe_slot2_id" + PlayerInventory.current_axe_slot2_id);
        // The first equip slot always shows the icon of slots[0], whatever PlayerInventory holds.
        slot1.transform.Find("Axe").GetComponent<Image>().sprite = slots[0].transform.Find("Image").GetComponent<Image>().sprite;
        slot1.transform.Find("Axe").GetComponent<Image>().color = Color.white;

        // An id of 0 means the slot is empty, so its icon is left unchanged and keeps a null
        // sprite for EquipAxe to fill.
        if (PlayerInventory.current_axe_slot2_id != 0)
        {
            slot2.transform.Find("Axe").GetComponent<Image>().sprite = slots[PlayerInventory.current_axe_slot2_id].transform.Find("Image").GetComponent<Image>().sprite;
            slot2.transform.Find("Axe").GetComponent<Image>().color = Color.white;
        }
        if (PlayerInventory.current_axe_slot3_id != 0)
        {
            slot3.transform.Find("Axe").GetComponent<Image>().sprite = slots[PlayerInventory.current_axe_slot3_id].transform.Find("Image").GetComponent<Image>().sprite;
            slot3.transform.Find("Axe").GetComponent<Image>().color = Color.white;
        }

        // An entry of 1 in PlayerInventory.axes means bought; bought slots show an "X" count and
        // turn child 4 on, the rest show only child 3.
        for (int i = 0; i < PlayerInventory.axes.Count; i++)
        {
            //1 - купленный
            if(PlayerInventory.axes[i] == 1)
            {
                slots[i].transform.Find("Count").GetComponent<Text>().text = "X" + PlayerInventory.axe_count[i]; 
                slots[i].transform.GetChild(3).gameObject.SetActive(true);
                slots[i].transform.GetChild(4).gameObject.SetActive(true);

            } else
            {
                slots[i].transform.GetChild(3).gameObject.SetActive(true);
                slots[i].transform.GetChild(4).gameObject.SetActive(false);
            }
        }
    }

    public void Buy(Button button)
    {
        // The index is the parent's name from character 5 on, and the count is the button's name
        // from character 5 on; for example, a parent name ending in "3" after five characters and
        // a button name ending in "10" buy 10 axes of index 3. A non-numeric tail makes int.Parse
        // throw.
        int btn_parent = int.Parse(button.transform.parent.name.Substring(5));
        int count = int.Parse(button.transform.name.Substring(5));
        Debug.Log("public void Buy id " + btn_parent);
        // When money is short, nothing happens and no sound or message is given.
        if (PlayerInventory.money_count >= prices[btn_parent])
        {
            BuyAxe(btn_parent, count);
        }
    }

    void BuyAxe(int id, int count)
    {
        if (GlobalVariables.sound)
            AudioSource.PlayClipAtPoint(buy_sound, Vector3.zero);

        // The text is written again after the total is updated, so what stays on screen is the
        // running total, not the bundle size.
        slots[id].transform.Find("Count").GetComponent<Text>().text = "X" + count;

        PlayerInventory.money_count -= prices[id];
        PlayerInventory.axes[id] = 1;
        // Bundles add to the stock: owning 2 and buying a bundle of 5 leaves axe_count at 7 and
        // the label at "X7".
        PlayerInventory.axe_count[id] = PlayerInventory.axe_count[id] + count;
        slots[id].transform.Find("Count").GetComponent<Text>().text = "X" + PlayerInventory.axe_count[id];

        PlayerPrefs.SetInt("axe_" + id, 1);
        PlayerPrefs.SetInt("axe_count_" + id, PlayerInventory.axe_count[id]);
        Debug.Log(PlayerInventory.axe_count[id]);
        ShopInventoryPanel.instance.UpdateInventory();

        // Equipping uses the same path as a click, so a new axe goes into a free equip slot if one
        // exists.
        EquipAxe(id);
        Debug.Log("id" + id);
    }

    //Equip axe after buy
    public void EquipAxe(int id)
    {
        //Equip on player
        if (PlayerInventory.axes[id] == 0)
        {
            // An unbought id only refreshes the player's axe from the current id; the selection
            // itself is not changed.
            equip_on_player.SpawnAxe();
            return;
        }

        CheckEquipButtons(id);

        //Check same axe
        if(PlayerInventory.current_axe_slot2_id == id || PlayerInventory.current_axe_slot3_id == id)
        {
            // An axe already in slot2 or slot3 is not added twice, and current_axe_id keeps its
            // old value.
            return;
        }

        if (slot2.transform.Find("Axe").GetComponent<Image>().sprite == null)
        {
            slot2.transform.Find("Axe").GetComponent<Image>().sprite = slots[id].transform.Find("Image").GetComponent<Image>().sprite;
            slot2.transform.Find("Axe").GetComponent<Image>().color = Color.white;
            PlayerInventory.current_axe_slot2_id = id;
            PlayerPrefs.SetInt("current_axe_slot2_id", id);
        } else if (slot3.transform.Find("Axe").GetComponent<Image>().sprite == null)
        {
            slot3.transform.Find("Axe").GetComponent<Image>().sprite = slots[id].transform.Find("Image").GetComponent<Image>().sprite;
            slot3.transform.Find("Axe").GetComponent<Image>().color = Color.white;
            PlayerInventory.current_axe_slot3_id = id;
            PlayerPrefs.SetInt("current_axe_slot3_id", id);
        } else
        {
            // Both equip slots are full, so the axe is highlighted but not equipped; Clear must
            // free a slot first.
            return;
        }

        Debug.Log("PlayerInventory.current_axe_slot2_id " + PlayerInventory.current_axe_slot2_id);
        Debug.Log("PlayerInventory.current_axe_slot3_id " + PlayerInventory.current_axe_slot3_id);
        PlayerInventory.current_axe_id = id;
        PlayerPrefs.SetInt("current_axe_id", id);
        Debug.Log("current_axe_slot2_id" + PlayerInventory.current_axe_slot2_id);
        Debug.Log("current_axe_slot3_id" + PlayerInventory.current_axe_slot3_id);
        equip_on_player.SpawnAxe();
    }

    //Equip axe
    public void EquipAxe(Button button)
    {
        // The same name parsing as Buy; the index comes from the parent's name from character 5
        // on.
        int btn_parent = int.Parse(button.transform.parent.name.Substring(5));
        if(PlayerInventory.axes[btn_parent] == 0)
        {
            equip_on_player.SpawnAxe();
            return;
        }

        //Установка зеленого цвета и установка на плеер
        CheckEquipButtons(btn_parent);

        //Check same axe
        if (PlayerInventory.current_axe_slot2_id == btn_parent || PlayerInventory.current_axe_slot3_id == btn_parent)
        {
            return;
        }

        Debug.Log("PlayerInventory.current_axe_slot2_id "+PlayerInventory.current_axe_slot2_id);
        Debug.Log("PlayerInventory.current_axe_slot3_id " + PlayerInventory.current_axe_slot3_id);
        if (slot2.transform.Find("Axe").GetComponent<Image>().sprite == null)
        {
            slot2.transform.Find("Axe").GetComponent<Image>().sprite = slots[btn_parent].transform.Find("Image").GetComponent<Image>().sprite;
            slot2.transform.Find("Axe").GetComponent<Image>().color = Color.white;
            PlayerInventory.current_axe_slot2_id = btn_parent;
            PlayerPrefs.SetInt("current_axe_slot2_id", btn_parent);
        }
        else if (slot3.transform.Find("Axe").GetComponent<Image>().sprite == null)
        {
            slot3.transform.Find("Axe").GetComponent<Image>().sprite = slots[btn_parent].transform.Find("Image").GetComponent<Image>().sprite;
            slot3.transform.Find("Axe").GetComponent<Image>().color = Color.white;
            PlayerInventory.current_axe_slot3_id = btn_parent;
            PlayerPrefs.SetInt("current_axe_slot3_id", btn_parent);
        }
        else
        {
            return;
        }
        PlayerInventory.current_axe_id = btn_parent;

        PlayerPrefs.SetInt("current_axe_id", btn_parent);
        equip_on_player.SpawnAxe();

        // The click sound plays only when an axe was actually placed in a slot, not on early
        // returns.
        if (GlobalVariables.sound)
            AudioSource.PlayClipAtPoint(button_click_sound, Vector3.zero);
    }

    //Установка зеленого цвета и установка на плеер
    void CheckEquipButtons(int id)
    {
        // Only the chosen slot gets the light green tint; other bought slots are reset to white,
        // and unbought slots keep whatever they had.
        for(int i = 0; i < slots.Length; i++)
        {
            if(i == id)
            {
                slots[id].transform.GetChild(4).gameObject.SetActive(true);
                slots[id].GetComponent<Image>().color = new Color32(189, 255, 195, 255);
            }
            else if(PlayerInventory.axes[i] == 1)
            {
                slots[i].transform.GetChild(4).gameObject.SetActive(true);
                slots[i].GetComponent<Image>().color = Color.white;
            }
        }
    }

    /// <summary>
    /// Runs at Start with the saved id; if that axe is not owned, its slot is still highlighted,
    /// but the saved current id falls back to 0.
    /// </summary>
    void CheckEquipAxe(int id)
    {
        if (PlayerInventory.axes[id] == 0)
        {
            CheckEquipButtons(id);
            PlayerInventory.current_axe_id = 0;
            PlayerPrefs.SetInt("current_axe_id", 0);
        }
        else
        {
            EquipAxe(id);
        }
    }

    void CheckLock_kills()
    {
        // Each threshold is checked against the single best score; for example, a best score of 40
        // against targets 25 and 100 unlocks entry 0 and locks entry 1.
        for(int i = 0; i < target_bestscore_values.Length; i++)
        {
            if(Player_statistics.best_score >= target_bestscore_values[i])
            {
                UnLock_best_score(i);
            } else
            {
                Lock_best_score(i);
            }
        }
    }

    void Lock_best_score(int id)
    {
        lock_bestscore_slots[id].transform.GetChild(6).gameObject.SetActive(true);
        lock_bestscore_slots[id].transform.GetChild(5).gameObject.SetActive(true);
        // For a best score of 40 and a target of 100, this shows "Best score: 40/100".
        lock_bestscore_slots[id].transform.GetChild(5).GetComponent<Text>().text = "Best score: "+ Player_statistics.best_score + "/" + target_bestscore_values[id];
        lock_bestscore_slots[id].transform.GetChild(2).gameObject.SetActive(false);
        lock_bestscore_slots[id].transform.GetChild(3).gameObject.SetActive(false);
    }

    void UnLock_best_score(int id)
    {
        // Only the lock children 6 and 5 are hidden here; children 2 and 3, turned off by
        // Lock_best_score, are left as they are.
        lock_bestscore_slots[id].transform.GetChild(6).gameObject.SetActive(false);
        lock_bestscore_slots[id].transform.GetChild(5).gameObject.SetActive(false);
    }
}
