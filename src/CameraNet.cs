/*
 * On every instance but the server, flips the main camera's view (once, however often the player
 * respawns) and this object's vertical scale.
 */
using UnityEngine;
using UnityEngine.Networking;

public class CameraNet : NetworkBehaviour
{
    void Start()
    {
        if (!isServer)
        {
            Camera.main.orthographicSize = -Mathf.Abs(Camera.main.orthographicSize);
            transform.localScale = new Vector2(1, -1);
        }
    }
    void Update()
    {

    }
}
