/*
 * level1's enemies, one after another. Start brings the first of enemies; each death that
 * E_dead.OnEnemyDead reports brings the next, round the list again after the last. A swordsman
 * (whose removal raises no OnEnemyDead) or a flyer (which never dies) comes beside the next enemy.
 */
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public GameObject[] enemies;
    int next_enemy;

    void OnEnable()
    {
        E_dead.OnEnemyDead += SpawnEnemy;
    }

    void OnDisable()
    {
        E_dead.OnEnemyDead -= SpawnEnemy;
    }

    void Start()
    {
        SpawnEnemy();
    }

    void SpawnEnemy()
    {
        E_hp enemy = Instantiate(enemies[next_enemy++ % enemies.Length]).GetComponent<E_hp>();
        if (enemy == null || enemy.enemy_type == E_hp.types_of_enemies.swordsman)
            SpawnEnemy();
    }
}
