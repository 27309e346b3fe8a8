/*
 * Spawns the two local players, each through its own coroutine after a delay, and stops spawning
 * once Multi_Score_Conroller reports the game is over. Both coroutines increment one shared
 * counter. From the seventh spawn on, a coin flip either marks the new player as a block level and
 * places a random block prefab, or tweens the player to a random height and removes any current
 * block. Start spawns both players at once, and later respawns default to a one second delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Multi_Spawn_Controller : MonoBehaviour
{
    public static Multi_Spawn_Controller Instance;
    public GameObject Player_One;
    public GameObject Player_Two;

    public GameObject[] blocks;
    GameObject block;
    /// <summary>
    /// Shared by both players and incremented before the delay, so Start's two calls bring it to 2
    /// and the block chance first applies on the seventh spawn overall.
    /// </summary>
    int countSpawn;

    public delegate void Spawn();
    /// <summary>
    /// Raised from SpawnBlock just before a new block prefab is created.
    /// </summary>
    public static event Spawn SpawnBlocked;

    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        SpawnOne(0);
        SpawnTwo(0);

    }
    public void SpawnOne(float timeDelay = 1)
    {
        StartCoroutine(RespawnOnePlayer(timeDelay));
    }
    public void SpawnTwo(float timeDelay = 1)
    {
        StartCoroutine(RespawnTwoPlayer(timeDelay));
    }
    public IEnumerator RespawnOnePlayer(float timeDelay)
    {
        countSpawn += 1;
        yield return new WaitForSeconds(timeDelay);

        if (!Multi_Score_Conroller.Instance.over_Game)
        {
            // The integer overload of Random.Range excludes its maximum, so x falls in -21..-12.
            GameObject spawnOnePlayer = Instantiate(Player_One, new Vector2(Random.Range(-21, -11), -21), Quaternion.identity);

            if (Random.value <= 0.5f && countSpawn >= 7)
            {
                spawnOnePlayer.GetComponent<AimingVikingsPlayerOne>().IsBlockLevel = true;
                SpawnBlock();
            }
            else
            {
                SetNewPosition(spawnOnePlayer, 1);
            }

        }
    }
    public IEnumerator RespawnTwoPlayer(float timeDelay)
    {
        countSpawn += 1;
        yield return new WaitForSeconds(timeDelay);

        if (!Multi_Score_Conroller.Instance.over_Game)
        {
            GameObject spawnsecondplayer = Instantiate(Player_Two, new Vector2(Random.Range(21, 11), -21), Quaternion.identity);

            if (Random.value <= 0.5f && countSpawn >= 7)
            {
                spawnsecondplayer.GetComponent<AimingVikingsPlayerTwo>().IsBlockLevel = true;
                SpawnBlock();
            }
            else
            {
                SetNewPosition(spawnsecondplayer, 2);
            }

        }
    }

    public void SpawnBlock()
    {
        if (block != null)
            Destroy(block);
        SpawnBlocked();
        // Only one block exists at a time: the previous one is destroyed first, and the new block
        // always sits at (0, -17.35).
        block = Instantiate(blocks[Random.Range(0, blocks.Length)], new Vector2(0, -17.35f), Quaternion.identity);
    }

    public void SetNewPosition(GameObject gm, int player)
    {
        if (block != null)
            Destroy(block);
        // Integer range, so the target y is -13..5, reached over half a second. The player
        // argument does not affect the move.
        gm.transform.DOMoveY(Random.Range(-13, 6), 0.5f);
    }
}
