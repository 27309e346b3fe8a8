/*
 * Carries a single Vector3, syncPos, across the network under dirty bit 1. The NetworksyncPos
 * setter marks the bit through SetSyncVar. OnSerialize writes either the bare value for a full
 * state, or the dirty mask followed by the value when bit 1 is set. OnDeserialize reads in the
 * same order.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class SyncAxe : NetworkBehaviour {
    [SerializeField] private Transform myTransform;

    [SerializeField] float lertRate;

    [SyncVar]
    Vector3 syncPos;

    void UNetVersion()
    {
        
    }

    public Vector3 NetworksyncPos
    {
        get {return syncPos; }
        set {SetSyncVar(value, ref syncPos, 1u); }
    }

    /// <summary>
    /// Returns true only for a full state or when bit 1 is dirty; otherwise it still writes the
    /// zero-bit mask so the reader finds one.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if(forceAll)
        {
            writer.Write(syncPos);
            return true;
        }
        bool wroteMask = false;
        if((syncVarDirtyBits& 1u) != 0u)
        {
            if (!wroteMask)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                wroteMask = true;
            }
            writer.Write(syncPos);
        }
        if (!wroteMask)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return wroteMask;

    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if(initialState)
        {
            syncPos = reader.ReadVector3();
            return;
        }
        // The mask is read first because the writer puts it ahead of the value in every
        // non-initial update.
        int dirtyMask = (int)reader.ReadPackedUInt32();
        if((dirtyMask &1) != 0)
        {
            syncPos = reader.ReadVector3();
        }
    }
}
