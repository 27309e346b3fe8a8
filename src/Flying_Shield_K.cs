/*
 * Spins the object around its z axis every frame. A right mouse click reverses the spin and
 * multiplies the speed by accelerate_rate for accelerate_duraction seconds; further clicks are
 * ignored until reload_time has passed. With speed 90 and rate 2, for example, a click gives -180,
 * which falls back to -90.
 */
using UnityEngine;
using DG.Tweening;

public class Flying_Shield_K : MonoBehaviour
{
    public float rotation_speed;
    public float accelerate_rate;
    public float accelerate_duraction;
    public float reload_time;
    public bool is_active;

    public float time;


    void Start()
    {
        is_active = true;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(1))
        {
            ChangeDirection();
        }
        transform.Rotate(Vector3.forward * rotation_speed * Time.deltaTime);
    }

    public void ChangeDirection()
    {
        if (!is_active) { return; }
        is_active = false;
        rotation_speed *= -1;
        AccelerateRotation();
    }

    void AccelerateRotation()
    {
        rotation_speed *= accelerate_rate;

        // Dividing by the same rate returns the magnitude to normal and keeps the new direction.
        DOVirtual.DelayedCall(accelerate_duraction, () => { rotation_speed /= accelerate_rate; });

        DOVirtual.DelayedCall(reload_time, () => { is_active = true; });
    }
}
