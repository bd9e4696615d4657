// Stand-in for the Photon PUN networking library (plain, in-process, one local client): the server, rooms and players.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { object value; TryGetValue(key, out value); return value; }
			set { base[key] = value; }
		}

		// Photon's merge rule for custom properties: a null value removes the key.
		internal void Merge(Hashtable props)
		{
			if (props == null) return;
			foreach (KeyValuePair<object, object> kv in props)
			{
				if (kv.Value == null) Remove(kv.Key);
				else base[kv.Key] = kv.Value;
			}
		}
	}
}

public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting }

public enum PeerState { PeerCreated, Connecting, JoinedLobby, Joining, Joined, Leaving, Disconnecting, Disconnected }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public class PhotonPlayer
{
	public int ID { get; internal set; }
	public string name;
	public readonly bool isLocal;
	public Hashtable customProperties { get; internal set; }

	public PhotonPlayer(bool isLocal, int actorID, string name)
	{
		this.isLocal = isLocal;
		ID = actorID;
		this.name = name;
		customProperties = new Hashtable();
	}

	public bool isMasterClient { get { return PhotonNetwork.room != null && PhotonNetwork.room.master == this; } }

	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		// Merges only the local copy and raises no callback. PUN sends the change to the server
		// and calls OnPhotonPlayerPropertiesChanged on the clients in the room.
		customProperties.Merge(propertiesToSet);
	}
}

public class RoomInfo
{
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal PhotonPlayer master;
	internal int lastActorId;

	public string name { get; protected set; }
	public int playerCount { get { return players.Count; } }
	public int maxPlayers { get; protected set; }
	public bool open { get; protected set; }
	public bool visible { get; protected set; }
	public Hashtable customProperties { get; protected set; }
}

public class Room : RoomInfo
{
	internal Room(string name, Hashtable props, int maxPlayers, bool open, bool visible)
	{
		this.name = name;
		customProperties = new Hashtable();
		customProperties.Merge(props);
		base.maxPlayers = maxPlayers;
		base.open = open;
		base.visible = visible;
	}

	/// <summary>
	/// Setting these only changes the local copy. PUN's setters send the new value to the server
	/// for the other players.
	/// </summary>
	public new int maxPlayers { get { return base.maxPlayers; } set { base.maxPlayers = value; } }
	public new bool open { get { return base.open; } set { base.open = value; } }
	public new bool visible { get { return base.visible; } set { base.visible = value; } }

	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		// Merges only the local copy and raises no callback. PUN sends the change to the server
		// and calls OnPhotonCustomRoomPropertiesChanged on the clients in the room.
		customProperties.Merge(propertiesToSet);
	}

	internal bool full { get { return maxPlayers > 0 && playerCount >= maxPlayers; } }
}

public class NetworkingPeer
{
	// The in-process server runs on this machine's clock.
	public int ServerTimeInMilliSeconds { get { return Environment.TickCount; } }
}

public static class PhotonNetwork
{
	internal const int MaxViewIds = 1000;
	static PeerState state = PeerState.PeerCreated;
	static int epoch;
	static int lastViewSubId;
	static readonly List<Room> rooms = new List<Room>();
	static readonly List<GameObject> instantiated = new List<GameObject>();
	internal static int operations, rpcs;

	public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();
	public static PhotonPlayer player { get; private set; } = new PhotonPlayer(true, -1, "");
	public static Room room { get; private set; }

	internal static void Reset()
	{
		state = PeerState.PeerCreated;
		epoch++;
		lastViewSubId = operations = rpcs = 0;
		rooms.Clear();
		instantiated.Clear();
		player = new PhotonPlayer(true, -1, "");
		room = null;
	}

	public static PeerState connectionStateDetailed { get { return state; } }

	// The peer drops at once on Disconnect (the callback follows), so Disconnecting reads as Disconnected here.
	public static ConnectionState connectionState
	{
		get
		{
			switch (state)
			{
				case PeerState.JoinedLobby: case PeerState.Joined: return ConnectionState.Connected;
				case PeerState.Connecting: case PeerState.Joining: case PeerState.Leaving: return ConnectionState.Connecting;
				default: return ConnectionState.Disconnected;
			}
		}
	}

	public static bool connected { get { return connectionState == ConnectionState.Connected; } }
	public static bool connectedAndReady { get { return connected; } }
	public static string playerName { get { return player.name; } set { player.name = value; } }
	public static bool isMasterClient { get { return player.isMasterClient; } }
	public static PhotonPlayer masterClient { get { return room == null ? null : room.master; } }
	public static PhotonPlayer[] playerList { get { return room == null ? new PhotonPlayer[0] : room.players.ToArray(); } }
	public static PhotonPlayer[] otherPlayers { get { return room == null ? new PhotonPlayer[0] : room.players.Where(p => p != player).ToArray(); } }

	// Sends a PUN callback to every active GameObject that has a MonoBehaviour.
	internal static void Send(string method, object arg = null)
	{
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Select(b => b.gameObject).Distinct().ToList())
		{
			if (!go) continue;
			if (arg == null) go.SendMessage(method, SendMessageOptions.DontRequireReceiver);
			else go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
		}
	}

	// Starts a server operation: the state changes now, the result arrives next frame unless a later operation replaced it.
	static void Operation(PeerState during, Action done)
	{
		operations++;
		state = during;
		int e = ++epoch;
		Host.Later(() => { if (e == epoch) done(); });
	}

	static void InLobby()
	{
		state = PeerState.JoinedLobby;
		Send("OnJoinedLobby");
		Send("OnReceivedRoomListUpdate");
	}

	static bool Ready(string operation)
	{
		if (state == PeerState.JoinedLobby) return true;
		Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby. State: " + state);
		return false;
	}

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (connectionState != ConnectionState.Disconnected)
		{
			Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + state);
			return false;
		}
		// The game version is ignored and no server is contacted. The client lands in the lobby
		// one frame later with OnJoinedLobby, as PUN does when it joins the lobby automatically.
		Operation(PeerState.Connecting, InLobby);
		return true;
	}

	public static void Disconnect()
	{
		if (connectionState == ConnectionState.Disconnected) return;
		LeaveCurrentRoom();
		operations++;
		state = PeerState.Disconnecting;
		int e = ++epoch;
		Host.Later(() => { if (e == epoch) state = PeerState.Disconnected; Send("OnDisconnected"); });
	}

	public static RoomInfo[] GetRoomList()
	{
		return connected ? rooms.Where(r => r.visible).ToArray<RoomInfo>() : new RoomInfo[0];
	}

	public static bool CreateRoom(string roomName)
	{
		return CreateRoom(roomName, true, true, 0);
	}

	public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers)
	{
		return CreateRoom(roomName, isVisible, isOpen, maxPlayers, null, null);
	}

	// All room properties are listed in the lobby here; propsToListInLobby is accepted as given.
	public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
	{
		if (!Ready("CreateRoom")) return false;
		string name = roomName ?? Guid.NewGuid().ToString();
		Room created = new Room(name, customRoomProperties, maxPlayers, isOpen, isVisible);
		Operation(PeerState.Joining, () =>
		{
			if (FindRoom(name) != null) { state = PeerState.JoinedLobby; Send("OnPhotonCreateRoomFailed"); return; }
			rooms.Add(created);
			Enter(created);
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!Ready("JoinRoom")) return false;
		Operation(PeerState.Joining, () =>
		{
			Room r = FindRoom(roomName);
			if (r == null || !r.open || r.full) { state = PeerState.JoinedLobby; Send("OnPhotonJoinRoomFailed"); }
			else Enter(r);
		});
		return true;
	}

	public static bool JoinRandomRoom()
	{
		if (!Ready("JoinRandomRoom")) return false;
		Operation(PeerState.Joining, () =>
		{
			// Takes the first open, visible room with space, in list order. With PUN, the Photon
			// server makes the pick.
			Room r = rooms.FirstOrDefault(x => x.open && x.visible && !x.full);
			if (r == null) { state = PeerState.JoinedLobby; Send("OnPhotonRandomJoinFailed"); }
			else Enter(r);
		});
		return true;
	}

	public static bool LeaveRoom()
	{
		if (room == null)
		{
			Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one. State: " + state);
			return false;
		}
		LeaveCurrentRoom();
		Operation(PeerState.Leaving, InLobby);
		return true;
	}

	static Room FindRoom(string name)
	{
		return rooms.FirstOrDefault(r => r.name == name);
	}

	static PhotonPlayer AddPlayer(Room r, PhotonPlayer p)
	{
		p.ID = ++r.lastActorId;
		r.players.Add(p);
		if (r.master == null) r.master = p;
		return p;
	}

	static void Enter(Room r)
	{
		AddPlayer(r, player);
		room = r;
		state = PeerState.Joined;
		Send("OnJoinedRoom");
	}

	static void RemovePlayer(Room r, PhotonPlayer p)
	{
		r.players.Remove(p);
		if (r.players.Count == 0) rooms.Remove(r);
		else if (r.master == p) r.master = r.players.OrderBy(x => x.ID).First();
	}

	// Leaving destroys what this client instantiated in the room, as PUN's cleanup does.
	static void LeaveCurrentRoom()
	{
		if (room == null) return;
		foreach (GameObject go in instantiated) if (go) UnityEngine.Object.Destroy(go);
		instantiated.Clear();
		RemovePlayer(room, player);
		room = null;
		player.ID = -1;
	}

	internal static PhotonPlayer Find(int id)
	{
		return room == null ? null : room.players.FirstOrDefault(p => p.ID == id);
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		if (room == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + state);
			return null;
		}
		GameObject prefab = Resources.Load<GameObject>(prefabName);
		if (prefab == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
			return null;
		}
		PhotonView view = prefab.GetComponent<PhotonView>();
		if (view == null)
		{
			Debug.LogError("PhotonNetwork.Instantiate() can only instantiate objects with a PhotonView component. This prefab does not have one: " + prefabName);
			return null;
		}
		// The id is set on the prefab while cloning, so the clone's Awake already sees its view id.
		view.viewID = view.instantiationId = player.ID * MaxViewIds + (++lastViewSubId);
		// Clones locally only. The group is ignored, and no instantiate event reaches other
		// players, whereas PUN sends one so they create the object too.
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		view.viewID = view.instantiationId = 0;
		instantiated.Add(go);
		return go;
	}

	public static void Destroy(GameObject targetGo)
	{
		PhotonView view = targetGo.GetComponent<PhotonView>();
		if (view == null)
		{
			Debug.LogError("Destroy(targetGo) failed, cause targetGo has no PhotonView. " + targetGo.name);
			return;
		}
		if (!view.isMine && !isMasterClient)
		{
			Debug.LogError("Failed to Destroy PhotonView " + view.viewID + ". Client is neither owner nor masterClient taking over for owner who left.");
			return;
		}
		instantiated.Remove(targetGo);
		// Destroys the object locally only. PUN also tells the other players to destroy their
		// copy.
		UnityEngine.Object.Destroy(targetGo);
	}

	// The in-process server shares this machine's clock, so there is no offset to fetch.
	public static void FetchServerTimestamp()
	{
	}

	// Host side: a room another player hosts appears on the server (and in the lobby's list).
	public static Room AddRemoteRoom(string name, int players, int maxPlayers, Hashtable props)
	{
		Room r = new Room(name, props, maxPlayers, true, true);
		for (int i = 1; i <= players; i++) AddPlayer(r, new PhotonPlayer(false, 0, "Player" + i));
		rooms.Add(r);
		if (state == PeerState.JoinedLobby) Host.Later(() => Send("OnReceivedRoomListUpdate"));
		return r;
	}

	// Host side: a remote player joins or leaves the room this client is in.
	public static PhotonPlayer AddRemotePlayer(string name)
	{
		PhotonPlayer p = AddPlayer(room, new PhotonPlayer(false, 0, name));
		Host.Later(() => Send("OnPhotonPlayerConnected", p));
		return p;
	}

	public static void RemoveRemotePlayer(PhotonPlayer p)
	{
		RemovePlayer(room, p);
		Host.Later(() => Send("OnPhotonPlayerDisconnected", p));
	}

	// Host side: an RPC a remote player sent reaches this client next frame.
	public static void RemoteRPC(PhotonView view, string methodName, PhotonPlayer sender, params object[] parameters)
	{
		Host.Later(() => { if (view) view.Execute(methodName, parameters, sender); });
	}
}
