/*
 * The platform an enemy stands on. When the enemy dies, E_dead calls DestroyAfterTime and the
 * platform is removed 4 seconds later, the same delay E_dead.DestroyAfterTime gives the enemy.
 */
using UnityEngine;

public class EnemyPlatform : MonoBehaviour
{
    public void DestroyAfterTime()
    {
        Destroy(gameObject, 4);
    }
}
