/*
 * Player-two copy of the arrow slot display: it is hidden at count zero, otherwise it shows the
 * current weapon's sprite and the count. Its field named currentWeaponOnePlayer holds a
 * Current_Weapon_Player_Two_K. Instance is assigned in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class Weapons_Slots_K_Two_Player : MonoBehaviour
{

    public static Weapons_Slots_K_Two_Player Instance;
    public Sprite[] spr;
    public Current_Weapon_Player_Two_K currentWeaponOnePlayer;

    public GameObject ArrowSLot;
    public Text countArrow;

    // Use this for initialization
    void Start()
    {
        Instance = this;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void RefreshArrow(int count)
    {
        if (count == 0)
        {
            ArrowSLot.SetActive(false);
            return;
        }
        ArrowSLot.SetActive(true);
        //Find in array;
        ArrowSLot.transform.GetComponent<Image>().sprite = spr[currentWeaponOnePlayer.current_weapon_id];
        countArrow.text = count.ToString();

    }
}
