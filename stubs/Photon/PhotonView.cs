// Stand-in for the Photon PUN networking library (plain, in-process, one local client): views, RPCs, streams, helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class PhotonMessageInfo
{
	public readonly PhotonPlayer sender;
	public readonly double timestamp;
	public readonly PhotonView photonView;

	public PhotonMessageInfo(PhotonPlayer player, double timestamp, PhotonView view)
	{
		sender = player;
		this.timestamp = timestamp;
		photonView = view;
	}
}

// A writing stream collects what SendNext gives; a reading stream hands out the given values in order.
public class PhotonStream
{
	readonly bool write;
	readonly Queue<object> data;

	public PhotonStream(bool write, object[] incomingData)
	{
		this.write = write;
		data = new Queue<object>(incomingData ?? new object[0]);
	}

	public bool isWriting { get { return write; } }
	public bool isReading { get { return !write; } }
	public int Count { get { return data.Count; } }
	public object[] ToArray() { return data.ToArray(); }

	public void SendNext(object obj)
	{
		if (!write) { Debug.LogError("Error: you cannot write/send to a stream that is in \"reading\" mode"); return; }
		data.Enqueue(obj);
	}

	public object ReceiveNext()
	{
		if (write) { Debug.LogError("Error: you cannot read this stream that you are writing!"); return null; }
		return data.Dequeue();
	}
}

public class PhotonView : MonoBehaviour
{
	public int viewID;
	public int instantiationId;
	public int prefix;

	public int ownerId { get { return viewID / PhotonNetwork.MaxViewIds; } }
	public bool isSceneView { get { return ownerId == 0; } }
	public PhotonPlayer owner { get { return PhotonNetwork.Find(ownerId); } }
	public bool isMine { get { return ownerId == PhotonNetwork.player.ID || (isSceneView && PhotonNetwork.isMasterClient); } }

	// Runs on this client only for targets that include it; Others reach nobody (no other client here).
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (!InRoom(methodName)) return;
		switch (target)
		{
			case PhotonTargets.All:
			// Buffered targets are not kept for players who join later, unlike PUN, which stores
			// buffered RPCs on the server for them.
			case PhotonTargets.AllBuffered:
				Execute(methodName, parameters, PhotonNetwork.player);
				break;
			case PhotonTargets.AllViaServer:
			case PhotonTargets.AllBufferedViaServer:
				Host.Later(() => { if (this) Execute(methodName, parameters, PhotonNetwork.player); });
				break;
			case PhotonTargets.MasterClient:
				// When this client is not the master, the call reaches nobody, unlike PUN, which
				// sends it to the master client.
				if (PhotonNetwork.isMasterClient) Execute(methodName, parameters, PhotonNetwork.player);
				break;
		}
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		// A call aimed at any other player reaches nobody here, unlike PUN, which delivers it to
		// that player.
		if (InRoom(methodName) && targetPlayer == PhotonNetwork.player) Execute(methodName, parameters, PhotonNetwork.player);
	}

	bool InRoom(string methodName)
	{
		PhotonNetwork.rpcs++;
		if (PhotonNetwork.room != null) return true;
		Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
		return false;
	}

	// Calls every [PunRPC] method of that name on this object's scripts, adding a PhotonMessageInfo where the method takes one.
	internal void Execute(string methodName, object[] args, PhotonPlayer sender)
	{
		args = args ?? new object[0];
		PhotonMessageInfo info = new PhotonMessageInfo(sender, PhotonNetwork.networkingPeer.ServerTimeInMilliSeconds / 1000.0, this);
		bool found = false;
		foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
		{
			foreach (MethodInfo m in script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (m.Name != methodName || !m.IsDefined(typeof(PunRPC), true)) continue;
				ParameterInfo[] ps = m.GetParameters();
				object[] callArgs;
				// Methods are matched by parameter count alone, with no type check, unlike PUN,
				// which also compares the argument types.
				if (ps.Length == args.Length) callArgs = args;
				else if (ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo)) callArgs = args.Concat(new object[] { info }).ToArray();
				else continue;
				found = true;
				Invoke(m, script, callArgs);
			}
		}
		if (!found) Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) property! Args: " + string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name)));
	}

	// For the host and tests: runs OnPhotonSerializeView of this object's scripts with the given stream.
	public void SerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// Every script that has the method is called, unlike PUN, which calls only the view's
		// observed components.
		foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
		{
			MethodInfo m = script.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null) Invoke(m, script, new object[] { stream, info });
		}
	}

	static void Invoke(MethodInfo m, object target, object[] args)
	{
		m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
	}
}

public static class Extensions
{
	public static PhotonView GetPhotonView(this GameObject go)
	{
		return go.GetComponent<PhotonView>();
	}
}

public class PunTeams : MonoBehaviour
{
	public enum Team : byte { none, red, blue }
	public const string PlayerPropertyKey = "team";
}

// The real one raycasts from the camera under the mouse each frame; here the host says what is under the mouse (Point) and
// each Update reports it in goPointedAt.
public class InputToEvent : MonoBehaviour
{
	static GameObject underMouse;
	public static GameObject goPointedAt;

	public static void Point(GameObject go) { underMouse = go; }

	void Update() { goPointedAt = underMouse; }
}

// Logs connection events and, every 10 s, simple traffic counts.
public class SupportLogging : MonoBehaviour
{
	public bool LogTrafficStats;

	void Start()
	{
		if (LogTrafficStats) InvokeRepeating("LogStats", 10, 10);
	}

	void LogStats()
	{
		Debug.Log("SupportLogger operations: " + PhotonNetwork.operations + " RPCs: " + PhotonNetwork.rpcs + " State: " + PhotonNetwork.connectionStateDetailed);
	}

	void LogBasics()
	{
		Room room = PhotonNetwork.room;
		Debug.Log("SupportLogger Info: State: " + PhotonNetwork.connectionStateDetailed + " Room: " + (room == null ? "none" : room.name + " players: " + room.playerCount)
			+ " Player: " + PhotonNetwork.player.ID + " '" + PhotonNetwork.playerName + "'" + (PhotonNetwork.isMasterClient ? " (master)" : ""));
	}

	void OnJoinedLobby() { Debug.Log("SupportLogger OnJoinedLobby."); LogBasics(); }
	void OnJoinedRoom() { Debug.Log("SupportLogger OnJoinedRoom."); LogBasics(); LogStats(); }
	void OnDisconnected() { Debug.Log("SupportLogger OnDisconnected."); LogBasics(); }
}
