/*
 * Respawns the archers of the local duel. OnePLayer and TwoPlayer hold each side's current archer:
 * the scene gives the first pair, and every respawned archer hands itself over from E_HP_K.
 * SpawnPlayer("one"|"two") puts a new archer from that side's prefab where the dead one stood,
 * a second later.
 */
using System.Collections;
using UnityEngine;

public class Player_Spawner_K : MonoBehaviour
{
    public static Player_Spawner_K Instance;

    public E_HP_K OnePLayer;
    public E_HP_K TwoPlayer;

    public GameObject player_one_prefab;
    public GameObject player_two_prefab;

    void Awake()
    {
        Instance = this;
    }

    public void SpawnPlayer(string player)
    {
        if (player == "one")
        {
            StartCoroutine(RespawnPlayer(player_one_prefab, OnePLayer.transform.position, OnePLayer.transform.rotation));
        }
        else if (player == "two")
        {
            StartCoroutine(RespawnPlayer(player_two_prefab, TwoPlayer.transform.position, TwoPlayer.transform.rotation));
        }
    }

    IEnumerator RespawnPlayer(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        yield return new WaitForSeconds(1f);
        Instantiate(prefab, position, rotation);
    }
}
