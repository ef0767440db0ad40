using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The message object of the network tests: records the bsNetwork messages it receives.</summary>
public class NetworkMessages : MonoBehaviour
{
    /// <summary>
    /// Kept in arrival order, since the tests compare whole sequences.
    /// </summary>
    public readonly List<string> Received = new List<string>();
    /// <summary>
    /// The player of the last PlayerConnected, so a test can tell it from Network.player.
    /// </summary>
    public NetworkPlayer Joined;

    /// <summary>
    /// Each handler's name is "On", then "bs", then the event; bsNetwork sends these to the object
    /// it is given.
    /// </summary>
    void OnbsServerInitialized() { Received.Add("ServerInitialized"); }
    void OnbsConnectToServer() { Received.Add("ConnectToServer"); }
    void OnbsPlayerConnected(NetworkPlayer player) { Received.Add("PlayerConnected"); Joined = player; }
    void OnbsPlayerDisconnected(NetworkPlayer player) { Received.Add("PlayerDisconnected"); }
    void OnbsDisconnectedFromServer() { Received.Add("DisconnectedFromServer"); }
    void OnbsDisconnected() { Received.Add("Disconnected"); }
}

/// <summary>
/// F35: bsNetwork over the engine's in-process network: a server registered under a game name, a
/// client that finds and joins it, the messages to the message object, network objects, disconnect.
/// </summary>
public class NetworkTests
{
    const string Game = "bsDungeon";

    static NetworkMessages Start()
    {
        // A fresh scene and message object for each test, so no messages carry over.
        Play.Scene("Framework");
        return new GameObject("Messages").AddComponent<NetworkMessages>();
    }

    [Fact]
    public void ServerIsFoundJoinedMakesObjectsAndCloses()
    {
        NetworkMessages messages = Start();

        bsNetwork.CreateServer(messages.gameObject, Game, 4);
        // The server registers under Game, so exactly one host of that game is listed.
        MasterServer.RequestHostList(Game);
        HostData host = Assert.Single(MasterServer.PollHostList());
        Assert.True(Network.Connect(host.guid));
        // Pixels become world units at 100 to 1 with y negated: (100, 200) lands at (1, -2).
        GameObject made = bsNetwork.CreateObject(bsWindow.world, "BaseScript/Prefab/bsSpritePrefab", new Vector3(100, 200, 0));
        // Only the server's events arrive: ServerInitialized first, then PlayerConnected for the
        // joining client.
        Assert.Equal(new[] { "ServerInitialized", "PlayerConnected" }, messages.Received);
        Assert.Same(bsWindow.world.transform, made.transform.parent);
        Assert.NotNull(made.GetComponent<bsSpriteScript>());
        Assert.Equal(new Vector3(1, -2, 0), made.transform.position);

        bsNetwork.Disconnect();
        // The closing messages arrive a frame later; Disconnected is always the last, and the host
        // is dropped from the list.
        Assert.True(Player.Frames(1));
        Assert.Equal("Disconnected", messages.Received[messages.Received.Count - 1]);
        Assert.Equal(bsNetworkMode.OffLine, bsNetwork.NetworkMode);
        Assert.False(Network.isServer);
        Assert.Empty(MasterServer.PollHostList());
        Play.NoErrors();
    }

    [Fact]
    public void ClientFindsTheHostOfItsGameAndJoins()
    {
        NetworkMessages messages = Start();
        // A host registered directly, so the client has to find it through the host list.
        MasterServer.RegisterHost(Game, "Room", string.Empty);   // another peer's server

        bsNetwork.CreateClient(messages.gameObject, Game);
        Assert.True(Player.Frames(1));

        Assert.Equal(new[] { "ConnectToServer" }, messages.Received);
        Assert.Equal(bsNetworkMode.Client, bsNetwork.NetworkMode);
        Assert.True(Network.isClient);
        Play.NoErrors();
    }

    /// <summary>A client waits for a host of its own game; once joined, losing the server ends its session.</summary>
    [Fact]
    public void ClientWaitsForItsGameAndClosesWhenTheServerGoes()
    {
        NetworkMessages messages = Start();
        // A host of another game is ignored: no messages and still ClientConnect after 2 frames.
        MasterServer.RegisterHost("OtherGame", "Room", string.Empty);
        bsNetwork.CreateClient(messages.gameObject, Game);
        Assert.True(Player.Frames(2));
        Assert.Empty(messages.Received);
        Assert.Equal(bsNetworkMode.ClientConnect, bsNetwork.NetworkMode);

        MasterServer.RegisterHost(Game, "Room", string.Empty);
        Assert.True(Player.Frames(1));
        Assert.Equal(new[] { "ConnectToServer" }, messages.Received);

        Network.Disconnect();                                    // the connection is lost
        // The mode drops to OffLine at once; the messages follow on the next frame, and the
        // bsNetwork object is gone.
        Assert.Equal(bsNetworkMode.OffLine, bsNetwork.NetworkMode);
        Assert.True(Player.Frames(1));
        Assert.Equal(new[] { "ConnectToServer", "DisconnectedFromServer", "Disconnected" }, messages.Received);
        Assert.Null(GameObject.Find("bsNetwork"));
        Play.NoErrors();
    }

    /// <summary>A player leaving closes the server; the server's own player is not a leaving player.</summary>
    [Fact]
    public void ServerClosesWhenAPlayerLeaves()
    {
        NetworkMessages messages = Start();
        bsNetwork.CreateServer(messages.gameObject, Game, 4);
        MasterServer.RequestHostList(Game);
        Network.Connect(MasterServer.PollHostList()[0].guid);
        GameObject network = GameObject.Find("bsNetwork");
        Assert.NotEqual(Network.player, messages.Joined);

        // The server's own player leaving keeps the server in ServerConnect.
        network.SendMessage("OnPlayerDisconnected", Network.player);
        Assert.Equal(bsNetworkMode.ServerConnect, bsNetwork.NetworkMode);

        network.SendMessage("OnPlayerDisconnected", messages.Joined);   // the engine's event (the stand-in has no Network.CloseConnection)
        Assert.True(Player.Frames(1));
        Assert.Contains("PlayerDisconnected", messages.Received);
        Assert.Equal("Disconnected", messages.Received[messages.Received.Count - 1]);
        Assert.Equal(bsNetworkMode.OffLine, bsNetwork.NetworkMode);
        Assert.Empty(MasterServer.PollHostList());
        Play.NoErrors();
    }
}
