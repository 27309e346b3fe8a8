/*
 * Holds one drifting cloud's speed, object and follower, editable in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class Cloud
{
    public float m_MoveSpeed;
    public GameObject m_Cloud;
    public GameObject m_CloudFollower;
}
