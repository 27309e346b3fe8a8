/*
 * On every instance but the server, flips the main camera's view and this object's vertical scale.
 */
using UnityEngine;
using UnityEngine.Networking;

public class CameraNet : NetworkBehaviour
{
    void Start()
    {
        if (!isServer)
        {
            Camera.main.orthographicSize *= -1;
            transform.localScale = new Vector2(1, -1);
        }
    }
    void Update()
    {

    }
}
