/*
 * Networked behaviour that stores itself as the static Instance on Start. Its serialization
 * overrides write and read nothing.
 */
using UnityEngine;
using UnityEngine.Networking;


public class Multiplayer_Spawner : NetworkBehaviour {

    public static Multiplayer_Spawner Instance;
	// Use this for initialization
	void Start ()
    {
        Instance = this;
	}

    void UNetVersion()
    {

    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        bool wrote = false;

        // Returning false reports to UNet that no data was written.
        return wrote;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }
}
