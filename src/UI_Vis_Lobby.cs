/*
 * Runs the pre-battle lobby window: a countdown in Update, the list of players taken from Photon
 * custom properties, and the local player's car slots. Players are kept in players_Info as
 * seven-field string rows, and every change rebuilds the ally and enemy slot views through
 * updatePlayerList. In a normal lobby, once the countdown is under 15 seconds the room is closed.
 * Under 10 seconds the master client adds bots, and at zero it starts the battle. In a squad
 * lobby, zero instead makes the master client switch everyone to the normal lobby through
 * clickReadySquad. init does its work only once, and if it runs before Start has set instance,
 * addPlayer drops every player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Vis_Lobby : MonoBehaviour, IVisWindow
{
    /// <summary>
    /// Set in Start. addPlayer and removePlayer return early while it is null, and UI_Vis_Lobby_Car
    /// reaches this window through it.
    /// </summary>
    public static UI_Vis_Lobby instance = null;

    /// <summary>
    /// Row layout: 0 player ID, 1 name, 2 level, 3 avatar, 4 team as text ("0" until a team
    /// arrives), 5 car ID, 6 extra data. setupPlayers does not clear it, so rows survive a rebuild
    /// of the player list.
    /// </summary>
    public List<string[]> players_Info = new List<string[]>();

    /// <summary>
    /// Fixed slot views. isOur puts each one on the ally or the enemy side, and a slot counts as
    /// free while its playerID is empty.
    /// </summary>
    public UI_Vis_Lobby_Player[] allSlots;

    public Text mode_name;
    public Text mode_desc;
    public Text timer;
    public Text status;

    public RectTransform enemies_scroll;
    public Transform enemies_scroll_itemParent;
    public List<GameObject> enemies_listItemsGO = new List<GameObject>();

    public RectTransform players_scroll;
    public Transform players_scroll_itemParent;
    public List<GameObject> players_listItemsGO = new List<GameObject>();
    /// <summary>
    /// IDs added through addPlayer. setupPlayers resets this list but not players_Info, so
    /// addPlayer checks both lists to reject duplicates.
    /// </summary>
    public List<string> players_IDs = new List<string>();

    public RectTransform cars_scroll;
    public Transform cars_scroll_itemParent;
    public List<GameObject> cars_listItemsGO = new List<GameObject>();

    public bool isReady = false;
    public bool isTimerBattle = false;
    /// <summary>
    /// Seconds left in the countdown. The normal length comes from timerBattle_Max, and a master
    /// client that created a squad gets 30 seconds instead.
    /// </summary>
    public float timerBattle = 0;
    public float timerBattle_Max = 60;
    /// <summary>
    /// Collects deltaTime so that the master broadcast and the room-closing check run about once
    /// per second instead of every frame.
    /// </summary>
    public float sec = 0;

    public GameObject btnReady;
    public GameObject btnUnReady;

    public GameObject mode_Normal;
    public GameObject mode_Squad;
    /// <summary>
    /// Set in Start for CreateSquad and JoinSquad and cleared by clickReadySquad. It chooses which
    /// end-of-countdown branch Update takes.
    /// </summary>
    public bool isSquadLobby = false;

    public UI_Vis_Lobby_Player[] squad_allSlots;
    public List<GameObject> squad_players_listItemsGO = new List<GameObject>();

    public GameObject squad_btn_Begin;
    public GameObject squad_btn_Leave;
    public GameObject squad_txt_Desc;
    public Text squad_txt_Timer;

    /// <summary>
    /// Makes the master call addBots only once per countdown. removeAllBots resets it so bots can
    /// be added again.
    /// </summary>
    private bool isBotSpawn = false;
    /// <summary>
    /// Makes the master call clickReadySquad only once when the squad countdown reaches zero,
    /// because in that branch isTimerBattle stays true.
    /// </summary>
    private bool isClickReadySquad = false;
    private bool isSetup = false;

    private void Start()
    {
        instance = this;

        timer.text = string.Empty;
        status.text = "ВЫ НЕ ГОТОВЫ";

        // Countdown length: 50 seconds normally, 15 when isIgnoreVersion is set. A squad creator
        // overrides this with 30 below.
        if (!Service_AccountManager.instance.isIgnoreVersion)
        {
            timerBattle_Max = 50;// 50
        }
        else
        {
            timerBattle_Max = 15;
        }
        timerBattle = timerBattle_Max;

        btnReady.SetActive(true);
        btnUnReady.SetActive(false);

        isTimerBattle = true;

        timer.gameObject.SetActive(true);

        // isReady starts false and clickReady toggles it, so this call sends ready = true at once
        // and the player enters the lobby already ready.
        clickReady();

        if ((Service_Connect.instance.lobbyMode == LobbyMode.CreateSquad) || (Service_Connect.instance.lobbyMode == LobbyMode.JoinSquad))
        {
            mode_Normal.SetActive(false);
            mode_Squad.SetActive(true);

            isSquadLobby = true;

            // The squad creator gets a 30-second countdown, the Begin button and a visible squad
            // timer. Joiners keep the default length but see a Leave button and a description, and
            // their squad timer text is hidden.
            if (Service_Connect.instance.lobbyMode == LobbyMode.CreateSquad)
            {
                timerBattle_Max = 30;
                timerBattle = timerBattle_Max;

                squad_btn_Begin.SetActive(true);
                squad_btn_Leave.SetActive(false);
                squad_txt_Desc.SetActive(false);

                squad_txt_Timer.gameObject.SetActive(true);
            }
            else
            {
                squad_btn_Begin.SetActive(false);
                squad_btn_Leave.SetActive(true);
                squad_txt_Desc.SetActive(true);

                squad_txt_Timer.gameObject.SetActive(false);
            }
        }
    }

    private void Update()
    {
        if (isTimerBattle)
        {
            if(timerBattle > 0)
            {
                // Runs every frame while time remains, so the countdown follows real time and does
                // not depend on the once-per-second tick below.
                timerBattle -= Time.deltaTime;

                // At 60 fps, sec goes past 1 after about 61 frames and is then reset to 0. The
                // reset frame adds no time, so the tick runs slightly slower than once per second.
                if(sec < 1)
                {
                    sec += Time.deltaTime;
                }
                else
                {
                    sec = 0;

                    if (PhotonNetwork.isMasterClient)
                    {
                        // Only the master broadcasts, and it sends the rounded remaining time:
                        // 47.6 seconds is sent as 48.
                        ModeController.instance.sendTimer(Mathf.RoundToInt(timerBattle));
                    }


                    if(!isSquadLobby)
                    {
                        // Checked only on the once-per-second tick, and only in a normal lobby.
                        // The room is closed once, while it is still open, after less than 15
                        // seconds remain.
                        if (timerBattle < 15)
                        {
                            // закрыть открытую комнату с возможностью присоединится к другим игрокам

                            if (PhotonNetwork.room != null)
                            {
                                if (PhotonNetwork.room.IsOpen)
                                {
                                    Service_Connect.instance.closeRoom();
                                }
                            }
                        }
                    }
                }

                if (!isSquadLobby)
                {
                    if (!isBotSpawn)
                    {
                        // In a normal lobby the master adds bots on the first frame that has less
                        // than 10 seconds left. isBotSpawn stops any repeat call.
                        if (timerBattle < 10)
                        {
                            if (PhotonNetwork.isMasterClient)
                            {
                                isBotSpawn = true;
                                ModeController.instance.addBots();
                            }
                        }
                    }
                }
            }
            else
            {
                // Normal lobby: the countdown stops, and the master alone sends the battle start.
                // Squad lobby: the master switches to the normal lobby. clickReadySquad refills
                // timerBattle and clears isSquadLobby, so the still-running countdown then goes
                // through the normal path.
                if (!isSquadLobby)
                {
                    isTimerBattle = false;
                    timerBattle = 0;

                    if (PhotonNetwork.isMasterClient)
                    {
                        ModeController.instance.startBattleSend();
                    }
                }
                else
                {
                    if (PhotonNetwork.isMasterClient)
                    {
                        if (!isClickReadySquad)
                        {
                            isClickReadySquad = true;
                            clickReadySquad();
                        }
                    }
                }
            }
        }
    }

    public void setup() { }

    #region Функционал
    public void init()
    {
        if(isSetup) return;
        isSetup = true;

        setupSlots();
        setupPlayers();
    }

    #region Игроки
    /// <summary>
    /// Destroys the old list objects, then adds every Photon player whose PlayfabID, Name, Level
    /// and Avatar properties are all set. A player missing any of the four is skipped until this
    /// method runs again.
    /// </summary>
    public void setupPlayers()
    {
        // Удаляем всех игроков
        for (int i = 0; i < players_listItemsGO.Count; i++)
        {
            Destroy(players_listItemsGO[i]);
        }
        players_listItemsGO = new List<GameObject>();
        players_IDs = new List<string>();

        // Добавляем игроков
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            if (PhotonNetwork.playerList[i] != null)
                if (PhotonNetwork.playerList[i].CustomProperties["PlayfabID"] != null)
                    if (PhotonNetwork.playerList[i].CustomProperties["Name"] != null)
                        if (PhotonNetwork.playerList[i].CustomProperties["Level"] != null)
                            if (PhotonNetwork.playerList[i].CustomProperties["Avatar"] != null)
                            {
                                addPlayer(
                                    PhotonNetwork.playerList[i].CustomProperties["PlayfabID"].ToString(),
                                    PhotonNetwork.playerList[i].CustomProperties["Name"].ToString(),
                                    PhotonNetwork.playerList[i].CustomProperties["Level"].ToString(),
                                    PhotonNetwork.playerList[i].CustomProperties["Avatar"].ToString());
                            }
        }
    }

    public void addPlayer(string playerID, string playerName, string playerLevel, string playerAvatar)
    {
        // Returns early while instance is null, that is, before Start has run.
        if (instance == null ) return;

        // The ID is rejected if it is already in players_IDs or in any players_Info row, so the
        // same player reported twice gets only one row.
        if (players_IDs.Contains(playerID)) return;

        for (int i = 0; i < players_Info.Count; i++)
        {
            if (players_Info[i][0] == playerID)
            {
                return;
            }
        }

        Debug.LogError("addPlayer: " + playerID + ", " + playerName + ", " + playerLevel + ", " + playerAvatar);

        players_IDs.Add(playerID);
        // New rows start with team "0" and an empty car and extra-data field. updatePlayer fills
        // these fields later.
        players_Info.Add(new string[] { playerID, playerName, playerLevel, playerAvatar, "0", string.Empty , string.Empty });

        updatePlayerList();
    }

    /// <summary>
    /// Clears every ally, enemy and squad slot, then places each row again. Rows whose team equals
    /// ModeController.myTeam[0] go to the first free ally slot, and also to a squad slot in a squad
    /// lobby. All other rows go to a free enemy slot, or are left out when none is free.
    /// </summary>
    void updatePlayerList()
    {
        // очистка слотов
        for (int i = 0; i < players_listItemsGO.Count; i++)
        {
            players_listItemsGO.Remove(players_listItemsGO[i]);
        }

        for (int i = 0; i < enemies_listItemsGO.Count; i++)
        {
            enemies_listItemsGO.Remove(enemies_listItemsGO[i]);
        }

        for (int i = 0; i < allSlots.Length; i++)
        {
            allSlots[i].clear();
        }

        for (int i = 0; i < squad_allSlots.Length; i++)
        {
            squad_allSlots[i].clear();
        }

        // Временный списки
        players_listItemsGO = new List<GameObject>();
        enemies_listItemsGO = new List<GameObject>();

        squad_players_listItemsGO = new List<GameObject>();

        for (int i = 0; i < players_Info.Count; i++)
        {
            if (int.Parse(players_Info[i][4]) == ModeController.instance.myTeam[0])
            {
                if (isSquadLobby)
                {
                    UI_Vis_Lobby_Player playerSquadItem = getFreeSlotSquad();
                    playerSquadItem.setup(players_Info[i][0], players_Info[i][1], players_Info[i][2], players_Info[i][3]);
                }

                UI_Vis_Lobby_Player playerItem = getFreeSlot(true);
                playerItem.setup(players_Info[i][0], players_Info[i][1], players_Info[i][2], players_Info[i][3]);
                // The car field stays empty until updatePlayer sets it, so a freshly added player
                // shows only name, level and avatar.
                if (players_Info[i][4] != string.Empty && players_Info[i][5] != string.Empty)
                {
                    playerItem.setCarAndTeam(players_Info[i][5], players_Info[i][4], players_Info[i][6]);
                }
            }
            else
            {
                UI_Vis_Lobby_Player playerItem = getFreeSlot(false);
                if (playerItem != null)
                {
                    playerItem.setup(players_Info[i][0], players_Info[i][1], players_Info[i][2], players_Info[i][3]);
                    if (players_Info[i][4] != string.Empty && players_Info[i][5] != string.Empty)
                    {
                        playerItem.setCarAndTeam(players_Info[i][5], players_Info[i][4], players_Info[i][6]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// For each row with this ID, it lowers the team counter for team "1" or "2", removes the row
    /// and the ID, and then rebuilds the slots. An unknown ID changes nothing except the rebuild.
    /// </summary>
    public void removePlayer(string playerID)
    {
        if (instance == null) return;

        for (int i = 0; i < players_Info.Count; i++)
        {
            Debug.LogError("players_Info: " + players_Info[i][1]);

            if (players_Info[i][0] == playerID)
            {
                Debug.LogError("removePlayer: " + players_Info[i][1]);

                if (players_Info[i][4] == "1")
                {
                    // Были в команде 1
                    ModeController.instance.playerInTeam_1--;
                }

                if (players_Info[i][4] == "2")
                {
                    // Были в команде 2
                    ModeController.instance.playerInTeam_2--;
                }

                players_IDs.Remove(playerID);
                players_Info.Remove(players_Info[i]);
            }
        }

        updatePlayerList();
    }

    /// <summary>
    /// Stops the countdown at 15 seconds and runs removeAllBots one second later, which starts the
    /// countdown again.
    /// </summary>
    public void removeAllBotsInvoke()
    {
        Invoke("removeAllBots", 1);

        instance.timerBattle_Max = 15;
        instance.timerBattle = 15;
        instance.isTimerBattle = false;
    }

    /// <summary>
    /// Destroys every car object that findCars has collected. It then removes each players_Info row
    /// whose ID has fewer than five characters, clears the ally and enemy slots, and restarts a
    /// 15-second countdown with bot spawning allowed again.
    /// </summary>
    public void removeAllBots()
    {
        ModeController.instance.findCars();

        for (int i = 0; i < ModeController.instance.players.Count; i++)
        {
            Destroy(ModeController.instance.players[i].gameObject);
        }

        // Walks the list backwards, because removePlayer shrinks it. The bound check guards
        // against the list having shrunk past i.
        for (int i = players_Info.Count - 1; i >= 0; i--)
        {
            if (i < players_Info.Count && players_Info[i][0].Length < 5)
            {
                removePlayer(players_Info[i][0]);
            }
        }

        for (int i = 0; i < allSlots.Length; i++)
        {
            allSlots[i].clear();
        }

        instance.timerBattle_Max = 15;
        instance.timerBattle = 15;
        instance.isTimerBattle = true;
        isBotSpawn = false;
    }

    /// <summary>
    /// Shows the ready state on the first slot holding this ID, and does nothing if no slot holds
    /// it. For the local player it also swaps the status text and the Ready and Unready buttons.
    /// </summary>
    public void updatePlayer(string playerID, bool isReady)
    {
        UI_Vis_Lobby_Player slot = getSlot(playerID);
        if (slot == null) return;

        slot.setReady(isReady);

        if (slot.playerID == Service_PlayerData.instance.playfabID)
        {
            if (isReady)
            {
                status.text = "ВЫ ГОТОВЫ!";
            }
            else
            {
                status.text = "ВЫ НЕ ГОТОВЫ";
            }

            btnReady.SetActive(!isReady);
            btnUnReady.SetActive(isReady);
        }
    }

    /// <summary>
    /// Writes team, car and extra data into the matching row, then rebuilds the slots. For the
    /// local player it also rebuilds the car list, so the selection mark follows the car that was
    /// just sent.
    /// </summary>
    public void updatePlayer(string playerID, string carID, string team, string allData)
    {
        for (int i = 0; i < players_Info.Count; i++)
        {
            if (players_Info[i][0] == playerID)
            {
                players_Info[i][4] = team;
                players_Info[i][5] = carID;
                players_Info[i][6] = allData;
            }
        }

        updatePlayerList();

        if (playerID == Service_PlayerData.instance.playfabID)
        {
            setupSlots();
        }
    }
    #endregion

    #region Слоты
    /// <summary>
    /// Destroys the previous car entries and creates one per entry in car_slots. Each entry gets
    /// its list index as the slot number that changeCar passes on.
    /// </summary>
    public void setupSlots()
    {
        // Очищаем слоты
        for (int i = 0; i < cars_listItemsGO.Count; i++)
        {
            Destroy(cars_listItemsGO[i]);
        }
        cars_listItemsGO = new List<GameObject>();

        // Добавляем слоты
        for (int i = 0; i < Service_PlayerData.instance.car_slots.Count; i++)
        {
            addSlot(Service_PlayerData.instance.car_slots[i], i);
        }
    }

    public void addSlot(Car_Slot carSlot, int numSlot)
    {
        GameObject carItemGO = Instantiate(Service_DataPrefabs.instance.lobbySlotCar);
        cars_listItemsGO.Add(carItemGO);
        carItemGO.transform.SetParent(cars_scroll_itemParent);
        carItemGO.transform.localScale = Vector3.one;
        UI_Vis_Lobby_Car lobby_Car = carItemGO.GetComponent<UI_Vis_Lobby_Car>();
        lobby_Car.setup(carSlot, numSlot);
    }

    /// <summary>
    /// Selects the car locally first, so that sendCar broadcasts the newly selected car.
    /// </summary>
    public void changeCar(int slot)
    {
        // Делаем машину с указанным слотом - выбранной
        Service_Garage.instance.selectCar(slot, false);

        // Отсылаем информацию о смене
        ModeController.instance.sendCar(false);
    }
    #endregion

    #region Кнопки
    /// <summary>
    /// Toggles ready and sends the new state. If a battle is already running, it also spawns the
    /// local car and switches from the lobby to the game interface.
    /// </summary>
    public void clickReady()
    {
        Debug.Log("clickReady");

        // Отсылаем информацию о готовности и выездаем командно если локальная карта уже загрузилась
        isReady = !isReady;

        ModeController.instance.sendReady(isReady);

        if (ModeController.instance.isBattle)
        {
            ModeController.instance.addMyCar(true, false, false);
            UI_Func_Controller.instance.hideAll(true);
            ModeController.instance.showGameUI(true);
        }
    }

    /// <summary>
    /// Resets the countdown to the normal length and shows the normal layout on any caller. Only
    /// the master client with isSend set makes the room visible and sends the squad start.
    /// </summary>
    public void clickReadySquad(bool isSend = true)
    {
        // Отсылаем информацию о готовности и старто
        if (!Service_AccountManager.instance.isIgnoreVersion)
        {
            timerBattle_Max = 50;// 50
        }
        else
        {
            timerBattle_Max = 15;
        }
        timerBattle = timerBattle_Max;

        isSquadLobby = false;
        mode_Squad.SetActive(false);
        mode_Normal.SetActive(true);

        if (PhotonNetwork.isMasterClient)
        {
            if (isSend)
            {
                PhotonNetwork.room.IsVisible = true;
                ModeController.instance.startSquadSend();
            }
        }
    }

    /// <summary>
    /// Writes the value into whichever timer texts exist and overwrites the local countdown with
    /// it. The first call also starts the effects service with this value.
    /// </summary>
    public void setTimer(int timer_)
    {
        if (timer)
        {
            timer.text = string.Empty + timer_;
        }
        if (squad_txt_Timer)
        {
            squad_txt_Timer.text = string.Empty + timer_;
        }
        timerBattle = timer_;

        if (!Service_InitEffects.instance.isInit)
        {
            Service_InitEffects.instance.init(timer_);
        }
    }

    /// <summary>
    /// Searches only allSlots, not the squad slots, and returns the first match or null.
    /// </summary>
    UI_Vis_Lobby_Player getSlot(string playerID)
    {
        for (int i = 0; i < allSlots.Length; i++)
        {
            if (allSlots[i].playerID == playerID)
            {
                return allSlots[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first empty slot on the requested side, or null when that side is full.
    /// </summary>
    UI_Vis_Lobby_Player getFreeSlot(bool isOur)
    {
        for (int i = 0; i < allSlots.Length; i++)
        {
            if (allSlots[i].isOur == isOur)
                if (allSlots[i].playerID == string.Empty)
                    return allSlots[i];
        }

        return null;
    }

    UI_Vis_Lobby_Player getFreeSlotSquad()
    {
        for (int i = 0; i < squad_allSlots.Length; i++)
        {
            if (squad_allSlots[i].playerID == string.Empty)
                return squad_allSlots[i];
        }

        return null;
    }

    /// <summary>
    /// Counts slots whose ready mark is active. Empty slots count as not ready, because clear hides
    /// the mark.
    /// </summary>
    int getReadySlotsNum()
    {
        int readyCount = 0;
        for (int i = 0; i < allSlots.Length; i++)
        {
            if (allSlots[i].player_ready.activeSelf)
            {
                readyCount++;
            }
        }

        return readyCount;
    }

    public void clickPause()
    {
        ModeScene.instance.pauseGO.SetActive(true);
    }
    #endregion
    #endregion
}
