/*
 * Drives the trip from the garage into a networked battle. play records the lobby mode and routes
 * through the "transition" scene, which loads the level after three seconds. When that level
 * loads, OnSceneLoaded joins a random room, creates a squad room or joins a squad room by roomID,
 * depending on lobbyMode. The Photon callbacks below are found by name. They pick a team, start
 * ModeController and the lobby UI, recover from failed joins, and keep lobby slots and bot control
 * in step with players leaving or the master client changing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Service_Connect : MonoBehaviour 
{
	public static Service_Connect instance;
	public static string nextScene;

	public GameMode gameMode;
	MonoBehaviour modeScript;
	int[] statTeam; 

	public int[] roomRageLevel;

	public LobbyMode lobbyMode;
	public string roomID;
	bool isJoinRoomFailed;

	void Awake()
	{
		if (instance != null) 
		{
			Destroy (gameObject);
			Destroy (this);
			return;
		}
		instance = this; 
	}

	/// <summary>
	/// Counts follow-up runs of setControllBots; it is never reset.
	/// </summary>
	int numSetControlBots;
	void Start()
	{
		// Every scene load, including the transition and garage scenes, goes through
		// OnSceneLoaded, which drives the join step.
		SceneManager.sceneLoaded += OnSceneLoaded;
		rangeLevels = new List<int[]>();
		rangeLevels.Add(new int[2] { 0, 5 });
	}

	void Update() 
	{
		
	}

	void createSquad()
	{
		Debug.LogError ("Создаем комнату для отряда.......");
		lobbyMode = LobbyMode.CreateSquad;
		// The room is named by the player's playfabID field and hidden from the lobby, so others
		// can only enter by joining that exact name.
		RoomOptions roomOptions = new RoomOptions ();
		roomOptions.MaxPlayers = 10;
		roomOptions.IsVisible = false;
		ExitGames.Client.Photon.Hashtable customParams = new ExitGames.Client.Photon.Hashtable();
		customParams.Add("v", Service_AccountManager.instance.currVersion);
		roomOptions.CustomRoomProperties = customParams;
		// Exposing "v" to the lobby lets random joins filter on the same version string.
		roomOptions.CustomRoomPropertiesForLobby = new string[] { "v" };
		PhotonNetwork.CreateRoom(Service_PlayerData.instance.playfabID, roomOptions, TypedLobby.Default);
	}

	public void joinToSquad()
	{
		Debug.LogError ("Присоединяемся к отряду.......");
		lobbyMode = LobbyMode.JoinSquad;
		PhotonNetwork.JoinRoom (roomID);
	}

	public static void loadScene(string sceneName)
	{
		nextScene = sceneName;
		SceneManager.LoadScene ("transition");
	}

	public void play(LobbyMode lobbyMode_ = LobbyMode.Normal)
	{
		lobbyMode = lobbyMode_;
		switch(lobbyMode)
		{
		case LobbyMode.Normal:
			Debug.LogError ("Присоединяемся к рандомной комнате...");
			break;
		case LobbyMode.CreateSquad:
			Debug.LogError ("Создаем комнату для отряда...");
			break;
		case LobbyMode.JoinSquad:
			Debug.LogError ("Присоединяемся к отряду...");
			break;
		}
		// loadScene goes through the transition scene; the actual room join waits for the level's
		// sceneLoaded event.
		UI_Func_Controller.instance.hideAll(true);
		loadScene (getLevelName ());
	}

	void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		if (scene.name != "test_garage" && scene.name != "transition") 
		{
			switch(lobbyMode)
			{
			case LobbyMode.Normal:
				Debug.LogError ("Присоединяемся к рандомной комнате.......");
				ExitGames.Client.Photon.Hashtable myProps = new ExitGames.Client.Photon.Hashtable();
				myProps.Add("v", Service_AccountManager.instance.currVersion);
				// Only rooms whose "v" property equals this client's version match; 0 leaves the
				// player count unfiltered.
				PhotonNetwork.JoinRandomRoom (myProps, 0);
				break;
			case LobbyMode.CreateSquad:
				createSquad();
				break;
			case LobbyMode.JoinSquad:
				joinToSquad();
                break;
			}
		}
		if (scene.name == "transition") 
		{
			// Invoke finds loadNextScene by name, so renaming the method breaks the transition.
			Invoke ("loadNextScene", 3f);
		}
		// The flag set by OnPhotonJoinRoomFailed is shown once back in the garage and then
		// cleared.
		if (scene.name == "test_garage" && isJoinRoomFailed) 
		{
			isJoinRoomFailed = false;
            UI_Func_Controller.instance.viewAlert ("Невозможно присоединиться, т.к. бой уже начался!", 3f);
		}
	}

	void loadNextScene()
	{
		SceneManager.LoadScene (nextScene);
	}

	/////////////// Photon //////////////

	public void connectToPhoton()
	{
		Debug.LogError ("Присоединяемся к фотону...");
		PhotonNetwork.AuthValues = new AuthenticationValues ();
		PhotonNetwork.AuthValues.UserId = Service_PlayerData.instance.playfabID;
		PhotonNetwork.AuthValues = new AuthenticationValues(Service_PlayerData.instance.playfabID);
		PhotonNetwork.AuthValues.AuthType = CustomAuthenticationType.Custom;
		PhotonNetwork.AuthValues.AddAuthParameter("username", Service_PlayerData.instance.playfabID);
		PhotonNetwork.AuthValues.AddAuthParameter("token", "token");
		PhotonNetwork.playerName = Service_PlayerData.instance.playfabID;
		// These properties are set before connecting and are read back by OnPhotonPlayerConnected
		// and OnPhotonPlayerDisconnected under the same keys, so the key names must stay in sync.
		PhotonNetwork.SetPlayerCustomProperties(new ExitGames.Client.Photon.Hashtable() 
			{
				{ "PlayfabID", Service_PlayerData.instance.playfabID },
				{ "Name", Service_PlayerData.instance.displayName },
				{ "Level", Service_PlayerData.instance.playerLevel },
				{ "Avatar", Service_PlayerData.instance.getCurrAvatar().avatarID },
			}
		);
		PhotonNetwork.AuthValues.UserId = Service_PlayerData.instance.playfabID;
		PhotonNetwork.ConnectUsingSettings(Service_AccountManager.instance.currVersion);
	}

	void OnConnectedToPhoton()
    {
		Debug.LogError ("Присоединяемся...OK!");
		// The restored message is shown only while the alert window is still open, as it is after
		// OnDisconnectedFromPhoton.
		if (UI_Func_Controller.instance.window_alert.gameObject.activeSelf)
			UI_Func_Controller.instance.viewAlert ("Соединение восстановлено!", 1f);
    }

	void OnFailedToConnectToPhoton()
	{
		Debug.LogError ("Присоединяемся...ERROR");
	}

	void OnJoinedLobby()
	{
		Debug.LogError ("Присоединяемся к фотону...OK!");
	}

	void OnJoinedRoom()
	{
		// Normal rooms call SetAvailableTeam with false and both squad modes with true; the result
		// is passed to ModeController, and the lobby UI starts a second later.
		switch(lobbyMode)
		{
		case LobbyMode.Normal:
			Debug.LogError ("Присоединяемся к рандомной комнате...OK!");
			statTeam = PhotonNetwork.player.SetAvailableTeam(false);
			break;
		case LobbyMode.CreateSquad:
			Debug.LogError ("Создаем комнату для отряда...ОК!");
			statTeam = PhotonNetwork.player.SetAvailableTeam(true);
			break;
		case LobbyMode.JoinSquad:
			Debug.LogError ("Присоединяемся к отряду...OK!");
			statTeam = PhotonNetwork.player.SetAvailableTeam(true);
			break;
		}
		ModeController.instance.init(gameMode, statTeam);
		Invoke ("initLobby", 1f);
	}

	void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
		// OnSceneLoaded reads this flag when the garage loads and shows an alert.
		isJoinRoomFailed = true;
		loadScene("test_garage");
	}

	void OnDisconnectedFromPhoton()
	{
		if (ModeScene.instance) 
		{
			ModeScene.instance.disconnectGO.SetActive (true);
		}
		UI_Func_Controller.instance.viewAlert ("Соединение разорвано!\nИдет соединение...", 0f);
	}

	void OnPhotonPlayerDisconnected(PhotonPlayer other) 
    {
        // Players are identified by the "PlayfabID" custom property set in connectToPhoton.
        UI_Vis_Lobby.instance.removePlayer(other.CustomProperties["PlayfabID"].ToString());
    }

	void OnPhotonPlayerConnected(PhotonPlayer other) 
    {
		UI_Vis_Lobby.instance.addPlayer(other.CustomProperties["PlayfabID"].ToString(), other.CustomProperties["Name"].ToString(), other.CustomProperties["Level"].ToString(), other.CustomProperties["Avatar"].ToString());
    }

	public void OnMasterClientSwitched(PhotonPlayer player)
	{
		// Only the client that became master does this work. It reopens the room to the lobby
		// unless the squad panel is active and clears lobby bots. Mid-battle, it also takes over
		// bot control after one second.
		if (PhotonNetwork.isMasterClient) 
		{
			if (UI_Vis_Lobby.instance) 
			{
				if (!UI_Vis_Lobby.instance.mode_Squad.activeSelf)
				{
					PhotonNetwork.room.IsVisible = true;
				}
				UI_Vis_Lobby.instance.removeAllBotsInvoke ();
			}
			if (ModeController.instance && ModeController.instance.isBattle) 
			{
				Invoke ("setControllBots", 1f);
			}
		}
	}

	void setControllBots()
	{
		// Master status and battle state are checked again because this runs delayed and may fire
		// after either has changed.
		if (PhotonNetwork.isMasterClient && ModeController.instance && ModeController.instance.isBattle)  
		{
			ModeController.instance.findCars ();
			for (int i = 0; i < ModeController.instance.players.Count; i++)
			{
				// Only cars with an AI_Car component are treated as bots. Each is reinitialised,
				// all its turrets are made controllable with fire-at-target off, and its targets
				// are searched again.
				if (ModeController.instance.players [i] != null && ModeController.instance.players [i].GetComponent<AI_Car> ()) 
				{
					ModeController.instance.players [i].GetComponent<AI_Car> ().init ();
					Car_Sync car = ModeController.instance.players [i];
					for (int j = 0; j < car.turretController.Count; j++) 
					{
						car.turretController [j].isCanControll = true;
						car.turretController [j].isFireTarget = false;
					}
					car.findTargets ();
				}
			}
			// Reruns once a second until the counter reaches five, so a first switch yields up to
			// six passes and later switches only one.
			if (numSetControlBots < 5) 
			{
				numSetControlBots++;
				Invoke ("setControllBots", 1f);
			}
		}
	}

	void initLobby() 
    {
        UI_Vis_Lobby.instance.init();
    }

	/// <summary>
	/// When the random join fails, a new room with a ten-character random name is created instead,
	/// using the same size and version property as squad rooms.
	/// </summary>
	void OnPhotonRandomJoinFailed()
	{
		Debug.Log("JoinFailed");
		RoomOptions roomOptions = new RoomOptions ();
		roomOptions.MaxPlayers = 10;
		ExitGames.Client.Photon.Hashtable customParams = new ExitGames.Client.Photon.Hashtable();
		customParams.Add("v", Service_AccountManager.instance.currVersion);
		roomOptions.CustomRoomProperties = customParams;
		roomOptions.CustomRoomPropertiesForLobby = new string[] { "v" };
		PhotonNetwork.CreateRoom(Service_AccountManager.instance.RandomString(10), roomOptions, TypedLobby.Default);
	}

	public void closeRoom()
	{
		// Only the master client changes room flags; others return without effect.
		if (!PhotonNetwork.isMasterClient)
			return;
		PhotonNetwork.room.IsOpen = false;
		PhotonNetwork.room.IsVisible = false;
	}

	string getLevelName()
	{
		string resultName = string.Empty;
		// CapturePoints maps to "Level_1" and OnePoint to "Level_2"; any other mode yields an
		// empty name.
		switch(gameMode)
		{
		case GameMode.CapturePoints:
			resultName = "Level_1";
			break;
		case GameMode.OnePoint:
			resultName = "Level_2";
			break;
		}
		return resultName;
	}

	public List<int[]> rangeLevels;
	string getLevelMatch()
	{
		roomRageLevel = new int[2]{0, 5};
		int currLevel = Service_PlayerData.instance.playerLevel;
		string resultMatchLevels = string.Empty;
		for (int i = 0; i < rangeLevels.Count; i++)
		{
			// The lower bound is exclusive. Level 3 gives "0-5" and roomRageLevel {0, 5}, while
			// level 0 matches nothing and returns empty. With overlapping ranges the last match
			// wins.
			if (currLevel > rangeLevels [i][0] && currLevel <= rangeLevels [i][1]) 
			{
				resultMatchLevels = string.Empty + rangeLevels [i][0] + "-" + rangeLevels [i][1];
				roomRageLevel[0] = rangeLevels [i][0];
				roomRageLevel[1] = rangeLevels [i][1];
			}
		}
		return resultMatchLevels;
	}
}
