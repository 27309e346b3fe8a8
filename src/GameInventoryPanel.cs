/*
 * Keeps the coins earned in one play session, shows them in a label and merges them into the saved
 * total in PlayerInventory.money_count and PlayerPrefs. The session count is stored as money_count
 * plus a random negative money_count_offset, so every read, save and display uses their sum.
 * Weapon and arrow calls go straight to PlayerWeapons.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameInventoryPanel : MonoBehaviour
{
    public static GameInventoryPanel instance { get; private set; }

    void Awake()
    {
        instance = this;
    }

    [Header("Coins count")]
    public Text money_count_text;
    public PlayerWeapons player_weapons;

    public int money_count = 0;
    public int money_count_offset;

    void Start()
    {
        LoadInventory();    
    }

    void LoadInventory()
    {
        // The int Random.Range excludes its top, so the offset is -100 to -11; with -37,
        // money_count starts at 37 and the shown sum at 0, and AddCoins(5) makes it 42, shown as
        // 5.
        money_count_offset = Random.Range(-100, -10);
        money_count = -money_count_offset;
        if (PlayerInventory.money_count < 0)
        {
            PlayerInventory.money_count = 0;
            PlayerPrefs.SetInt("money_count", 0);
        }
        money_count_text.text = "" + (money_count + money_count_offset);
    }

    public void UpdateInventory()
    {
        money_count_text.text = "" + (money_count + money_count_offset);
    }

    public void AddCoins(int count)
    {
        FloatingTextController.FloatingMoneyText("+" + count);
        money_count += count;
        UpdateInventory();
    }

    public void SaveInventory()
    {
        SaveCoinsCount();
        player_weapons.SaveWeapons();
    }

    public void SaveCoinsCount()
    {
        // Skipped when the session sum is zero, so nothing is written.
        if (money_count + money_count_offset != 0) {
            PlayerInventory.money_count += money_count + money_count_offset;
            PlayerPrefs.SetInt("money_count", PlayerInventory.money_count);
        }
    }

    public void SpendArrow(int arrow_id)
    {
        player_weapons.SpendArrow(arrow_id);
    }

    public void AddBonusArrowsFromHelmet()
    {
        player_weapons.AddBonusArrowsFromHelmet();
    }

    public void AddBonusArrows()
    {
        player_weapons.AddBonusArrows();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void DoubleCoins() {
        Player_statistics.AddTotalMoney(instance.money_count + instance.money_count_offset);
        PlayerInventory.money_count += money_count + money_count_offset;
        PlayerPrefs.SetInt("money_count", PlayerInventory.money_count);
        // Adds the session sum to itself, doubling it: a sum of 10 becomes 20.
        money_count += money_count + money_count_offset;
    }

    public void GiveReward(int count) {
        Player_statistics.AddTotalMoney(count);
        PlayerInventory.money_count += count;
        PlayerPrefs.SetInt("money_count", PlayerInventory.money_count);
        money_count += count;
    }
}
