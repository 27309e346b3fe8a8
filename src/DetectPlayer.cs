/*
 * Returns the player id stored in IdPlayer on this object.
 */
using UnityEngine;

public class DetectPlayer : MonoBehaviour
{
    public int IdPlayer;

    public int Player()
    {
        return IdPlayer;//Определение игрока по его ID
    }
}
