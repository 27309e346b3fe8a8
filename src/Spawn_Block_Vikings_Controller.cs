/*
 * Activates the blocks array one element at a time, 0.05 s apart; with ten blocks the last one
 * appears 0.45 s after Start.
 */
using UnityEngine;
using System.Collections;

public class Spawn_Block_Vikings_Controller : MonoBehaviour {

    public GameObject[] blocks;
    void Start() {
        StartCoroutine(Spawn());
    }

    public IEnumerator Spawn()
    {
        for (var i = 0; i < blocks.Length; i++)
        {
            blocks[i].SetActive(true);
            yield return new WaitForSeconds(0.05f);
        }
    }
}
