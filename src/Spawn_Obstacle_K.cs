/*
 * Swaps the current obstacle for a random prefab each time the players' combined score reaches a
 * multiple of ten.
 */
using UnityEngine;

public class Spawn_Obstacle_K : MonoBehaviour {

    public static Spawn_Obstacle_K Instance { get; set; }


    public GameObject[] Obstacles;
    public int allScore;

    public GameObject LastObstacle;
	// Use this for initialization
	void Start () {
        Instance = this;
	}
	
	public void SpawnObstacles(int[] scoresPlayer)
    {
        allScore = scoresPlayer[0] + scoresPlayer[1];
        // Totals of 10, 20, 30 and so on trigger a swap, e.g. scores 4 and 6; a total of 0 also
        // passes. Random.Range(0, 13) picks an index from 0 to 12, so Obstacles needs at least 13
        // entries.
        if (allScore % 10 == 0)
        {
            Destroy(LastObstacle);
            int value = Random.Range(0, 13);
            LastObstacle = Instantiate(Obstacles[value]);
        }

    }
}
