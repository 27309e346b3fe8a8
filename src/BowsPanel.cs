/*
 * Runs the bow shop panel: it shows prices, buys bows one at a time, and keeps a single current
 * bow. Start fills price texts, shows bought or unbought state from PlayerInventory.bows,
 * re-applies the saved bow, and locks entries whose best-score target has not been reached. Buying
 * and equipping write to both PlayerInventory and PlayerPrefs, then ask EquipOnPlayer to redraw
 * the bow sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class BowsPanel : MonoBehaviour
{
    public EquipOnPlayer equip_on_player;
    public GameObject[] slots;
    public int[] prices;

    [Header("Kills_lock")]
    public GameObject[] lock_bestscore_slots;
    public int[] target_bestscore_values;

    [Header("Sounds")]
    public AudioClip buy_sound;
    public AudioClip button_click_sound;

    // Start is called before the first frame update
    void Start()
    {
        SetCostText();
        CheckEquipment();
        
        CheckEquipBow(PlayerInventory.current_bow_id);
        CheckLock_kills();
    }

    void SetCostText()
    {
        for (int i = 0; i < prices.Length; i++)
        {
            slots[i].transform.GetChild(3).transform.GetChild(1).GetComponent<Text>().text = string.Empty + prices[i];
        }
    }



    void CheckEquipment()
    {
        // An entry of 1 in PlayerInventory.bows means bought: child 3 is hidden and child 4 is
        // shown; otherwise it is the reverse.
        for (int i = 0; i < PlayerInventory.bows.Count; i++)
        {
            //Куплен
            if (PlayerInventory.bows[i] == 1)
            {
                slots[i].transform.GetChild(3).gameObject.SetActive(false);
                slots[i].transform.GetChild(4).gameObject.SetActive(true);
            }
            else //не куплен
                {
                slots[i].transform.GetChild(3).gameObject.SetActive(true);
                slots[i].transform.GetChild(4).gameObject.SetActive(false);
            }
        }
    }

    public void Buy(Button button)
    {
        // The bow index is the parent's name from character 5 on; int.Parse throws if that tail is
        // not a number.
        int btn_parent = int.Parse(button.transform.parent.name.Substring(5));

        // If money is short, the method returns silently, with no sound and no state change.
        if (PlayerInventory.money_count >= prices[btn_parent])
        {
            BuyBow(btn_parent);
        }
    }

    void BuyBow(int id)
    {
        if (GlobalVariables.sound)
            AudioSource.PlayClipAtPoint(buy_sound, Vector3.zero);

        PlayerInventory.money_count -= prices[id];
        PlayerInventory.bows[id] = 1;

        PlayerPrefs.SetInt("bow_" + id, 1);

        // Changes the slot to its bought look right away, so Start does not have to run again.
        slots[id].transform.GetChild(3).gameObject.SetActive(false);
        slots[id].transform.GetChild(4).gameObject.SetActive(true);

        ShopInventoryPanel.instance.UpdateInventory();

        //Выедать оружие
        EquipBow(id);
    }

    public void EquipBow(int id)
    {
        // An unbought id only redraws the sprite of the bow that is already current.
        if(PlayerInventory.bows[id] == 0)
        {
            equip_on_player.SpawnBow();
            return;
        }
        CheckEquipButtons(id);
        // Unlike axes, there is just one bow slot, so equipping always replaces the current bow.
        PlayerInventory.current_bow_id = id;
        PlayerPrefs.SetInt("current_bow_id", id);
        equip_on_player.SpawnBow();
    }

    public void EquipBow(Button button)
    {
        int btn_parent = int.Parse(button.transform.parent.name.Substring(5));
        if (PlayerInventory.bows[btn_parent] == 0)
        {
            equip_on_player.SpawnBow();
            return;
        }

        //Установка зеленого цвета
        CheckEquipButtons(btn_parent);
        PlayerInventory.current_bow_id = btn_parent;

        PlayerPrefs.SetInt("current_bow_id", btn_parent);
        equip_on_player.SpawnBow();

        // The click sound plays only after a successful equip, not when the bow is unbought.
        if (GlobalVariables.sound)
            AudioSource.PlayClipAtPoint(button_click_sound, Vector3.zero);

    }

    //Установка зеленого цвета
    void CheckEquipButtons(int id)
    {
        for (int i = 0; i < slots.Length; i++)
        {
            if (i == id)
            {
                // Here, unlike the axe panel, the chosen slot hides child 4 and other bought slots
                // show it, so a slot's child 4 is on only when that slot is not equipped.
                slots[id].transform.GetChild(4).gameObject.SetActive(false);
                slots[id].GetComponent<Image>().color = new Color32(189, 255, 195, 255);
            }
            else if (PlayerInventory.bows[i] == 1)
            {
                slots[i].transform.GetChild(4).gameObject.SetActive(true);
                slots[i].GetComponent<Image>().color = Color.white;
            }
        }
    }
    void CheckEquipBow(int id)
    {
        // If the saved bow is not owned, slot 0 is highlighted and the current id resets to 0; the
        // sprite is left as it was.
        if (PlayerInventory.bows[id] == 0)
        {
            CheckEquipButtons(0);
            PlayerInventory.current_bow_id = 0;
            PlayerPrefs.SetInt("current_bow_id", 0);
        }
        else
        {
            EquipBow(id);
        }
    }

    void CheckLock_kills()
    {
        // The same threshold check as in the axe panel: best_score at or above
        // target_bestscore_values[i] unlocks lock_bestscore_slots[i].
        for (int i = 0; i < target_bestscore_values.Length; i++)
        {
            if (Player_statistics.best_score >= target_bestscore_values[i])
            {
                UnLock_best_score(i);
            }
            else
            {
                Lock_best_score(i);
            }
        }
    }

    void Lock_best_score(int id)
    {
        lock_bestscore_slots[id].transform.GetChild(6).gameObject.SetActive(true);
        lock_bestscore_slots[id].transform.GetChild(5).gameObject.SetActive(true);
        lock_bestscore_slots[id].transform.GetChild(5).GetComponent<Text>().text = "Best score: " + Player_statistics.best_score + "/" + target_bestscore_values[id];
        lock_bestscore_slots[id].transform.GetChild(2).gameObject.SetActive(false);
        lock_bestscore_slots[id].transform.GetChild(3).gameObject.SetActive(false);
    }

    void UnLock_best_score(int id)
    {
        lock_bestscore_slots[id].transform.GetChild(6).gameObject.SetActive(false);
        lock_bestscore_slots[id].transform.GetChild(5).gameObject.SetActive(false);
    }
}
