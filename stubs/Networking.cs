// Stand-in for UnityEngine.Networking (UNet high-level API, .Match, .Types): host and clients in one process, matches kept in memory.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Types
{
    public enum NetworkID : ulong { }
    public enum NodeID : ushort { }
}

namespace UnityEngine.Networking.Match
{
    public class MatchInfo
    {
        public NetworkID networkId { get; private set; }
        public NodeID nodeId { get; private set; }

        internal MatchInfo(NetworkID networkId, NodeID nodeId)
        {
            this.networkId = networkId;
            this.nodeId = nodeId;
        }
    }

    public class MatchInfoSnapshot
    {
        public NetworkID networkId { get; internal set; }
        public string name { get; internal set; }
        public int maxSize { get; internal set; }
        public int currentSize { get; internal set; }
        internal bool advertised;

        internal MatchInfoSnapshot Copy() => (MatchInfoSnapshot)MemberwiseClone();
    }

    /// <summary>
    /// The matchmaker. Every NetworkMatch of the process shares one in-memory list of matches;
    /// each request is served at once and, as Unity's matchmaker answers asynchronously, its callback
    /// comes on the next frame (a NetworkMatch destroyed by then gets no answer).
    /// </summary>
    public class NetworkMatch : MonoBehaviour
    {
        public delegate void BasicResponseDelegate(bool success, string extendedInfo);
        public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

        /// <summary>The matches the matchmaker holds now (created and not destroyed).</summary>
        public static readonly List<MatchInfoSnapshot> matches = new List<MatchInfoSnapshot>();
        static ulong lastNetworkId;
        static ushort lastNodeId;
        static readonly List<Tuple<NetworkMatch, int, Action>> answers = new List<Tuple<NetworkMatch, int, Action>>();

        static NetworkMatch()
        {
            Engine.Cleared += () => { matches.Clear(); answers.Clear(); lastNetworkId = 0; lastNodeId = 0; };
            Engine.FrameTick += (dt, unscaledDt) =>
            {
                foreach (var a in answers.Where(a => a.Item2 < Time.frameCount).ToList())
                {
                    answers.Remove(a);
                    if (a.Item1) a.Item3();
                }
            };
        }

        void Answer(Action callback) { answers.Add(Tuple.Create(this, Time.frameCount, callback)); }

        static MatchInfoSnapshot Find(NetworkID id) => matches.FirstOrDefault(m => m.networkId == id);

        // Password, addresses, elo score and request domain are accepted and not used.
        public void CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword,
            string publicClientAddress, string privateClientAddress, int eloScoreForMatch, int requestDomain,
            DataResponseDelegate<MatchInfo> callback)
        {
            var match = new MatchInfoSnapshot
            {
                networkId = (NetworkID)(++lastNetworkId), name = matchName, maxSize = (int)matchSize,
                currentSize = 1, advertised = matchAdvertise
            };
            matches.Add(match);
            var info = new MatchInfo(match.networkId, (NodeID)(++lastNodeId));
            Answer(() => callback?.Invoke(true, string.Empty, info));
        }

        /// <summary>Answers one page of the advertised matches whose name contains the filter.</summary>
        public void ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter,
            bool filterOutPrivateMatchesFromResults, int eloScoreTarget, int requestDomain,
            DataResponseDelegate<List<MatchInfoSnapshot>> callback)
        {
            var page = matches
                .Where(m => m.advertised && (string.IsNullOrEmpty(matchNameFilter) || m.name.Contains(matchNameFilter)))
                .Skip(startPageNumber * resultPageSize).Take(resultPageSize)
                .Select(m => m.Copy()).ToList();
            Answer(() => callback?.Invoke(true, string.Empty, page));
        }

        /// <summary>Takes a place in the match; fails if it is gone or full.</summary>
        public void JoinMatch(NetworkID netId, string matchPassword, string publicClientAddress,
            string privateClientAddress, int eloScoreForClient, int requestDomain,
            DataResponseDelegate<MatchInfo> callback)
        {
            var match = Find(netId);
            if (match == null) { Answer(() => callback?.Invoke(false, "Match not found", null)); return; }
            if (match.currentSize >= match.maxSize) { Answer(() => callback?.Invoke(false, "Match is full", null)); return; }
            match.currentSize++;
            var info = new MatchInfo(match.networkId, (NodeID)(++lastNodeId));
            Answer(() => callback?.Invoke(true, string.Empty, info));
        }

        public void DestroyMatch(NetworkID netId, int requestDomain, BasicResponseDelegate callback)
        {
            bool found = matches.Remove(Find(netId));
            Answer(() => callback?.Invoke(found, found ? string.Empty : "Match not found"));
        }

        /// <summary>Gives a place in the match back.</summary>
        public void DropConnection(NetworkID netId, NodeID dropNodeId, int requestDomain, BasicResponseDelegate callback)
        {
            var match = Find(netId);
            if (match != null && match.currentSize > 0) match.currentSize--;
            Answer(() => callback?.Invoke(match != null, match != null ? string.Empty : "Match not found"));
        }
    }
}

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute { }

    /// <summary>Marks a command. In this process it is a plain method, called directly.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute { }

    /// <summary>Marks a client RPC. In this process it is a plain method, called directly.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { }

    /// <summary>
    /// One link between a client (a NetworkManager) and the server; the same object stands for
    /// both ends. It holds the player objects the server added for it, by player controller id.
    /// </summary>
    public class NetworkConnection
    {
        public int connectionId { get; private set; }
        internal readonly NetworkManager server, client;
        internal readonly Dictionary<short, GameObject> players = new Dictionary<short, GameObject>();

        internal NetworkConnection(int connectionId, NetworkManager server, NetworkManager client)
        {
            this.connectionId = connectionId;
            this.server = server;
            this.client = client;
        }

        /// <summary>The host's own client, as opposed to a joined one.</summary>
        internal bool isLocal => server == client;
    }

    public class NetworkMessage
    {
        public NetworkConnection conn;
    }

    /// <summary>The one server of the process.</summary>
    public static class NetworkServer
    {
        public static bool active { get; private set; }
        static readonly List<NetworkConnection> conns = new List<NetworkConnection>();
        public static ReadOnlyCollection<NetworkConnection> connections => conns.AsReadOnly();

        internal static NetworkManager host;
        internal static NetworkID matchId;
        static int nextConnectionId;

        static NetworkServer()
        {
            Engine.Cleared += Shutdown;
        }

        public static bool Listen(MatchInfo matchInfo, int listenPort)
        {
            if (!active) { active = true; nextConnectionId = 0; }
            if (matchInfo != null) matchId = matchInfo.networkId;
            return true;
        }

        internal static void Shutdown()
        {
            active = false;
            host = null;
            matchId = default;
            conns.Clear();
        }

        internal static NetworkConnection Connect(NetworkManager client)
        {
            var conn = new NetworkConnection(nextConnectionId++, host, client);
            conns.Add(conn);
            return conn;
        }

        internal static bool Disconnect(NetworkConnection conn) => conns.Remove(conn);
        internal static bool IsConnected(NetworkConnection conn) => conns.Contains(conn);

        /// <summary>Finds the connection whose player <paramref name="go"/> is.</summary>
        internal static NetworkConnection OwnerOf(GameObject go, out short playerControllerId)
        {
            foreach (var conn in conns)
                foreach (var player in conn.players)
                    if (ReferenceEquals(player.Value, go)) { playerControllerId = player.Key; return conn; }
            playerControllerId = -1;
            return null;
        }

        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            if (conn == null || player == null) return false;
            if (conn.players.TryGetValue(playerControllerId, out var old) && old != null)
            {
                Debug.LogError("AddPlayer: playerControllerId " + playerControllerId + " already in use");
                return false;
            }
            conn.players[playerControllerId] = player;
            return true;
        }

        /// <summary>Makes <paramref name="player"/> the connection's player; the old object stays in the scene.</summary>
        public static bool ReplacePlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            if (conn == null || player == null) return false;
            conn.players[playerControllerId] = player;
            return true;
        }

        /// <summary>Every side of this process already sees the object: nothing to send.</summary>
        public static void Spawn(GameObject obj) { }
    }

    public static class ClientScene
    {
        /// <summary>Asks the server to add a player for this client's connection (its OnServerAddPlayer).</summary>
        public static bool AddPlayer(NetworkConnection readyConn, short playerControllerId)
        {
            if (readyConn == null || readyConn.server == null || !NetworkServer.IsConnected(readyConn)) return false;
            readyConn.server.OnServerAddPlayer(readyConn, playerControllerId);
            return true;
        }
    }

    /// <summary>
    /// A script of a networked object. Each object exists once in this process, and its scripts
    /// run as its owner sees them: a joined client's player is that client's local player and is
    /// not on the server; the host's player and every other object are on the server while one runs.
    /// SyncVar fields are plain fields.
    /// </summary>
    public class NetworkBehaviour : MonoBehaviour
    {
        NetworkConnection Owner(out short playerControllerId)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                var conn = NetworkServer.OwnerOf(t.gameObject, out playerControllerId);
                if (conn != null) return conn;
            }
            playerControllerId = -1;
            return null;
        }

        public bool isServer
        {
            get
            {
                if (!NetworkServer.active) return false;
                var owner = Owner(out _);
                return owner == null || owner.isLocal;
            }
        }

        public bool isLocalPlayer => Owner(out _) != null;
        /// <summary>Known on the server only: on a host's object, or in a command that a client sent.</summary>
        public NetworkConnection connectionToClient => isServer || InCommand() ? Owner(out _) : null;
        static bool InCommand() => new System.Diagnostics.StackTrace().GetFrames().Any(f => f.GetMethod()?.IsDefined(typeof(CommandAttribute), false) == true);
        public short playerControllerId { get { Owner(out short id); return id; } }

        uint dirtyBits;
        protected uint syncVarDirtyBits => dirtyBits;

        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            if (EqualityComparer<T>.Default.Equals(value, fieldValue)) return;
            dirtyBits |= dirtyBit;
            fieldValue = value;
        }

        /// <summary>Writes the state to send; this base has none.</summary>
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) => false;
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }
    }

    /// <summary>
    /// Match flow and connections. StartHost makes this manager the process's server and connects
    /// its own client; StartClient on another manager connects it to that server. Stopping one side
    /// raises the other side's disconnect callback.
    /// </summary>
    public class NetworkManager : MonoBehaviour
    {
        /// <summary>The manager that last started its matchmaker, host or client.</summary>
        public static NetworkManager singleton;

        public NetworkMatch matchMaker;
        public MatchInfo matchInfo;
        public List<MatchInfoSnapshot> matches;
        public string matchName = "default";
        public uint matchSize = 4;

        /// <summary>This manager's client connection, while it has one.</summary>
        internal NetworkConnection clientConnection;

        static NetworkManager()
        {
            Engine.Cleared += () => singleton = null;
        }

        public void StartMatchMaker()
        {
            singleton = this;
            if (matchMaker == null) matchMaker = gameObject.AddComponent<NetworkMatch>();
        }

        public void StopMatchMaker()
        {
            if (matchMaker != null) Destroy(matchMaker);
            matchMaker = null;
            matches = null;
        }

        public void StartHost(MatchInfo info)
        {
            if (NetworkServer.host != null && NetworkServer.host != this)
            {
                Debug.LogError("StartHost: another manager is already the server of this process");
                return;
            }
            if (!ReferenceEquals(NetworkServer.host, this)) NetworkServer.Shutdown(); // a fresh server
            singleton = this;
            matchInfo = info;
            NetworkServer.Listen(info, 0);
            NetworkServer.host = this;
            clientConnection = NetworkServer.Connect(this);
            OnClientConnect(clientConnection);
        }

        /// <summary>Connects to the process's server if it serves this match; otherwise the client is disconnected.</summary>
        public void StartClient(MatchInfo info)
        {
            singleton = this;
            matchInfo = info;
            if (NetworkServer.host == null || info == null || NetworkServer.matchId != info.networkId)
            {
                clientConnection = new NetworkConnection(-1, null, this);
                OnClientDisconnect(clientConnection);
                return;
            }
            clientConnection = NetworkServer.Connect(this);
            OnClientConnect(clientConnection);
        }

        public void StopClient()
        {
            var conn = clientConnection;
            if (conn == null) return;
            clientConnection = null;
            matchInfo = null;
            if (NetworkServer.Disconnect(conn) && !conn.isLocal) conn.server.OnServerDisconnect(conn);
        }

        /// <summary>Stops the server (if this manager is it) and this manager's client.</summary>
        public void StopHost()
        {
            if (NetworkServer.host != this) { StopClient(); return; }
            var remote = NetworkServer.connections.Where(c => !c.isLocal).ToList();
            NetworkServer.Shutdown();
            clientConnection = null;
            matchInfo = null;
            foreach (var conn in remote)
                if (conn.client.clientConnection == conn) conn.client.OnClientDisconnect(conn);
        }

        public virtual void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (success) StartHost(matchInfo);
        }

        public virtual void OnMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matchList)
        {
            matches = matchList;
        }

        public virtual void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (success) StartClient(matchInfo);
        }

        public virtual void OnClientConnect(NetworkConnection conn)
        {
            ClientScene.AddPlayer(conn, 0);
        }

        public virtual void OnClientDisconnect(NetworkConnection conn)
        {
            if (clientConnection == conn) StopClient();
        }

        /// <summary>Destroys the player objects of the connection that left.</summary>
        public virtual void OnServerDisconnect(NetworkConnection conn)
        {
            foreach (var player in conn.players.Values)
                if (player != null) Destroy(player);
            conn.players.Clear();
        }

        /// <summary>This stand-in has no player prefab: the managers of the game add their own.</summary>
        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId) { }
    }

    /// <summary>A growing byte buffer. Packed integers are 7 bits a byte, low first.</summary>
    public class NetworkWriter
    {
        readonly List<byte> bytes = new List<byte>();

        public byte[] ToArray() => bytes.ToArray();

        void WriteSingle(float value)
        {
            Span<byte> b = stackalloc byte[4];
            BinaryPrimitives.WriteSingleLittleEndian(b, value);
            bytes.AddRange(b.ToArray());
        }

        public void Write(Vector2 value) { WriteSingle(value.x); WriteSingle(value.y); }
        public void Write(Vector3 value) { WriteSingle(value.x); WriteSingle(value.y); WriteSingle(value.z); }

        public void WritePackedUInt32(uint value)
        {
            while (value >= 0x80) { bytes.Add((byte)(value | 0x80)); value >>= 7; }
            bytes.Add((byte)value);
        }
    }

    /// <summary>Reads what a NetworkWriter wrote, in the same order.</summary>
    public class NetworkReader
    {
        readonly byte[] bytes;
        int position;

        public NetworkReader(byte[] buffer) { bytes = buffer; }

        byte ReadByte()
        {
            if (position >= bytes.Length) throw new System.IO.EndOfStreamException("NetworkReader: read past the end");
            return bytes[position++];
        }

        float ReadSingle()
        {
            if (position + 4 > bytes.Length) throw new System.IO.EndOfStreamException("NetworkReader: read past the end");
            float value = BinaryPrimitives.ReadSingleLittleEndian(bytes.AsSpan(position, 4));
            position += 4;
            return value;
        }

        public Vector2 ReadVector2() { float x = ReadSingle(); return new Vector2(x, ReadSingle()); }
        public Vector3 ReadVector3() { float x = ReadSingle(); float y = ReadSingle(); return new Vector3(x, y, ReadSingle()); }

        public uint ReadPackedUInt32()
        {
            uint value = 0;
            for (int shift = 0; ; shift += 7)
            {
                byte b = ReadByte();
                value |= (uint)(b & 0x7F) << shift;
                if (b < 0x80 || shift >= 28) return value;
            }
        }
    }
}
