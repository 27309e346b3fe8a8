/*
 * Places on the enemies' side of the field (x from 0 to 14, as FlyingEnemy_1 uses).
 * GetTeleportPosForMage moves the mage to a random x in the other half of that side, at the
 * same height, so a teleport always takes it well away from where it stood.
 */
using UnityEngine;

public static class SpawnPosition
{
    const float min_x = 0f;
    const float max_x = 14f;

    public static Vector2 GetTeleportPosForMage(Vector3 current_pos)
    {
        float middle_x = (min_x + max_x) / 2;
        float new_x;
        if (current_pos.x > middle_x)
            new_x = Random.Range(min_x, middle_x);
        else
            new_x = Random.Range(middle_x, max_x);

        return new Vector2(new_x, current_pos.y);
    }
}
