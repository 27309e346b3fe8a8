/*
 * Synchronizes a thrown axe's launch force and owner id. The server calls SetForce and
 * SetPlayerId, which store the values as sync vars (bit 1 for force, bit 2 for playerId) and apply
 * them locally right away. Clients receive them through OnDeserialize and apply them in Start,
 * mirroring axes that spawn on the right half of the scene. Every peer destroys the axe 8 seconds
 * after its Start.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class SynchronizationDataAxe : NetworkBehaviour
{
    [SyncVar]
    int playerId; // номер игрока
    [SyncVar]
    Vector2 force;

    public AxeController_Net axeController;

    void Start()
    {



        // если объект на сервере, то он получает подтверждение о полете на клиенте
        if (!isServer)
        {            
            AddingForce(); //Прибавление силы на клинте
            AddingPlayerId();
            // A positive x means the axe starts on the right side, so its sprite is flipped by the
            // negative x scale and angleBlade is negated, e.g. 30 becomes -30. Assigning a Vector2
            // also sets the scale's z to 0.
            if (transform.position.x > 0f)
            {
                transform.localScale = new Vector2(-1f, 1f);
                axeController.angleBlade *= -1f;
            }
        }
        
        //Уничтожение объекта
        Destroy(gameObject, 8);


    }
    public void AddingForce()
    {
        GetComponent<Rigidbody2D>().AddForce(force);		
    }
    public void AddingPlayerId()
    {
        // GetComponentInChildren also searches this object itself, so the controller may sit on
        // the axe or on a child.
        GetComponentInChildren<AxeController_Net>().Networkplayer = playerId;
    }

    /// <summary>
    /// Server-side entry point: it marks force dirty for clients and pushes the axe locally in the
    /// same call.
    /// </summary>
    public void SetForce(Vector2 f)
    {
        Networkforce = f;
        AddingForce();
    }
    public void SetPlayerId(int pl)
    {
        NetworkplayerId = pl;
        AddingPlayerId();
    }

    void UNetVersion()
    {

    }

    public Vector2 Networkforce
    {
        get { return force; }
        set { SetSyncVar(value, ref force, 1u); }
    }

    

    public int NetworkplayerId
    {
        get { return playerId; }
        set { SetSyncVar(value, ref playerId, 2u); }
    }


    /// <summary>
    /// A full state writes force and then playerId with no mask. Otherwise the mask is written
    /// once, before the first changed field, and only fields whose bit is set follow, e.g. mask 2
    /// is followed by playerId alone.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
            writer.Write(force);
            writer.WritePackedUInt32((uint)playerId);
            return true;
        }
        bool wroteMask = false;
        if ((syncVarDirtyBits & 1u) != 0u)
        {
            if (!wroteMask)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                wroteMask = true;
            }
            writer.Write(force);
        }
        if ((syncVarDirtyBits & 2u) != 0u)
        {
            if (!wroteMask)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                wroteMask = true;
            }
            writer.WritePackedUInt32((uint)playerId);
        }
       
        // With nothing dirty the mask 0 is still written and false is returned.
        if (!wroteMask)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return wroteMask;

    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            force = reader.ReadVector2();
            playerId = (int)reader.ReadPackedUInt32();
            return;
        }
        // Fields are read in the writer's order, force before playerId, and only when their bit is
        // set in the mask.
        int dirtyMask = (int)reader.ReadPackedUInt32();
        if ((dirtyMask & 1) != 0)
        {
            force = reader.ReadVector2();
        }
        if ((dirtyMask & 2) != 0)
        {
            playerId = (int)reader.ReadPackedUInt32();
        }
    }
}
