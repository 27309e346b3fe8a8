/*
 * Registers this player's energy, flying and bow shield objects with Bonus_K, in the player-one or
 * player-two slots depending on which aiming component sits on the same object.
 */
using UnityEngine;
using DG.Tweening;

public class Shield_Translator_K : MonoBehaviour {

    public GameObject Energy_Shield;
    public GameObject FLying_Shield;
    public GameObject Bow_Shield;
    // Use this for initialization
    void Start () {
        // Registration runs 0.5 s after Start, not in Start itself; an object with neither aiming
        // component registers nothing, and one with both fills only the player-one slots.
        DOVirtual.DelayedCall(0.5f, () =>
       {
           if(transform.GetComponent<Player_Aiming_K>())
           {
               Bonus_K.Instance.energy_shield_One_Player = Energy_Shield;
               Bonus_K.Instance.flying_shield_One_Player= FLying_Shield;
               Bonus_K.Instance.bow_shield_One_Player = Bow_Shield;
           }
           else if(transform.GetComponent<Player_Two_Aiming_K>())
           {
               Bonus_K.Instance.energy_shield_Two_Player = Energy_Shield;
               Bonus_K.Instance.flying_shield_Two_Player = FLying_Shield;
               Bonus_K.Instance.bow_shield_Two_Player = Bow_Shield;
           }

       });
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
