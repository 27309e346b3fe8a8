/*
 * The fire mage's eyes. Every frame it looks along a line in front of the mage (start_offset to
 * end_offset from the mage's position) for the player's arrows (tag "Arrow"). When arrows
 * first cross it, the mage raises its shield, or teleports if the shield did not come up
 * (E_mageAttack.UseShield / UseTeleport check their own reloads). SetProtectValues says which of
 * the two the mage may use; SetStartAndEndPos moves the line along after a teleport.
 */
using UnityEngine;

public class E_ArrowDetector : MonoBehaviour
{
    public E_mageAttack mage;
    public Vector2 start_offset;
    public Vector2 end_offset;

    Vector2 start_pos;
    Vector2 end_pos;
    bool use_shield;
    bool use_teleport;
    bool arrow_is_seen;

    void Start()
    {
        SetStartAndEndPos();
    }

    public void SetProtectValues(bool useShield, bool useTeleport)
    {
        use_shield = useShield;
        use_teleport = useTeleport;
    }

    public void SetStartAndEndPos()
    {
        start_pos = (Vector2)mage.transform.position + start_offset;
        end_pos = (Vector2)mage.transform.position + end_offset;
    }

    void Update()
    {
        if (!use_shield && !use_teleport)
            return;

        bool arrow_on_line = false;
        RaycastHit2D[] hits = Physics2D.LinecastAll(start_pos, end_pos);
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider.tag == "Arrow")
            {
                arrow_on_line = true;
                break;
            }
        }

        //  One reaction per volley, not one per frame or per arrow
        if (arrow_on_line && !arrow_is_seen)
        {
            if (use_shield)
                mage.UseShield();
            if (use_teleport)
                mage.UseTeleport();
        }
        arrow_is_seen = arrow_on_line;
    }
}
