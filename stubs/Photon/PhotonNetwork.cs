// Stand-in for the networking library's PUN classic entry point (PhotonNetwork). No server: one client in
// this process, its rooms kept in memory. What a server would answer (connect, join, create, the echo of
// an event) arrives in the next frame, dispatched from the kept handler's Update as PUN's handler does (so
// a newly loaded scene's objects have had their Start); RPCs run at once, as PUN runs them locally.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using ExitGames.Client.Photon;

public static class PhotonNetwork
{
	public delegate void EventCallback(byte eventCode, object content, int senderId);

	public static EventCallback OnEventCall;

	// What Resources would hold: the prefabs Instantiate / InstantiateSceneObject clone, by name
	// (filled by the scene builders).
	public static Dictionary<string, GameObject> PrefabCache = new Dictionary<string, GameObject>();

	public static AuthenticationValues AuthValues
	{
		get { return s.auth; }
		set { s.auth = value; }
	}

	public static string playerName
	{
		get { return player.name; }
		set { player.name = value; }
	}

	public static PhotonPlayer player { get { return s.player; } }

	public static bool connectedAndReady { get { return s.connected; } }

	public static Room room { get { return s.room; } }

	public static PhotonPlayer[] playerList
	{
		get { return room != null ? room.players.ToArray() : new PhotonPlayer[0]; }
	}

	public static bool isMasterClient
	{
		get { return room != null && room.masterClientId == player.ID; }
	}

	// This client's state lives as long as its kept handler object: the engine's Reset (tests)
	// destroys it, and the next use starts a client that never connected.
	class State
	{
		public AuthenticationValues auth;
		public PhotonPlayer player = new PhotonPlayer();
		public Room room;
		public bool connected, connecting;
		public List<Room> rooms = new List<Room>();
		public int lastViewId, lastSceneViewId;
		public float nextSerialize;
		public List<Action> answers = new List<Action>();
	}

	static State state;
	static PhotonHandler handler;

	static State s
	{
		get
		{
			if (handler == null)
			{
				state = new State();
				OnEventCall = null;
				GameObject go = new GameObject("PhotonMono");
				UnityEngine.Object.DontDestroyOnLoad(go);
				handler = go.AddComponent<PhotonHandler>();
			}
			return state;
		}
	}

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (s.connected || s.connecting)
			return false;
		s.connecting = true;
		answer(delegate
		{
			s.connecting = false;
			s.connected = true;
			EngineHost.Broadcast("OnConnectedToPhoton");
			EngineHost.Broadcast("OnJoinedLobby");
		});
		return true;
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!s.connected || room != null)
			return false;
		answer(delegate
		{
			Room created = new Room(string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName, roomOptions ?? new RoomOptions());
			s.rooms.Add(created);
			enter(created);
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!s.connected || room != null)
			return false;
		answer(delegate
		{
			Room found = s.rooms.Find(r => r.name == roomName);
			if (found == null || !found.IsOpen || found.isFull)
				EngineHost.Broadcast("OnPhotonJoinRoomFailed", new object[] { new object[] { (short)32758, "Game does not exist" } });
			else
				enter(found);
		});
		return true;
	}

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		if (!s.connected || room != null)
			return false;
		answer(delegate
		{
			Room found = s.rooms.Find(r => r.IsOpen && r.IsVisible && !r.isFull
				&& (expectedMaxPlayers == 0 || r.maxPlayers == expectedMaxPlayers)
				&& r.matches(expectedCustomRoomProperties));
			if (found == null)
				EngineHost.Broadcast("OnPhotonRandomJoinFailed", new object[] { new object[] { (short)32760, "No match found" } });
			else
				enter(found);
		});
		return true;
	}

	// Leaves at once; a room left empty is gone, as a server drops it.
	public static bool LeaveRoom()
	{
		if (room == null)
			return false;
		room.players.Remove(player);
		if (room.players.Count == 0)
			s.rooms.Remove(room);
		s.room = null;
		player.ID = -1;
		return true;
	}

	public static void SetPlayerCustomProperties(Hashtable customProperties)
	{
		if (customProperties == null)
			return;
		foreach (KeyValuePair<object, object> pair in customProperties)
		{
			if (pair.Value == null)
				player.CustomProperties.Remove(pair.Key);
			else
				player.CustomProperties[pair.Key] = pair.Value;
		}
	}

	// The server echoes an event to the receivers it names: with one client, All, or target actors that
	// hold it. Cached events stay with the room for later joiners.
	public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
	{
		if (room == null)
			return false;
		if (options == null)
			options = new RaiseEventOptions();
		int sender = player.ID;
		if (options.CachingOption == EventCaching.AddToRoomCache)
			room.cache.Add(new CachedEvent(eventCode, eventContent, sender));
		bool toMe = options.TargetActors != null
			? Array.IndexOf(options.TargetActors, sender) >= 0
			: options.Receivers == ReceiverGroup.All;
		if (toMe)
			answer(delegate { deliver(eventCode, eventContent, sender); });
		return true;
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		return instantiate(prefabName, position, rotation, player.ID);
	}

	// A scene object: owned by nobody, controlled by the master client.
	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		return instantiate(prefabName, position, rotation, 0);
	}

	public static int AllocateSceneViewID()
	{
		return ++s.lastSceneViewId;
	}

	public static void Destroy(PhotonView targetView)
	{
		if (targetView != null)
			UnityEngine.Object.Destroy(targetView.gameObject);
	}

	public static void Destroy(GameObject targetGo)
	{
		if (targetGo != null)
			UnityEngine.Object.Destroy(targetGo);
	}

	// Runs the [PunRPC] method of that name on every component of the view's object when the targets
	// include this client (All, AllBuffered); Others and OthersBuffered reach nobody here.
	public static void RPC(PhotonView view, string methodName, PhotonTargets target, bool encrypt, params object[] parameters)
	{
		if (view == null || (target != PhotonTargets.All && target != PhotonTargets.AllBuffered))
			return;
		object[] args = parameters ?? new object[0];
		bool found = false;
		foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>())
		{
			foreach (MethodInfo m in EngineHost.Methods(mb.GetType(), methodName))
			{
				if (m.IsDefined(typeof(PunRPC), false) && fits(m.GetParameters(), args))
				{
					found = true;
					invoke(m, mb, args);
				}
			}
		}
		if (!found)
			Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" that takes " + args.Length + " argument(s)");
	}

	static bool fits(ParameterInfo[] ps, object[] args)
	{
		if (ps.Length != args.Length)
			return false;
		for (int i = 0; i < ps.Length; i++)
		{
			if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i]))
				return false;
		}
		return true;
	}

	// An exception in the called method comes out as itself, as from a direct call.
	static void invoke(MethodInfo m, object target, object[] args)
	{
		try
		{
			m.Invoke(target, args);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}

	static GameObject instantiate(string prefabName, Vector3 position, Quaternion rotation, int ownerId)
	{
		GameObject prefab;
		if (!PrefabCache.TryGetValue(prefabName, out prefab) || prefab == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
			return null;
		}
		// The ids go on the prefab's views for the copy, so that the clone's Awake already sees them.
		PhotonView[] views = prefab.GetComponentsInChildren<PhotonView>(true);
		foreach (PhotonView v in views)
		{
			v.viewID = ownerId == 0 ? AllocateSceneViewID() : ownerId * 1000 + ++s.lastViewId;
			v.ownerId = ownerId;
		}
		GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation);
		foreach (PhotonView v in views)
		{
			v.viewID = 0;
			v.ownerId = 0;
		}
		PhotonMessageInfo info = new PhotonMessageInfo(player, Time.time, go.GetComponent<PhotonView>());
		foreach (UnityEngine.MonoBehaviour mb in go.GetComponents<UnityEngine.MonoBehaviour>())
			EngineHost.Call(mb, "OnPhotonInstantiate", info);
		return go;
	}

	// This client becomes the room's next actor, and its master if it has none.
	static void enter(Room joined)
	{
		s.room = joined;
		s.lastViewId = 0;
		player.ID = ++joined.lastActor;
		joined.players.Add(player);
		if (joined.masterClientId == 0)
			joined.masterClientId = player.ID;
		EngineHost.Broadcast("OnJoinedRoom");
		foreach (CachedEvent e in joined.cache.ToArray())
			deliver(e.code, e.content, e.sender);
	}

	static void deliver(byte code, object content, int sender)
	{
		if (OnEventCall != null)
			OnEventCall(code, content, sender);
	}

	// What the server answers comes with the next frame's dispatch.
	static void answer(Action action)
	{
		s.answers.Add(action);
	}

	internal static void dispatch()
	{
		Action[] due = s.answers.ToArray();
		s.answers.Clear();
		foreach (Action a in due)
			EngineHost.Guard(a);
	}

	// Ten times a second in a room, the views this client controls write their state for the others
	// (with one client nobody reads it back).
	internal static void serialize()
	{
		if (room == null || Time.time < s.nextSerialize)
			return;
		s.nextSerialize = Time.time + 0.1f;
		foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>())
		{
			if (!view.isMine)
				continue;
			PhotonStream stream = new PhotonStream();
			PhotonMessageInfo info = new PhotonMessageInfo(player, Time.time, view);
			foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>())
				if (mb.enabled)
					EngineHost.Call(mb, "OnPhotonSerializeView", stream, info);
		}
	}

	internal struct CachedEvent
	{
		public byte code;
		public object content;
		public int sender;

		public CachedEvent(byte code, object content, int sender)
		{
			this.code = code;
			this.content = content;
			this.sender = sender;
		}
	}
}

// The kept object that holds the client's state and runs its per-frame work.
internal class PhotonHandler : UnityEngine.MonoBehaviour
{
	void Update()
	{
		PhotonNetwork.dispatch();
		PhotonNetwork.serialize();
	}
}
