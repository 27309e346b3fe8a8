/*
 * Shows player one's arrow slot. The slot is hidden when the count is zero; otherwise it shows the
 * sprite for the current weapon id along with the count. Instance is assigned in Start, so calls
 * made before then find it null.
 */
using UnityEngine;
using UnityEngine.UI;

public class Weapons_Slots_K_One_Player : MonoBehaviour {

    public static Weapons_Slots_K_One_Player Instance;
    public Sprite[] spr;
    public Current_Weapon_Player_One_K currentWeaponOnePlayer;

    public GameObject ArrowSLot;
    public Text countArrow;

    // Use this for initialization
    void Start () {
        Instance = this;
    }
	
	// Update is called once per frame
	void Update () {
	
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
