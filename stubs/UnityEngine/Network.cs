// Stand-in for Unity 4's legacy networking (Network, MasterServer, NetworkView, NetworkPlayer and kin):
// no socket is opened and no address is contacted; a server starts at once with nobody to join it, the
// master server lists no host and a connection to another player fails, so the game's bot takes the match.
// Network messages (OnServerInitialized, OnMasterServerEvent, OnFailedToConnect, OnDisconnectedFromServer)
// go to every active script in the scene; an RPC meant for this player runs at once on the view's object.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum NetworkPeerType { Disconnected, Server, Client, Connecting }

    public enum NetworkConnectionError
    {
        NoError,
        ConnectionFailed,
        AlreadyConnectedToServer,
        TooManyConnectedPlayers,
        InvalidPassword,
        ConnectionBanned,
        RSAPublicKeyMismatch,
        AlreadyConnectedToAnotherServer,
        CreateSocketOrThreadFailure,
        IncorrectParameters,
        EmptyConnectTarget,
        InternalDirectConnectFailed,
        NATTargetNotConnected,
        NATTargetConnectionLost,
        NATPunchthroughFailed
    }

    public enum NetworkDisconnection { LostConnection, Disconnected }

    public enum MasterServerEvent
    {
        RegistrationFailedGameName,
        RegistrationFailedGameType,
        RegistrationFailedNoServer,
        RegistrationSucceeded,
        HostListReceived
    }

    public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }

    public enum NetworkStateSynchronization { Off, ReliableDeltaCompressed, Unreliable }

    /// <summary>A player of the session: this one, or another that the game was told of.</summary>
    public struct NetworkPlayer
    {
        internal int m_Index;
        internal string m_Guid;

        internal NetworkPlayer(int index, string guid)
        {
            m_Index = index;
            m_Guid = guid;
        }

        public string ipAddress { get { return m_Guid == Network.LocalGuid ? "127.0.0.1" : ""; } }
        public int port { get { return m_Guid == Network.LocalGuid ? Network.ListenPort : 0; } }
        public string guid { get { return m_Guid ?? ""; } }
        public string externalIP { get { return ipAddress; } }
        public int externalPort { get { return port; } }

        public override string ToString() { return m_Index.ToString(); }
        public override bool Equals(object other) { return other is NetworkPlayer p && p == this; }
        public override int GetHashCode() { return m_Index ^ (m_Guid ?? "").GetHashCode(); }
        public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.m_Index == b.m_Index && a.m_Guid == b.m_Guid; }
        public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return !(a == b); }
    }

    /// <summary>The network identity of a NetworkView.</summary>
    public struct NetworkViewID
    {
        internal int m_Id;
        internal NetworkPlayer m_Owner;

        public static NetworkViewID unassigned { get { return new NetworkViewID(); } }
        public bool isMine { get { return m_Id != 0 && m_Owner == Network.player; } }
        public NetworkPlayer owner { get { return m_Owner; } }

        public override string ToString() { return "ViewID " + m_Id; }
        public override bool Equals(object other) { return other is NetworkViewID v && v == this; }
        public override int GetHashCode() { return m_Id; }
        public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.m_Id == b.m_Id; }
        public static bool operator !=(NetworkViewID a, NetworkViewID b) { return a.m_Id != b.m_Id; }
    }

    /// <summary>What an RPC's receiver learns of the call.</summary>
    public struct NetworkMessageInfo
    {
        public double timestamp { get; internal set; }
        public NetworkPlayer sender { get; internal set; }
        public NetworkView networkView { get; internal set; }
    }

    /// <summary>A game registered on the master server.</summary>
    public sealed class HostData
    {
        public bool useNat;
        public string gameType = "";
        public string gameName = "";
        public int connectedPlayers;
        public int playerLimit;
        public string[] ip = new string[0];
        public int port;
        public bool passwordProtected;
        public string comment = "";
        public string guid = "";
    }

    public static class Network
    {
        static NetworkPeerType s_peerType = NetworkPeerType.Disconnected;
        internal static readonly string LocalGuid = Guid.NewGuid().ToString("N");
        internal static int ListenPort;
        static int s_nextViewId = 1;

        public static NetworkPeerType peerType { get { return s_peerType; } }
        public static bool isServer { get { return s_peerType == NetworkPeerType.Server; } }
        public static bool isClient { get { return s_peerType == NetworkPeerType.Client; } }
        public static NetworkPlayer player { get { return new NetworkPlayer(0, LocalGuid); } }
        // Nobody ever joins this player's game.
        public static NetworkPlayer[] connections { get { return new NetworkPlayer[0]; } }
        public static int maxConnections { get; set; }
        public static string incomingPassword { get; set; } = "";
        public static string natFacilitatorIP { get; set; } = "";
        public static int natFacilitatorPort { get; set; }
        public static double time { get { return Time.realtimeSinceStartup; } }

        // This device is taken to sit behind a router, so a server it starts would use NAT.
        public static bool HavePublicAddress() { return false; }
        public static void InitializeSecurity() { }

        /// <summary>Starts this player's game as a server (no port is opened) and tells the scene's scripts.</summary>
        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            if (s_peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToServer;
            s_peerType = NetworkPeerType.Server;
            maxConnections = connections;
            ListenPort = listenPort;
            Debug.Log("Network: server initialized (no socket; nobody can join)");
            SendToScene("OnServerInitialized", null);
            return NetworkConnectionError.NoError;
        }

        /// <summary>Tries to join another player's game: there is none to reach, so the attempt fails.</summary>
        public static NetworkConnectionError Connect(string guid) { return ConnectTo(string.IsNullOrEmpty(guid)); }
        public static NetworkConnectionError Connect(HostData hostData) { return ConnectTo(hostData == null); }

        static NetworkConnectionError ConnectTo(bool noTarget)
        {
            if (noTarget) return NetworkConnectionError.EmptyConnectTarget;
            if (s_peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            Debug.Log("Network: no other player can be reached");
            SendToScene("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
            return NetworkConnectionError.NoError;
        }

        public static void Disconnect() { Disconnect(200); }
        public static void Disconnect(int timeout)
        {
            if (s_peerType == NetworkPeerType.Disconnected) return;
            s_peerType = NetworkPeerType.Disconnected;
            MasterServer.UnregisterHost();
            SendToScene("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
        }

        // No other player is ever connected and no buffered RPC is kept for one, so there is nothing to close or remove.
        public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification) { }
        public static void RemoveRPCs(NetworkPlayer playerToRemove) { }

        /// <summary>Back to no session, as at a fresh start of the game (for EngineLoop.Reset).</summary>
        internal static void ResetSession()
        {
            s_peerType = NetworkPeerType.Disconnected;
            maxConnections = 0;
            ListenPort = 0;
            MasterServer.UnregisterHost();
            MasterServer.ClearHostList();
        }

        public static NetworkViewID AllocateViewID()
        {
            return new NetworkViewID { m_Id = s_nextViewId++, m_Owner = player };
        }

        /// <summary>Sends a network message to every active script in the scene, as Unity does.</summary>
        internal static void SendToScene(string message, object arg)
        {
            foreach (GameObject root in EngineLoop.Roots())
                if (root.activeInHierarchy) root.BroadcastMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }

    public static class MasterServer
    {
        static HostData s_registered;
        static readonly List<HostData> s_hostList = new List<HostData>();

        public static string ipAddress { get; set; } = "";
        public static int port { get; set; }
        public static int updateRate { get; set; }

        /// <summary>Registers this player's server, kept here; no master server is contacted.</summary>
        public static void RegisterHost(string gameTypeName, string gameName) { RegisterHost(gameTypeName, gameName, ""); }
        public static void RegisterHost(string gameTypeName, string gameName, string comment)
        {
            MasterServerEvent result;
            if (!Network.isServer) result = MasterServerEvent.RegistrationFailedNoServer;
            else if (string.IsNullOrEmpty(gameTypeName)) result = MasterServerEvent.RegistrationFailedGameType;
            else if (string.IsNullOrEmpty(gameName)) result = MasterServerEvent.RegistrationFailedGameName;
            else
            {
                s_registered = new HostData
                {
                    gameType = gameTypeName, gameName = gameName, comment = comment ?? "", guid = Network.player.guid,
                    playerLimit = Network.maxConnections, connectedPlayers = 1, port = Network.ListenPort,
                    ip = new[] { Network.player.ipAddress }, useNat = !Network.HavePublicAddress(),
                    passwordProtected = !string.IsNullOrEmpty(Network.incomingPassword)
                };
                result = MasterServerEvent.RegistrationSucceeded;
            }
            Network.SendToScene("OnMasterServerEvent", result);
        }

        public static void UnregisterHost() { s_registered = null; }

        /// <summary>The host list holds no other player's game; the answer comes at once.</summary>
        public static void RequestHostList(string gameTypeName)
        {
            s_hostList.Clear();
            Network.SendToScene("OnMasterServerEvent", MasterServerEvent.HostListReceived);
        }

        public static HostData[] PollHostList() { return s_hostList.ToArray(); }
        public static void ClearHostList() { s_hostList.Clear(); }

        /// <summary>This player's game as registered, or null.</summary>
        internal static HostData Registered { get { return s_registered; } }
    }

    /// <summary>A script's link to the session: RPCs for this player run on its object at once, others go nowhere.</summary>
    public sealed class NetworkView : Behaviour
    {
        NetworkViewID m_viewID;

        public NetworkViewID viewID
        {
            get { if (m_viewID.m_Id == 0) m_viewID = Network.AllocateViewID(); return m_viewID; }
            set { m_viewID = value; }
        }
        public Component observed { get; set; }
        public NetworkStateSynchronization stateSynchronization { get; set; } = NetworkStateSynchronization.ReliableDeltaCompressed;
        public int group { get; set; }
        public bool isMine { get { return viewID.isMine; } }
        public NetworkPlayer owner { get { return viewID.owner; } }

        public void RPC(string name, RPCMode mode, params object[] args)
        {
            bool here = mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && Network.isServer);
            if (here) CallHere(name, args);
            else if (Network.peerType == NetworkPeerType.Disconnected)
                Debug.LogWarning("Network: RPC " + name + " not sent, as no connection was started");
        }

        public void RPC(string name, NetworkPlayer target, params object[] args)
        {
            if (target == Network.player) CallHere(name, args);
            else Debug.LogWarning("Network: RPC " + name + " not sent, as player " + target + " is not connected");
        }

        // Runs the named RPC method on every script of this object, with the sender's info where it asks for it.
        void CallHere(string name, object[] args)
        {
            args = args ?? new object[0];
            var info = new NetworkMessageInfo { sender = Network.player, timestamp = Network.time, networkView = this };
            bool found = false;
            foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
            {
                MethodInfo method = FindRpc(mb.GetType(), name, args.Length);
                if (method == null) continue;
                found = true;
                object[] callArgs = args;
                if (method.GetParameters().Length == args.Length + 1) callArgs = args.Concat(new object[] { info }).ToArray();
                try { method.Invoke(mb, callArgs); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                catch (ArgumentException e) { Debug.LogException(e); }
            }
            if (!found) Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to '" + gameObject.name + "'");
        }

        static MethodInfo FindRpc(Type type, string name, int argCount)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == argCount) return m;
                    if (ps.Length == argCount + 1 && ps[argCount].ParameterType == typeof(NetworkMessageInfo)) return m;
                }
            }
            return null;
        }
    }
}
