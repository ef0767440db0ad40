// Stand-in for Unity's legacy networking and master server, which are not rebuilt here: one
// in-process session. A host registered under a game type is found by PollHostList; Connect
// raises OnConnectedToServer and, on a running server, OnPlayerConnected; Instantiate clones.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct NetworkPlayer
    {
        readonly int id;

        internal NetworkPlayer(int id) { this.id = id; }

        public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.id == b.id; }
        public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.id != b.id; }
        public override bool Equals(object o) { return o is NetworkPlayer && (NetworkPlayer)o == this; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return id.ToString(); }
    }

    public class HostData
    {
        public string gameType;
        public string guid;
    }

    public static class Network
    {
        static bool server, client;
        static int players;
        static readonly List<KeyValuePair<NetworkPlayer, GameObject>> instances = new List<KeyValuePair<NetworkPlayer, GameObject>>();

        public static bool isServer { get { return server; } }
        public static bool isClient { get { return client; } }
        public static NetworkPlayer player { get { return new NetworkPlayer(0); } }

        public static void InitializeServer(int connections, int listenPort, bool useNat)
        {
            // Ignores the connection count, port and NAT flag and opens no socket. It only sets
            // the server flag and sends OnServerInitialized.
            server = true;
            Engine.SendAll("OnServerInitialized", null);
        }

        /// <summary>Joins the host with that guid; false when no such host is registered.</summary>
        public static bool Connect(string guid)
        {
            if (MasterServer.hosts.Find(h => h.guid == guid) == null) { return false; }
            if (server)
            {
                Engine.SendAll("OnPlayerConnected", new NetworkPlayer(++players));
            }
            else
            {
                client = true;
                Engine.SendAll("OnConnectedToServer", null);
            }
            return true;
        }

        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
        {
            Object o = Object.Instantiate(prefab, position, rotation);
            instances.Add(new KeyValuePair<NetworkPlayer, GameObject>(player, o as GameObject ?? ((Component)o).gameObject));
            return o;
        }

        public static void DestroyPlayerObjects(NetworkPlayer p)
        {
            foreach (KeyValuePair<NetworkPlayer, GameObject> i in instances.ToArray())
            {
                if (i.Key == p) { Object.Destroy(i.Value); instances.Remove(i); }
            }
        }

        public static void Disconnect()
        {
            bool wasConnected = server || client;
            server = client = false;
            if (wasConnected) { Engine.SendAll("OnDisconnectedFromServer", null); }
        }

        internal static void Reset()
        {
            server = client = false;
            players = 0;
            instances.Clear();
            MasterServer.hosts.Clear();
            MasterServer.requested = null;
        }
    }

    public static class MasterServer
    {
        internal static readonly List<HostData> hosts = new List<HostData>();
        internal static string requested;

        public static void RegisterHost(string gameTypeName, string gameName, string comment)
        {
            // Ignores the game name and comment. The host is listed at once, with guid "host"
            // followed by its index, so PollHostList needs no round trip to a master server.
            hosts.Add(new HostData { gameType = gameTypeName, guid = "host" + hosts.Count });
        }

        public static void UnregisterHost() { hosts.Clear(); }

        public static void RequestHostList(string gameTypeName) { requested = gameTypeName; }

        public static HostData[] PollHostList() { return hosts.FindAll(h => h.gameType == requested).ToArray(); }
    }
}
