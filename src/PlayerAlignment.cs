/*
 * On screens wider than 1.37:1 (16:9 is 1.78), places the object 9.7 units right of the camera's
 * left edge at y -9.74, flipping v.x's sign if that lands at positive x.
 */
using UnityEngine;

public class PlayerAlignment : MonoBehaviour
{
    void Awake()
    {
        float aspect = (float)Screen.width / (float)Screen.height;
        if (aspect > 1.37f)
        {
            Vector2 v = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));
            transform.position = new Vector2(v.x + 9.7f, -9.74f);

            if (transform.position.x > 0f)
            {
                transform.position = new Vector2(-v.x + 9.7f, -9.74f);
            }

        }
    }


    void Start()
    {

    }
}
