using UnityEngine;

// The main menu's background duel: ME_Spawner brings an AI archer to each side (ME_Aiming), they shoot each other
// (ME_Arrow, ME_CriticalPoint, ME_HP), the dead fall through the ground (ME_Enemy_Destroyer) and come back; arrows that
// leave are dropped (ME_Destroyer).
public static partial class Host
{
    static partial void BuildMenuDuel()
    {
        GameObject arrow = Engine.Asset(MenuArrow);
        ME_Spawner spawner = Add<ME_Spawner>("ME_Spawner");
        spawner.enemies = new[] { Engine.Asset(() => MenuArcher(1f, arrow)), Engine.Asset(() => MenuArcher(-1f, arrow)) };

        TriggerShape("Ground", null, new Vector2(0f, -12f), new Vector2(80f, 1f)).tag = "Ground";
        TriggerShape("Bounds", null, new Vector2(0f, -40f), new Vector2(200f, 2f)).AddComponent<ME_Destroyer>();
        TriggerShape("EnemyDestroyer", null, new Vector2(0f, -30f), new Vector2(200f, 2f));
    }

    /// <summary>A trigger box (or circle, given a radius) at a local place.</summary>
    static GameObject TriggerShape(string name, Transform parent, Vector2 at, Vector2 size, float radius = 0f, params System.Type[] components)
    {
        GameObject go = Go(name, parent, components);
        go.transform.localPosition = at;
        if (radius > 0f) go.AddComponent<CircleCollider2D>().radius = radius;
        else go.AddComponent<BoxCollider2D>().size = size;
        go.GetComponent<Collider2D>().isTrigger = true;
        return go;
    }

    /// <summary>A kinematic body, as a ragdoll's parts are until death.</summary>
    static Rigidbody2D KinematicPart(GameObject go)
    {
        Rigidbody2D body = go.GetComponent<Rigidbody2D>() ?? go.AddComponent<Rigidbody2D>();
        body.isKinematic = true;
        return body;
    }

    static GameObject ParticlePrefab(string name)
    {
        return Engine.Asset(() => Go(name, null, typeof(ParticleSystem), typeof(ParticleController)));
    }

    static AudioClip[] OneClip() { return new[] { new AudioClip() }; }

    // The archer's arrow: the blade's trigger (tag Arrow) is ahead of the body, the point at the tip.
    static GameObject MenuArrow()
    {
        ME_Arrow arrow = Add<ME_Arrow>("ME_Arrow");
        arrow.bulletRigidbody = arrow.gameObject.AddComponent<Rigidbody2D>();
        arrow.bulletRigidbody.mass = 3.9f;
        arrow.isFollowTrajectory = true;
        GameObject blade = TriggerShape("blade", arrow.transform, new Vector2(0.6f, 0f), new Vector2(0.4f, 0.1f), 0f, typeof(SpriteRenderer));
        blade.tag = "Arrow";
        arrow.blade = blade.transform;
        arrow.blade_spr_rnd = blade.GetComponent<SpriteRenderer>();
        arrow.point = Go("point", arrow.transform).transform;
        arrow.point.localPosition = new Vector2(0.9f, 0f);
        arrow.mini_explosion = ParticlePrefab("mini_explosion");
        return arrow.gameObject;
    }

    // An archer facing right (side 1) or left (-1): body and head are the hit zones, the arm, bow and held arrow aim.
    static GameObject MenuArcher(float side, GameObject bullet)
    {
        ME_Aiming aiming = Add<ME_Aiming>(side > 0f ? "ME_Archer_Left" : "ME_Archer_Right");
        ME_HP hp = aiming.gameObject.AddComponent<ME_HP>();
        hp.enemy_aiming = aiming;
        hp.hp = 100f;
        hp.head_shot_sound = new AudioClip();
        hp.impact_sounds = hp.dead_sounds = aiming.lunching_arrow_sound = OneClip();
        GameObject body = TriggerShape("body", aiming.transform, Vector2.zero, new Vector2(1.6f, 3f), 0f, typeof(ME_CriticalPoint), typeof(ME_Enemy_Destroyer));
        GameObject head = TriggerShape("head", body.transform, new Vector2(0f, 2f), Vector2.zero, 0.5f, typeof(ME_CriticalPoint));
        foreach (GameObject part in new[] { body, head })
        {
            part.tag = "Enemy";
            KinematicPart(part);
            ME_CriticalPoint point = part.GetComponent<ME_CriticalPoint>();
            point.hp = hp;
            point.damage = 100f;
            point.sound_type = part == head ? 1 : 2;
            point.blood_particle = ParticlePrefab("blood");
        }
        hp.body_rgd = body.GetComponent<Rigidbody2D>();
        aiming.head = head.transform;
        aiming.R_arm = Go("R_arm", body.transform).transform;
        aiming.R_arm_part = Go("R_arm_part", aiming.R_arm, typeof(SpriteRenderer), typeof(HingeJoint2D)).transform;
        aiming.R_arm_part.GetComponent<HingeJoint2D>().enabled = false;
        aiming.R_arm_spr_rnd = aiming.R_arm_part.GetComponent<SpriteRenderer>();
        aiming.L_arm = Go("L_arm", body.transform).transform;
        aiming.L_arm_part = Go("L_arm_part", aiming.L_arm).transform;
        aiming.bow = Go("bow", aiming.L_arm_part, typeof(LineRenderer)).transform;
        aiming.bow_point = Go("bow_point", aiming.bow).transform;
        aiming.bowstring = aiming.bow.GetComponent<LineRenderer>();
        aiming.arrow = Go("arrow", aiming.transform);
        aiming.arrow.transform.localPosition = new Vector2(1.5f * side, 0.5f);
        aiming.arrow.transform.localRotation = Quaternion.Euler(0f, 0f, side > 0f ? 0f : 180f);
        foreach (Transform t in new[] { aiming.R_arm_part, aiming.L_arm_part, aiming.bow, aiming.arrow.transform }) KinematicPart(t.gameObject);
        aiming.bullet = bullet;
        return aiming.gameObject;
    }
}
