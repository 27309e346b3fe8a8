/*
 * Shows the player's coin total in the shop and saves it to PlayerPrefs under money_count whenever
 * it changes. Awake publishes the static instance that ArrowPanel calls after a purchase. Start
 * clamps a negative total to 0 before showing it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopInventoryPanel : MonoBehaviour
{
    //Inventory Panel
    [Header("Coins count")]
    public Text money_count_text;

    public static ShopInventoryPanel instance { get; private set; }

    void Awake()
	{
        instance = this;
    }

    void Start ()
	{
        LoadInventory();
    }

    private void LoadInventory()
    {
        if (PlayerInventory.money_count < 0)
        {
            PlayerInventory.money_count = 0;
            PlayerPrefs.SetInt("money_count", 0);
        }

        money_count_text.text = "" + PlayerInventory.money_count;
    }

    public void UpdateInventory()
    {
        money_count_text.text = "" + PlayerInventory.money_count;
        SaveInventory();
    }

    /// <summary>
    /// Adds coin, 1000 by default, then updates the label and saves at once.
    /// </summary>
    public void AddCoins(int coin = 1000)
    {
        PlayerInventory.money_count = PlayerInventory.money_count + coin;
        money_count_text.text = "" + PlayerInventory.money_count;
        SaveCoinsCount();
    }

    //Save Panel
    public void SaveInventory()
    {
        SaveCoinsCount();
    }

    private void SaveCoinsCount()
    {
        PlayerPrefs.SetInt("money_count", PlayerInventory.money_count);
    }
}
