/*
 * Wraps Unity's legacy Network and MasterServer APIs in static calls that host or join one game.
 * CreateServer or CreateClient stores the object that receives notifications, replaces the single
 * hidden "bsNetwork" GameObject carrying this component, and sets the mode. The component's Unity
 * callbacks then forward events to that object through SendMessage, under names prefixed "Onbs".
 * On a client, Update polls the master server's host list each frame while in ClientConnect and
 * joins the first host found. Disconnect sets OffLine and destroys the hidden object, whose
 * OnDestroy unregisters the host, closes the connection and sends OnbsDisconnected.
 */
using UnityEngine;

public class bsNetwork : MonoBehaviour {
	private static string AppName = string.Empty; 

	/// <summary>
	/// サーバーを作成する
	/// </summary>
	/// <param name="messageObject"></param>
	/// <param name="AppName"></param>
	/// <param name="ConnectMax"></param>
	public static void CreateServer(GameObject messageObject, string AppName, int ConnectMax) {
		bsNetwork.messageObject = messageObject;
		// Only the server stores the name, because OnServerInitialized registers the host under
		// it; the client passes its own name straight to RequestHostList.
		bsNetwork.AppName = AppName;
		DestroyImmediate(networkObject);
		networkObject = new GameObject("bsNetwork");
		networkObject.AddComponent<bsNetwork>();

		networkMode = bsNetworkMode.ServerConnect;
		// The port is fixed at 23985, and NAT punchthrough is requested.
		Network.InitializeServer(ConnectMax, 23985, true);

	}
	public static void CreateClient(GameObject messageObject, string AppName) {
		bsNetwork.messageObject = messageObject;
		DestroyImmediate(networkObject);
		networkObject = new GameObject("bsNetwork");
		networkObject.AddComponent<bsNetwork>();

		networkMode = bsNetworkMode.ClientConnect;
		MasterServer.RequestHostList(AppName);
	}


	public static GameObject CreateObject(GameObject parent, string PrefabPath, Vector3 position) {
		// The position's Y is negated and the whole vector is divided by 100 to turn the caller's
		// y-down coordinates into world units, so (200, 50, 0) becomes (2, -0.5, 0). The prefab is
		// loaded from Resources and spawned in network group 0.
		GameObject instanceObject = (GameObject)Network.Instantiate((GameObject)Resources.Load(PrefabPath), 
		                                                    new Vector3(position.x, -position.y, position.z) / 100, 
		                                                    Quaternion.identity, 0);
		instanceObject.transform.SetParent(parent.transform);
		
		return instanceObject;
	}



	private void OnServerInitialized() {
		MasterServer.RegisterHost(AppName, "Room", string.Empty);
		messageObject.SendMessage("OnbsServerInitialized", SendMessageOptions.DontRequireReceiver);
	}
	private void OnConnectedToServer() {
		messageObject.SendMessage("OnbsConnectToServer", SendMessageOptions.DontRequireReceiver);
	}

	// 通信相手との通信が確立した際に呼ばれる関数
	void OnPlayerConnected( NetworkPlayer player ) {
		messageObject.SendMessage("OnbsPlayerConnected", player, SendMessageOptions.DontRequireReceiver);
	}

	private void OnPlayerDisconnected(NetworkPlayer p) {
		
		if(p == Network.player) {
			
			return;
		}
		
		Network.DestroyPlayerObjects(p);
		messageObject.SendMessage("OnbsPlayerDisconnected", p, SendMessageOptions.DontRequireReceiver);
		Disconnect();
		
	}
	private void OnDisconnectedFromServer() {
		messageObject.SendMessage("OnbsDisconnectedFromServer", SendMessageOptions.DontRequireReceiver);
		Disconnect();
	}

	/// <summary>
	/// 接続を切断します
	/// </summary>
	public static void Disconnect() {
		networkMode = bsNetworkMode.OffLine;
		Destroy(networkObject);
	}
	private void OnDestroy() {
		if(Network.isServer) {
			MasterServer.UnregisterHost();
		}
		networkMode = bsNetworkMode.OffLine;
		Network.Disconnect();
		if(messageObject != null) {
			messageObject.SendMessage("OnbsDisconnected", SendMessageOptions.DontRequireReceiver);
		}
	}

	private static GameObject messageObject;
	private static GameObject networkObject;

	private static bsNetworkMode networkMode;
	public static bsNetworkMode NetworkMode {
		get { return networkMode; }
	}

	void UpdateServer() {
	
	}
	void UpdateClient() {
		switch(NetworkMode) {
		case bsNetworkMode.ClientConnect:
			HostData[] data = MasterServer.PollHostList();
			if(data.Length == 0) {
				return;
			}
			Network.Connect(data[0].guid);
			networkMode = bsNetworkMode.Client;
			break;
		}
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(NetworkMode == bsNetworkMode.OffLine) {
			return;
		}
		if(Network.isServer) {
			UpdateServer();
		}
		else {
			UpdateClient();
		}
	}
}
