/*
 * Runs one multiplayer car battle on this client: it creates the object for the chosen game mode,
 * spawns the local player's car, fills the teams with bots on the master client, and relays lobby,
 * capture-point, timer and end-of-battle state through Photon events. Each send method packs a
 * small string or int array and raises it under an event code. OnEventHandler receives those
 * events, including this client's own when they go to all receivers, and applies them to the lobby
 * UI, the HUD and the points. Lobby events that arrive before the lobby window exists are buffered
 * and replayed by setupFromTemp. init must run first, because it creates the event options every
 * send uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ModeController : MonoBehaviour {
  /// <summary>
  /// Assigned in Start, so it is null until this component's first frame; several methods here read
  /// the team counters through it instead of through this.
  /// </summary>
  public static ModeController instance;

  public Transform tCam;
  /// <summary>
  /// Total bots this client added, also overwritten on other clients by event 16; the per-team
  /// counts below are compared with countMax_bots_1 and countMax_bots_2 in addBot.
  /// </summary>
  public int count_bots;
  public int count_bots_1;

  public int count_bots_2;

  /// <summary>
  /// Not cached and sent to everyone, including the sender; used for live battle updates that a
  /// late joiner does not need.
  /// </summary>
  private RaiseEventOptions eventOptions;

  /// <summary>
  /// Added to the room cache and sent to all, so a player who joins later still receives these
  /// events, such as ready states, cars and bots.
  /// </summary>
  public RaiseEventOptions eventOptions_cached;
  /// <summary>
  /// Cached but sent only to the other clients; used for team counts the sender has already applied
  /// to itself.
  /// </summary>
  private RaiseEventOptions eventOptions_cached_other;

  /// <summary>
  /// Reset to battleTimer_Max in startBattle and set to zero in endBattle; battleTimer_Send
  /// broadcasts it rounded to whole seconds.
  /// </summary>
  public float battleTimer;
  public float battleTimer_Max;
  public bool isBattle;
  public bool isEndBattle;
  public float sec;
  /// <summary>
  /// Team scores, raised by setPointCaptureTeamPoint_Send on the client that calls it and sent with
  /// each score event, so receivers show the sender's totals.
  /// </summary>
  public int pointTeam_1;
  public int pointTeam_2;

  public GameObject myCar;
  public Car_Sync myCarSync;

  public Transform mySpawnPos;
  /// <summary>
  /// Shape is [team, players in team 1, players in team 2], as returned by SetAvailableTeam2 and
  /// used by setupSpawn; index 0 is the team number, 1 or 2.
  /// </summary>
  public int myNum;
  public int[] myTeam;

  public Car_Info myKillerInfo;

  /// <summary>
  /// Running totals copied onto each new car in addMyCar; myStatPoints also becomes the experience
  /// to add at battle end.
  /// </summary>
  public int myStatPoints;
  public int myStatDamage;
  public int myStatKills;
  public int myStatDeads;

  public float myStatTime;
  public float myStatDistance;
  public float myStatHeal;

  public int myStatKill_MachineGun;
  public int myStatKill_ShotGun;
  public int myStatKill_Rocket;
  public int myStatKill_Gaubica;
  public int myStatKill_Ability;

  /// <summary>
  /// Set to 1 in endBattle, the first on a win and the second on first place within the winning
  /// team.
  /// </summary>
  public int myStatWin;
  public int myStatOnePlace;

  public List<KeyValuePair<int, int>> myStatInventoryTime;

  /// <summary>
  /// Latest lobby timer value, replayed by setupFromTemp.
  /// </summary>
  public int temp_lobbyTimer;

  public ModeScene modeScene;
  public Mode mode;
  GameMode gameMode;

  /// <summary>
  /// OnEventHandler switches on these same numbers written as literals, so changing a value here
  /// needs the matching case changed too.
  /// </summary>
  private byte eventCode_capturePoint = 1;
  private byte eventCode_capturePoint_Val = 2;
  private byte eventCode_playerTeam = 3;
  private byte eventCode_lobbyReady = 4;
  private byte eventCode_lobbyTimer = 5;
  private byte eventCode_playerCar = 6;
  private byte eventCode_lobbyStartBattle = 7;
  private byte eventCode_BattleTimer = 8;
  private byte eventCode_capturePoint_TeamPoint = 9;
  private byte eventCode_BattleEnd = 10;
  private byte eventCode_startPointTimer = 11;
  private byte eventCode_startPointEnable = 12;
  private byte eventCode_pointPlayers = 13;
  private byte eventCode_addBotToLobby = 14;
  private byte eventCode_updatePlayerInfo = 15;
  private byte eventCode_updatePlayersCountInTeams = 16;
  public byte eventCode_bangGasBarrel = 17;
  private byte eventCode_lobbyStartSquad = 18;

  /// <summary>
  /// Raw contents of received events 4 and 6, kept so setupFromTemp can apply them again once the
  /// lobby window exists; nothing removes entries.
  /// </summary>
  public List<string[]> temp_lobbyReady = new List<string[]>();
  public List<string[]> temp_lobbyPlayerCar = new List<string[]>();

  public bool isTimerSpawnBot;
  public float timer_spawnBot = 0.5f;

  /// <summary>
  /// Car_Sync of every known car; appended to in addMyCar and addBot and rebuilt from the scanned
  /// cars by setPlayers.
  /// </summary>
  public List<Car_Sync> players = new List<Car_Sync>();


  /// <summary>
  /// aiCars fills only on the client that runs addBot; botsCars and playersCars together are the
  /// cars getCarForBot counts to balance car types.
  /// </summary>
  public List<AI_Car> aiCars = new List<AI_Car>();
  public List<Service_Editor_Cars.Service_Editor_Cars_Item> botsCars = new List<Service_Editor_Cars.Service_Editor_Cars_Item>();
  /// <summary>
  /// Each entry is [name, team as text]; the HUD and SetAvailableTeam2 read index 1 as the team.
  /// </summary>
  public List<string[]> playersData = new List<string[]>();
  public List<Service_Editor_Cars.Service_Editor_Cars_Item> playersCars = new List<Service_Editor_Cars.Service_Editor_Cars_Item>();
  string[] namePlayers = new string[] {"Jack-Vorobey","ТРЕПИМ-ЩЕКИ","Вайпер","Люда Ублюдовна","Матрена Кускова","Кулебячка","ПростоНик","Ximelb","Гронак Варвар","ГрандМастерБит","Arstotzka","Ангел Mercy","Thrasher","Сайтама","Генос","Гамбит","3цеRATопс","Gastgeber","Славный Парнишка","Та самая песня","Шайтан","Джузеппе","Kolelel","Lyrala","Exikonut","Fuzedo","Aqerodi","Axejoqy","Socime","Hidiwej","Ulebet","Dopoxol","Мямекя","Барамя","Енодол","Атенех","Щемате","Шошеся","Цожидя","Еципуз","Вяхафо","Ифофуб","Cooza","Efedon","Yunas",
    "Moonayzi","Osaron","Tvorilin","Admiziil","Tholir","Honak","Boidecan","Fyn","Salelembor","Vesant","Galiona","Pokeres","Торт-пирог","Авадакедавра","МЖВЯЧНЕ","ПОПЯЧЬ!111адин","Жидкий","ОтмачО","Mister_N","Полнолуние","МИСТЕР_ОР","Грустный_Зомби","Многокашиел","Доктор Вазелин","Чухонский","Cobra_on","Turbo21","Подметало","Lao_Gao","Cr1stal","RDot","Jopa","Волшебный","Wild_Wolf","Без_тормозов","WildHare","KoTuk","FireBOY","Nedo_Gray","Lightcorn","QUANT_MURREY","CL4P-TP","Marceline","Datsik","Saul","Wolverine","Solomon_Grundy",
    "Соломон Гранди","Shepard","Лабынкыр","Эйяфьятлайокудль","СнайПППер","T@NK pr!zrak","ЧУМАВОЙ","Golos_Fire","Сталин Арчер","Дедушка с веслом","Revers","Мозги в носке","MP3boy","Миру_писс","Хороший_Вестник","Tuk_Tuk_Boy","Dj хлопушка","Bon_Jor_No","IceStorm","*P@nT@P*","ВОРЮГА-АНАНЮГА","Паяльник","Пендальф","Носок судьбы","Кусочек сыра","Бэтмен","Высоковольтный","SweetXER","Вяблочко","-msx-ReVeN","Minus-","Шаман-наркоман","Dzimi","Kak_TaK?","МЕГАдРОН","Longins","СвиткиснаХ","ШИПОКРЫЛ","Kiler_John","КАКТАК","WithMe","Jerk","Ni_xyo",
    "Light_Maker","Солдат","Злобный_бульбулятор","Без_проблем","ИСТРЕБИТЕЛЬ_напитков","Интернет_Бродилкин","AkuAHyc","Painkiller","Безумный_автобус","BFG_On","Лом_Карманный","Mani_ek","КУЛдварИОР","STRELOK","АC/DC","Ковбой Хагис","aSSaSSin","Утро лая","Nuiche","Dr_Bitovitch","Под_мостом","Краснопяточный","ХЭДхантэээррр","UFO_13","Западло","ЛопайПопой","Призрак","SCHMATKO","Нирыбанимяса","Пенкуздуй","ХЗ_бегущий","Talisman","ТОЧКА","БЕСпринцыпный","=ХайLoad=","ГлиноМеС","Турбовозбудитель"
  };
  /// <summary>
  /// Names already given to bots, so getRandomNick does not hand out a name twice.
  /// </summary>
  List<string> namePlayersUsed = new List<string>();
  private string namePlayer_temp;

  /// <summary>
  /// Bot limits, recomputed by addBots from the player counts.
  /// </summary>
  public int countMax_bots = 1;
  public int countMax_bots_1 = 1;
  public int countMax_bots_2 = 1;

  /// <summary>
  /// Humans and bots per team; incremented by SetAvailableTeam2, addBot and event 6, and
  /// overwritten by event 16 from other clients.
  /// </summary>
  public int playerInTeam_1;
  public int playerInTeam_2;
  /// <summary>
  /// 0 for a loss, 1 for a win and 2 for a draw, set by endBattle.
  /// </summary>
  public int resultBattle;

  /// <summary>
  /// Per-slot stats for the battle, built in startBattle, updated by event 15 and sorted in
  /// endBattle.
  /// </summary>
  public List<PlayerInfo> playersInfo;

  /// <summary>
  /// Filled in endBattle with [carID, allData] of the winning team's players in ranking order.
  /// </summary>
  public List<string[]> playersAllData;



  /// <summary>
  /// Result of the last findCars scan of objects tagged Car; carsTr holds their transforms at the
  /// same indices.
  /// </summary>
  public GameObject[] carsGO;
  public Transform[] carsTr;

  /// <summary>
  /// Runs once before the first frame: publishes the instance, starts with an empty three-slot team
  /// array, sets the bot limit to 5, puts the camera into orbit mode and hides the game UI until a
  /// car is added.
  /// </summary>
  private void Start() {
    eventCode_bangGasBarrel = 17;
    myTeam = new int[3];
    countMax_bots = 5;
    instance = this;
    modeScene.cam.cameraMode = RCC_Camera.CameraMode.ORBIT;
    showGameUI(false);
  }
  void Update() {
    // mode stays null until init creates it, so the win check only runs once a mode exists.
    if (mode != null) {
      mode.logicWin();
    }
    viewAbility();
    if (Input.GetKeyDown(KeyCode.Return)) {
    }

  }

  /// <summary>
  /// Entry point for a match: gameMode picks the mode component, and statTeam, shaped [team,
  /// count1, count2], picks the spawn point; event handling is hooked up next. The car is announced
  /// two seconds later and buffered lobby events are replayed one second after that, so cached
  /// events received in the meantime are part of the replay.
  /// </summary>
  public void init (GameMode gameMode_, int[] statTeam) {
    gameMode = gameMode_;
    initMode();
    setupSpawn(statTeam);

    initEvents();
    Debug.Log("init");
    Invoke("sendCarInvoke", 2.0f);

    Invoke("setupFromTemp", 3.0f);

    UI_Func_Controller.instance.openWindow("Lobby", false, false);
  }
  private void sendCarInvoke() {
    Debug.Log("sendCarInvoke");
    sendCar(true);
  }
  /// <summary>
  /// Only CapturePoints and OnePoint create a mode object; any other value leaves mode null.
  /// </summary>
  private void initMode() {
    switch (gameMode) {
      case GameMode.CapturePoints:
        mode = gameObject.AddComponent<Mode_CapturePoints>();
        mode.initMode(this);
        break;
      case GameMode.OnePoint:
        mode = gameObject.AddComponent<Mode_OnePoint>();
        mode.initMode(this);
        break;
    }
  }
  /// <summary>
  /// Builds the three send options described at their fields, then subscribes the handler.
  /// </summary>
  private void initEvents() {
    eventOptions = new RaiseEventOptions();
    eventOptions.CachingOption = EventCaching.DoNotCache;
    eventOptions.Receivers = ReceiverGroup.All;
    eventOptions.TargetActors = null;
    eventOptions.InterestGroup = 0;


    eventOptions_cached = new RaiseEventOptions();
    eventOptions_cached.CachingOption = EventCaching.AddToRoomCache;
    eventOptions_cached.Receivers = ReceiverGroup.All;
    eventOptions_cached.TargetActors = null;
    eventOptions_cached.InterestGroup = 0;

    eventOptions_cached_other = new RaiseEventOptions();
    eventOptions_cached_other.CachingOption = EventCaching.AddToRoomCache;
    eventOptions_cached_other.Receivers = ReceiverGroup.Others;
    eventOptions_cached_other.TargetActors = null;
    eventOptions_cached_other.InterestGroup = 0;



    PhotonNetwork.OnEventCall -= this.OnEventHandler; // once, also when init runs again
    PhotonNetwork.OnEventCall += this.OnEventHandler;
  }
  /// <summary>
  /// Unsubscribes so the static Photon event no longer refers to this destroyed component.
  /// </summary>
  void OnDestroy() {
    PhotonNetwork.OnEventCall -= this.OnEventHandler;
  }
  /// <summary>
  /// Reapplies every buffered ready state and car, then the last timer, to the lobby UI; setReady
  /// and setCar do nothing while the lobby window is absent, which is why the raw events are kept.
  /// </summary>
  private void setupFromTemp() {

    for (int i = 0; i < temp_lobbyReady.Count; i++) {
      setReady(temp_lobbyReady[i][0], bool.Parse(temp_lobbyReady[i][1]));
    }
    for (int i = 0; i < temp_lobbyPlayerCar.Count; i++) {
      // Index 3, the increment flag, is skipped here, so the replay updates the lobby without
      // raising the team counts a second time.
      setCar(temp_lobbyPlayerCar[i][0], temp_lobbyPlayerCar[i][1], temp_lobbyPlayerCar[i][2], temp_lobbyPlayerCar[i][4]);
    }
    setTimer(temp_lobbyTimer);
  }

  /// <summary>
  /// Spawns the local car over the network at mySpawnPos, configures it from the saved loadout, and
  /// points the camera, damage HUD and indicators at it. With isNeedSetTeam it first picks a team
  /// through SetAvailableTeam2, which also broadcasts the new counts; mySpawnPos itself is not
  /// recomputed here.
  /// </summary>
  public void addMyCar(bool isFirst = true, bool isNeedShowUI = true, bool isNeedSetTeam = false) {
    if (isNeedSetTeam) {
      myTeam = SetAvailableTeam2();
    }

    myCar = PhotonNetwork.Instantiate(Service_PlayerData.instance.car_curr, mySpawnPos.position, mySpawnPos.rotation, 0);
    myCarSync = myCar.GetComponent<Car_Sync>();
    // Car description string: '>' opens it, '/' separates groups, '&' separates fields and '<'
    // closes it, e.g.
    // ">viewID&false&name&level/carID&carLevel&skin/weapon1&level1/…/weapon4&level4/<".
    string carData = ">";
    carData += "" + myCar.GetComponent<PhotonView>().viewID;
    carData += "&" + "false"; //isBot

    carData += "&" + stripSeparators(Service_PlayerData.instance.displayName);   //username
    carData += "&" + Service_PlayerData.instance.playerLevel;

    carData += "/" + Service_PlayerData.instance.carInfoCurr.carID;            //car_idCar
    carData += "&" + Service_PlayerData.instance.carInfoCurr.carLevel;         //car_lvl
    carData += "&" + Service_PlayerData.instance.carInfoCurr.carSkin;          //car_skin
    carData += "/" + Service_PlayerData.instance.carInfoCurr.weapons[0];       //weapon_1
    carData += "&" + Service_PlayerData.instance.carInfoCurr.weaponsLevel[0];  //weapon_1 lvl
    carData += "/" + Service_PlayerData.instance.carInfoCurr.weapons[1];       //weapon_2
    carData += "&" + Service_PlayerData.instance.carInfoCurr.weaponsLevel[1];  //weapon_2 lvl
    carData += "/" + Service_PlayerData.instance.carInfoCurr.weapons[2];       //weapon_3
    carData += "&" + Service_PlayerData.instance.carInfoCurr.weaponsLevel[2];  //weapon_3 lvl
    carData += "/" + Service_PlayerData.instance.carInfoCurr.weapons[3];       //weapon_4
    carData += "&" + Service_PlayerData.instance.carInfoCurr.weaponsLevel[3];  //weapon_4 lvl

    carData += "/<";

    myCarSync.carSetup.setup(carData);


    myCarSync.setTeam(myTeam[0]);


    myCarSync.username = Service_PlayerData.instance.displayName;
    // Carries the controller's running stats onto the new car, so the totals continue on a fresh
    // instance.
    myCarSync.points = myStatPoints;
    myCarSync.damage = myStatDamage;
    myCarSync.kills = myStatKills;
    myCarSync.deads = myStatDeads;

    myCar.GetComponent<Car_Health>().setStartPos(mySpawnPos);

    modeScene.cam._playerCar = myCar.transform;
    modeScene.dmgManager.LocalPlayer = myCar.transform;
    modeScene.hudDamage.carHP = myCar.GetComponent<Car_Health>();
    modeScene.hudDamage.carSync = myCar.GetComponent<Car_Sync>();


    players.Add(myCar.GetComponent<Car_Sync>());
    if (isNeedShowUI) {
      showGameUI(true);
    }

    if (bl_HudDamageManager.instance) {
      bl_HudDamageManager.instance.clear();
    }
    if (bl_IndicatorManager.instance) {
      bl_IndicatorManager.instance.clear();
    }
    ModeScene.instance.bangBarrel.text = "";

    // A fire button is shown only for a slot whose weapon is neither "-" nor empty.
    for (int i = 0; i < 4; i++) {
      modeScene.FireButtons[i].SetActive(!(Service_PlayerData.instance.carInfoCurr.weapons[i] == "-" || Service_PlayerData.instance.carInfoCurr.weapons[i] == ""));
    }
    // Camera offset and ability icon follow the car prefab name; a name other than Car_1 to Car_5
    // keeps the previous ones.
    switch (Service_PlayerData.instance.car_curr) {
      case "Car_1":
        tCam.localPosition = modeScene.camPos[0];
        ModeScene.instance.AbilityIconImage.sprite = ModeScene.instance.AbilityIconCars[0];
        break;
      case "Car_2":
        tCam.localPosition = modeScene.camPos[1];
        ModeScene.instance.AbilityIconImage.sprite = ModeScene.instance.AbilityIconCars[1];
        break;
      case "Car_3":
        tCam.localPosition = modeScene.camPos[2];
        ModeScene.instance.AbilityIconImage.sprite = ModeScene.instance.AbilityIconCars[2];
        break;
      case "Car_4":
        tCam.localPosition = modeScene.camPos[3];
        ModeScene.instance.AbilityIconImage.sprite = ModeScene.instance.AbilityIconCars[3];
        break;
      case "Car_5":
        tCam.localPosition = modeScene.camPos[4];
        ModeScene.instance.AbilityIconImage.sprite = ModeScene.instance.AbilityIconCars[4];
        break;
    }

    myCar.GetComponent<Car_Health>().healthInfo.gameObject.SetActive(false);
  }

  /// <summary>
  /// Only the master client adds bots. With more than four players each team is topped up to five
  /// and the total target is ten minus the players; otherwise each team is topped up to three and
  /// the total is set to five. Example: three players split 2 and 1 give limits 1 and 2; six
  /// players split 3 and 3 give 2 and 2 with a total of 4. addBot starts after 1.5 s only if the
  /// total and at least one team limit are positive.
  /// </summary>
  public void addBots() {
    if (!PhotonNetwork.isMasterClient) {
      return;
    }
    if (PhotonNetwork.playerList.Length > 4) {
      countMax_bots = 10 - (playerInTeam_1 + playerInTeam_2);
      countMax_bots_1 = 5 - playerInTeam_1;
      countMax_bots_2 = 5 - playerInTeam_2;
    }
    else {
      countMax_bots = 5;
      countMax_bots_1 = 3 - playerInTeam_1;
      countMax_bots_2 = 3 - playerInTeam_2;
    }

    Debug.Log("addBots " + (countMax_bots > 0 && (countMax_bots_1 > 0 || countMax_bots_2 > 0)));
    Debug.LogError("addBots countMax: " + countMax_bots + ", " + countMax_bots_1 + ", " + countMax_bots_2);


    if (countMax_bots > 0) {
      if (countMax_bots_1 > 0 || countMax_bots_2 > 0) {
        Invoke("addBot", 1.5f);
      }
    }
  }
  /// <summary>
  /// Adds one bot per call and reschedules itself every 1.5 s until both team counts reach their
  /// limits. Team 1 is filled before team 2.
  /// </summary>
  public void addBot() {
    if (count_bots_1 >= countMax_bots_1 && count_bots_2 >= countMax_bots_2) {
      Debug.Log("bots are added");
      return;
    }


    Invoke("addBot", 1.5f);

    int team_ = 0;

    bool isBreak = false;
    if (count_bots_1 < countMax_bots_1) {
      count_bots_1++;
      team_ = 1;
      playerInTeam_1++;
      count_bots++;
      isBreak = true;
    }
    if (!isBreak && count_bots_2 < countMax_bots_2) {
      count_bots_2++;
      team_ = 2;
      playerInTeam_2++;
      count_bots++;
    }

    // The spawn index is the team's new count minus one; for example, the third member of team 1
    // takes spawnPointsTeam_1[2], and a count past the last index falls back to point 0.
    Transform spawnPoint = ModeScene.instance.spawnPointsTeam_1[0];

    if (team_ == 1) {
      if (ModeController.instance.playerInTeam_1 > ModeScene.instance.spawnPointsTeam_1.Length - 1) {
        spawnPoint = ModeScene.instance.spawnPointsTeam_1[0];
      }
      else {
        spawnPoint = ModeScene.instance.spawnPointsTeam_1[ModeController.instance.playerInTeam_1 - 1];
      }
    }
    if (team_ == 2) {
      if (ModeController.instance.playerInTeam_2 > ModeScene.instance.spawnPointsTeam_2.Length - 1) {
        spawnPoint = ModeScene.instance.spawnPointsTeam_2[0];
      }
      else {
        spawnPoint = ModeScene.instance.spawnPointsTeam_2[ModeController.instance.playerInTeam_2 - 1];
      }
    }



    // Other clients overwrite their counts with these through event 16; this client already holds
    // them.
    int[] contSend = new int[3] { ModeController.instance.playerInTeam_1, ModeController.instance.playerInTeam_2, count_bots };
    PhotonNetwork.RaiseEvent(eventCode_updatePlayersCountInTeams, contSend, true, eventOptions_cached_other);



    string carData = ">";
    // A scene view ID, so the bot belongs to the room rather than to a player.
    string bot_ID = "" + PhotonNetwork.AllocateSceneViewID();
    carData += "" + bot_ID;
    carData += "&" + "true"; //isBot
    getRandomNick();
    string botName = namePlayer_temp;
    carData += "&" + stripSeparators(botName);   //username
    // HUD entry keyed by "bot_" plus the running bot count.
    playersData.Add(new string[] { "bot_" + count_bots, "" + team_ });
    modeScene.hud.setupPlayers(playersData);



    // Bot levels are random; car and weapon levels pass this client's current car and weapon
    // levels to GetRandom, with weapons plus 2, so bot strength depends on the master's own
    // loadout.
    string botLevel = "" + UnityEngine.Mathf.RoundToInt(Service_AccountManager.GetRandom(10));
    carData += "&" + botLevel; //playerLvl
    Service_Editor_Cars.Service_Editor_Cars_Item randCar = getCarForBot();
    botsCars.Add(randCar);
    carData += "/" + randCar.ItemId;                                                   //car_idCar
    string lvl_ = "" + UnityEngine.Mathf.RoundToInt(Service_AccountManager.GetRandom(Service_PlayerData.instance.carInfoCurr.carLevel));
    carData += "&" + lvl_;                                                    //car_lvl
    string skin_ = "" + Service_Editor_Skins.instance.getRandSkinByCar(randCar.ItemId, int.Parse(lvl_)).skinID;
    carData += "&" + skin_;                                                                            //car_skin

    // Weapon groups are appended only for the slots the car model has, so a bot string can hold
    // fewer groups than a player's.
    if (randCar.weapon_1 != "") {
      carData += "/" + getWeaponForBot(randCar.weaponType_1);                         //weapon_1
      carData += "&" + UnityEngine.Mathf.RoundToInt(Service_AccountManager.GetRandom(int.Parse(Service_PlayerData.instance.carInfoCurr.weaponsLevel[0]) + 2));                 //weapon_1 lvl
    }
    if (randCar.weapon_2 != "") {
      carData += "/" + getWeaponForBot(randCar.weaponType_2);                         //weapon_2
      carData += "&" + UnityEngine.Mathf.RoundToInt(Service_AccountManager.GetRandom(int.Parse(Service_PlayerData.instance.carInfoCurr.weaponsLevel[1]) + 2));                 //weapon_2 lvl
    }
    if (randCar.weapon_3 != "") {
      carData += "/" + getWeaponForBot(randCar.weaponType_3);                         //weapon_3
      carData += "&" + UnityEngine.Mathf.RoundToInt(Service_AccountManager.GetRandom(int.Parse(Service_PlayerData.instance.carInfoCurr.weaponsLevel[2]) + 2));                 //weapon_3 lvl
    }
    if (randCar.weapon_4 != "") {
      carData += "/" + getWeaponForBot(randCar.weaponType_4);                         //weapon_4
      carData += "&" + UnityEngine.Mathf.RoundToInt(Service_AccountManager.GetRandom(int.Parse(Service_PlayerData.instance.carInfoCurr.weaponsLevel[3]) + 2));                 //weapon_4 lvl
    }
    carData += "/<";

    // Created as a scene object at the chosen spawn point, then given the same kind of string,
    // team, name and start position a player car gets.
    GameObject carGO = PhotonNetwork.InstantiateSceneObject(randCar.ItemId, spawnPoint.position, spawnPoint.rotation, 0, null);
    carGO.GetComponent<Car_Setup>().setup(carData);
    carGO.GetComponent<Car_Sync>().setTeam(team_);
    carGO.GetComponent<Car_Sync>().username = botName;
    carGO.GetComponent<Car_Health>().setStartPos(spawnPoint);

    carGO.GetComponent<AI_Car>().carType = randCar.carType;

    aiCars.Add(carGO.GetComponent<AI_Car>());
    players.Add(carGO.GetComponent<Car_Sync>());




    // Lobby entry sent to everyone, late joiners included, as [viewID, name, level, avatar, carID,
    // team, carData]; event 14 splits it into an addPlayer call and an updatePlayer call.
    string[] data_ = new string[7] { bot_ID, botName, botLevel, "Ava_0", randCar.ItemId, "" + team_, carData };

    PhotonNetwork.RaiseEvent(eventCode_addBotToLobby, data_, true, eventOptions_cached);
  }

  /// <summary>
  /// Puts the local player on the smaller team, with ties going to team 1, and returns [team,
  /// count1, count2] after the increment. If both counts are still zero, they are first rebuilt
  /// from playersData. Example: counts 2 and 2 give [1, 3, 2]; counts 3 and 2 give [2, 3, 3]. When
  /// not connected it returns all zeros and leaves the counts alone.
  /// </summary>
  public int[] SetAvailableTeam2() {
    int[] teamToReturn = new int[3];
    if (!PhotonNetwork.connectedAndReady) {
      return teamToReturn;
    }

    if (ModeController.instance.playerInTeam_1 == 0 && ModeController.instance.playerInTeam_2 == 0) {
      for (int i = 0; i < ModeController.instance.playersData.Count; i++) {
        if (int.Parse(ModeController.instance.playersData[i][1]) == 1) {
          ModeController.instance.playerInTeam_1 += 1;
        } else {
          ModeController.instance.playerInTeam_2 += 1;
        }
      }
    }

    if (ModeController.instance.playerInTeam_1 <= ModeController.instance.playerInTeam_2) {
      teamToReturn[0] = 1;
      ModeController.instance.playerInTeam_1 += 1;
    }
    else
    if (ModeController.instance.playerInTeam_1 > ModeController.instance.playerInTeam_2) {
      teamToReturn[0] = 2;
      ModeController.instance.playerInTeam_2 += 1;
    }

    teamToReturn[1] = ModeController.instance.playerInTeam_1;
    teamToReturn[2] = ModeController.instance.playerInTeam_2;




    int[] contSend = new int[3] { ModeController.instance.playerInTeam_1, ModeController.instance.playerInTeam_2, count_bots };
    PhotonNetwork.RaiseEvent(eventCode_updatePlayersCountInTeams, contSend, true, eventOptions_cached_other);

    return teamToReturn;
  }

  /// <summary>
  /// Counts storm, tank and medic among player and bot cars and asks for a car of a type that is
  /// not the most common. With a single strict maximum the smaller of the other two wins, and a tie
  /// between those picks the first alternative: storm 2, tank 1, medic 0 gives medic; storm 1, tank
  /// 0, medic 0 gives tank. All-equal counts and two-way ties for the maximum end in storm.
  /// </summary>
  private Service_Editor_Cars.Service_Editor_Cars_Item getCarForBot() {
    string carTypeBot = "";
    //storm tank medic
    List<Service_Editor_Cars.Service_Editor_Cars_Item> allCarsInBattle = new List<Service_Editor_Cars.Service_Editor_Cars_Item>();

    for (int i = 0; i < ModeController.instance.playersCars.Count; i++) {
      allCarsInBattle.Add(ModeController.instance.playersCars[i]);
    }
    for (int i = 0; i < botsCars.Count; i++) {
      allCarsInBattle.Add(botsCars[i]);
    }
    int[] typeCars = new int[3] { 0, 0, 0 };
    for (int i = 0; i < allCarsInBattle.Count; i++) {
      if (allCarsInBattle[i].carType == "storm") {
        typeCars[0] += 1;
      }
      if (allCarsInBattle[i].carType == "tank") {
        typeCars[1] += 1;
      }
      if (allCarsInBattle[i].carType == "medic") {
        typeCars[2] += 1;
      }
    }
    if (typeCars[0] == typeCars[1] && typeCars[0] == typeCars[2] && typeCars[1] == typeCars[2]) {
      carTypeBot = "storm";
    }
    if (typeCars[0] > typeCars[1] && typeCars[0] > typeCars[2]) {
      if (typeCars[1] > typeCars[2]) {
        carTypeBot = "medic";
      }
      else {
        carTypeBot = "tank";
      }

    }
    if (typeCars[1] > typeCars[0] && typeCars[1] > typeCars[2]) {
      if (typeCars[0] > typeCars[2]) {
        carTypeBot = "medic";
      }
      else {
        carTypeBot = "storm";
      }
    }
    if (typeCars[2] > typeCars[0] && typeCars[2] > typeCars[1]) {
      if (typeCars[0] > typeCars[1]) {
        carTypeBot = "tank";
      }
      else {
        carTypeBot = "storm";
      }
    }
    if (carTypeBot == "") {
      carTypeBot = "storm";
    }

    float dv = Service_AccountManager.GetRandom(1000);
    int[] levelRange = new int[] { 0, 5 };
    // The level range 0 to 5 is the same for every bot.
    return Service_Editor_Cars.instance.getRandomCarByTypeAndLevel(carTypeBot, levelRange);
  }
  /// <summary>
  /// Picks a random weapon of the slot's weapon type within level range 0 to 5 and returns its item
  /// ID.
  /// </summary>
  private string getWeaponForBot(int weaponType) {
    float dv = Service_AccountManager.GetRandom(1000);
    int[] levelRange = new int[] { 0, 5 };
    Service_Editor_Weapons.Service_Editor_Weapons_Item randWeapon = Service_Editor_Weapons.instance.getRandomWeaponByTypeAndLevel(weaponType, levelRange);
    return randWeapon.ItemId;
  }

  void OnPhotonInstantiate(PhotonMessageInfo info) {

  }
  /// <summary>
  /// statTeam[1] or statTeam[2] is used directly as the index, so the count for the player's team
  /// selects the point; e.g. [2, 3, 2] takes spawnPointsTeam_2[2]. A team other than 1 or 2 keeps
  /// team 1's first point.
  /// </summary>
  public void setupSpawn(int[] statTeam) {
    Transform userSpawn = ModeScene.instance.spawnPointsTeam_1[0];
    if (statTeam[0] == 1) {
      userSpawn = ModeScene.instance.spawnPointsTeam_1[statTeam[1]];
    }
    if (statTeam[0] == 2) {
      userSpawn = ModeScene.instance.spawnPointsTeam_2[statTeam[2]];
    }
    mySpawnPos = userSpawn;
    myTeam = statTeam;
  }
  /// <summary>
  /// Same choice as in addBot: the team's current count minus one as the index, or point 0 once the
  /// count is past the last index; the counts are only read.
  /// </summary>
  public Transform getSpawnPoint(int[] statTeam) {
    Transform spawnPoint = ModeScene.instance.spawnPointsTeam_1[0];

    if (statTeam[0] == 1) {
      if (ModeController.instance.playerInTeam_1 > ModeScene.instance.spawnPointsTeam_1.Length - 1) {
        spawnPoint = ModeScene.instance.spawnPointsTeam_1[0];
      }
      else {
        spawnPoint = ModeScene.instance.spawnPointsTeam_1[ModeController.instance.playerInTeam_1 - 1];
      }
    }
    if (statTeam[0] == 2) {
      if (ModeController.instance.playerInTeam_2 > ModeScene.instance.spawnPointsTeam_2.Length - 1) {
        spawnPoint = ModeScene.instance.spawnPointsTeam_2[0];
      }
      else {
        spawnPoint = ModeScene.instance.spawnPointsTeam_2[ModeController.instance.playerInTeam_2 - 1];
      }
    }
    return spawnPoint;
  }

  /// <summary>
  /// Battle-point events 1, 2 and 13 are ignored outside a battle; lobby events 4 and 6 are also
  /// buffered for setupFromTemp.
  /// </summary>
  private void OnEventHandler(byte eventCode, object content, int senderId) {
    // Unity reports a destroyed component as false, so events that reach a destroyed controller
    // are dropped.
    if (!this || !this.gameObject) {
      return;
    }
    switch (eventCode) {
      case 1:
        if (isBattle) {
          string[] cont = (content as string[]);
          setPointCapture(cont[0], int.Parse(cont[1]));
        }
        break;
      case 2:
        if (isBattle) {
          string[] cont = (content as string[]);
          setPointCaptureVal(cont[0], cont[1], cont[2]);
        }
        break;
      case 4:
        string[] cont4 = (content as string[]);

        temp_lobbyReady.Add(cont4);
        setReady(cont4[0], bool.Parse(cont4[1]));
        break;
      case 5:
        int timer = (int)content;
        setTimer(timer);
        break;
      case 6:
        string[] cont6 = (content as string[]);

        temp_lobbyPlayerCar.Add(cont6);

        setCar(cont6[0], cont6[1], cont6[2], cont6[4]);
        // "True" is how a bool prints, matching the flag sendCar puts at index 3; only
        // announcements with that flag set raise the team count.
        if (cont6[2] == "1" && cont6[3] == "True") {
          ModeController.instance.playerInTeam_1 += 1;
        }
        if (cont6[2] == "2" && cont6[3] == "True") {
          ModeController.instance.playerInTeam_2 += 1;
        }
        break;
      case 7:
        startBattle();
        break;
      case 8:
        modeScene.hud.setTimer((int)content);
        break;
      case 9:
        // Shaped [pointID, team, team 1 score, team 2 score]: the point shows as fully captured
        // (100) by that team, and the HUD scores are replaced.
        int[] pointContainer = (content as int[]);
        setPointCaptureVal(pointContainer[0] + "", "100", pointContainer[1] + "");
        updatePointToTeam(pointContainer[2], pointContainer[3]);
        break;
      case 10:
        int[] endContainer = (content as int[]);
        endBattle(endContainer);
        break;
      case 11:
        int timerStart = (int)content;
        modeScene.hud.setStartPointTimer(timerStart);
        break;
      case 12:
        // Only points[0] is enabled, and the HUD centre marker is shown.
        ModeScene.instance.points[0].gameObject.SetActive(true);
        ModeScene.instance.hud.setCenter(true);
        break;
      case 13:
        if (isBattle) {
          // Counts arrive as [team 1, team 2] and are swapped for team 2 players, so the HUD
          // always gets the local team first.
          int[] pointPlayers = (content as int[]);
          int[] ourFirst = new int[2];
          if (myTeam[0] == 1) {
            ourFirst = pointPlayers;
          } else {
            ourFirst[0] = pointPlayers[1];
            ourFirst[1] = pointPlayers[0];
          }
          ModeScene.instance.hud.setCountPlayersInPoint(ourFirst);

        }
        break;
      case 14:
        string[] botContainer = (content as string[]);
        if (UI_Vis_Lobby.instance) {
          UI_Vis_Lobby.instance.addPlayer(botContainer[0], botContainer[1], botContainer[2], botContainer[3]);
          UI_Vis_Lobby.instance.updatePlayer(botContainer[0], botContainer[4], botContainer[5], botContainer[6]);
        }
        break;
      case 15:
        string[] playerInfoContainer = (content as string[]);
        updatePlayerInfo(playerInfoContainer[0], int.Parse(playerInfoContainer[1]), int.Parse(playerInfoContainer[2]), int.Parse(playerInfoContainer[3]), int.Parse(playerInfoContainer[4]));
        break;
      case 16:
        // Values this client raised itself are skipped, since it already holds them.
        PhotonPlayer sender = PhotonPlayer.Find(senderId);
        if (sender != PhotonNetwork.player) {
          int[] contAddInfo = (content as int[]);
          playerInTeam_1 = contAddInfo[0];
          playerInTeam_2 = contAddInfo[1];
          count_bots = contAddInfo[2];
        }
        break;
      case 17:
        string[] bangBarrelContainer = (content as string[]);
        // Every object tagged Barrel whose barrelID matches index 0 explodes, with the number at
        // index 1 passed to bang.
        GameObject[] barrels = GameObject.FindGameObjectsWithTag("Barrel");
        for (int i = 0; i < barrels.Length; i++) {
          if (barrels[i].GetComponent<Weapon_Barrel>().barrelID == bangBarrelContainer[0]) {
            barrels[i].GetComponent<Weapon_Barrel>().bang(int.Parse(bangBarrelContainer[1]));
          }
        }
        break;
      case 18://START SQUAD - CLICKED ON LOBBY
        UI_Vis_Lobby.instance.clickReadySquad(false);
        break;
    }
  }
  //POINT
  public void setPointCapture_Send(string idPoint, int team) {
    // Ignored outside a battle; on receipt the point state is set and the bots are told.
    if (!isBattle) {
      return;
    }
    string[] data = new string[] { idPoint, "" + team };
    PhotonNetwork.RaiseEvent(eventCode_capturePoint, data, true, eventOptions);
  }
  void setPointCapture(string idPoint, int team_) {
    for (int i = 0; i < modeScene.points.Length; i++) {
      if ("" + modeScene.points[i].idPoint == idPoint) {
        modeScene.points[i].setState(team_);
        // Bots hear about points only on the master, where aiCars is filled.
        sendCapturedPointToBots(idPoint, team_);
      }
    }

    // OnePoint re-checks its point after each change; CapturePoints has no check here.
    if (gameMode == GameMode.OnePoint) {
      mode.checkStatePoint();
    }
  }
  private void sendCapturedPointToBots(string idPoint, int team_) {
    if (!PhotonNetwork.isMasterClient) {
      return;
    }
    for (int i = 0; i < aiCars.Count; i++) {
      aiCars[i].eventCapturedPoint(idPoint, team_);
    }
  }
  public void setPointCaptureVal_Send(string idPoint, string val, string team) {
    if (!isBattle) {
      return;
    }
    string[] data = new string[] { idPoint, val, team };
    PhotonNetwork.RaiseEvent(eventCode_capturePoint_Val, data, true, eventOptions);
  }
  /// <summary>
  /// Applies the capture value and refreshes the HUD with captureVal / captureVal_Max as the
  /// progress.
  /// </summary>
  void setPointCaptureVal(string idPoint, string val, string team_) {
    int teamNum = int.Parse(team_);
    for (int i = 0; i < modeScene.points.Length; i++) {
      if ("" + modeScene.points[i].idPoint == idPoint) {
        modeScene.points[i].setVal(int.Parse(val), teamNum);
        modeScene.hud.updatePoint(modeScene.points[i].idPoint, modeScene.points[i].captureTeam, modeScene.points[i].captureVal / modeScene.points[i].captureVal_Max);
      }
    }

    if (gameMode == GameMode.OnePoint) {
      mode.checkStatePoint();
    }
  }
  /// <summary>
  /// cont is [pointID, capturing team]; each call adds one to that team's score on the calling
  /// client, and the totals it sends replace the HUD scores on every client.
  /// </summary>
  public void setPointCaptureTeamPoint_Send(int[] cont) {
    if (!isBattle) {
      return;
    }
    if (cont[1] == 1) {
      pointTeam_1++;
    }
    else {
      pointTeam_2++;
    }
    int[] pointContainer = new int[4] { cont[0], cont[1], pointTeam_1, pointTeam_2 };
    PhotonNetwork.RaiseEvent(eventCode_capturePoint_TeamPoint, pointContainer, true, eventOptions);
  }
  public void battleEnd_Send() {
    // Cleared first, so later point sends from this client are dropped; the event is cached, so
    // players who join afterwards still get the result.
    isBattle = false;
    int[] cont = new int[2] { pointTeam_1, pointTeam_2 };

    PhotonNetwork.RaiseEvent(eventCode_BattleEnd, cont, true, eventOptions_cached);
  }
  public void battleTimer_Send() {
    // Sent unreliable and uncached; a lost update is replaced by the next one.
    PhotonNetwork.RaiseEvent(eventCode_BattleTimer, Mathf.RoundToInt(battleTimer), false, eventOptions);
  }
  /// <summary>
  /// Shows or hides the car control canvases and sets the health bar root and each child's
  /// CanvasGroup fully visible or invisible; each child must carry a CanvasGroup.
  /// </summary>
  public void showGameUI(bool isShow) {
    for (int i = 0; i < modeScene.rccCanvas.Length; i++) {
      if (modeScene.rccCanvas[i] != null) {
        modeScene.rccCanvas[i].SetActive(isShow);
      }
    }
    if (HealthbarRoot.instance) {
      if (isShow) {
        HealthbarRoot.instance.canvasGroup.alpha = 1.0f;
        for (int i = 0; i < HealthbarRoot.instance.transform.childCount; i++) {
          HealthbarRoot.instance.transform.GetChild(i).GetComponent<CanvasGroup>().alpha = 1.0f;
        }
      } else {
        HealthbarRoot.instance.canvasGroup.alpha = 0.0f;
        for (int i = 0; i < HealthbarRoot.instance.transform.childCount; i++) {
          HealthbarRoot.instance.transform.GetChild(i).GetComponent<CanvasGroup>().alpha = 0.0f;
        }
      }
    }
  }
  void viewAbility() {
  }
  public void updatePointToTeam(int team_1, int team_2) {
    modeScene.hud.updateTeamPoint(team_1, team_2);
  }
  public void sendReady(bool isReady) {
    string[] cont = new string[] { Service_PlayerData.instance.playfabID, "" + isReady };
    // Cached so later joiners see the ready state; on receipt it is also stored for replay.
    PhotonNetwork.RaiseEvent(eventCode_lobbyReady, cont, false, eventOptions_cached);
  }
  public void setReady(string playerID, bool isReady) {
    if (UI_Vis_Lobby.instance) {
      UI_Vis_Lobby.instance.updatePlayer(playerID, isReady);
    }
  }
  public void sendTimer(int timer) {
    PhotonNetwork.RaiseEvent(eventCode_lobbyTimer, timer, false, eventOptions);
  }
  public void startPointTimer_Send(int timer) {
    PhotonNetwork.RaiseEvent(eventCode_startPointTimer, timer, false, eventOptions);
  }
  public void startPointEnable_Send() {
    PhotonNetwork.RaiseEvent(eventCode_startPointEnable, true, true, eventOptions);
  }
  void setTimer(int timer) {
    // Stored before the UI check, so setupFromTemp can show it once the lobby exists.
    temp_lobbyTimer = timer;
    if (UI_Vis_Lobby.instance) {
      UI_Vis_Lobby.instance.setTimer(timer);
    }
  }
  public void pointPlayers_Send(int[] pointPlayers) {
    PhotonNetwork.RaiseEvent(eventCode_pointPlayers, pointPlayers, false, eventOptions);
  }
  public void startSquadSend() {
    // On receipt every client calls clickReadySquad(false) on the lobby.
    PhotonNetwork.RaiseEvent(eventCode_lobbyStartSquad, "true", true, eventOptions);
  }
  /// <summary>
  /// Closes and hides the room so no one joins a battle already under way, then tells all clients,
  /// this one included, to start.
  /// </summary>
  public void startBattleSend() {
    //LOCK ROOM
    PhotonNetwork.room.IsOpen = false;
    PhotonNetwork.room.IsVisible = false;




    PhotonNetwork.RaiseEvent(eventCode_lobbyStartBattle, "true", true, eventOptions);
  }
  /// <summary>
  /// Runs on every client when event 7 arrives. It rescans cars, resets the timer and rebuilds the
  /// players' data, cars and stats from the lobby slots marked isChanged, in slot order, so
  /// PlayerInfo indices are slot indices. Then the mode starts; a ready player gets a car straight
  /// away, while a player who is not ready only sees sec in the lobby timer.
  /// </summary>
  public void startBattle() {
    findCars();



    battleTimer = battleTimer_Max;


    playersInfo = new List<PlayerInfo>();
    playersData = new List<string[]>();
    playersCars = new List<Service_Editor_Cars.Service_Editor_Cars_Item>();
    for (int i = 0; i < UI_Vis_Lobby.instance.allSlots.Length; i++) {
      if (UI_Vis_Lobby.instance.allSlots[i].isChanged) {
        string[] tempData = new string[] { UI_Vis_Lobby.instance.allSlots[i].player_name.text, "" + UI_Vis_Lobby.instance.allSlots[i].playerTeam };

        playersData.Add(tempData);

        playersCars.Add(UI_Vis_Lobby.instance.allSlots[i].car);

        playersInfo.Add(new PlayerInfo(i, UI_Vis_Lobby.instance.allSlots[i].player_name.text, UI_Vis_Lobby.instance.allSlots[i].playerTeam, 0, 0, 0, 0, UI_Vis_Lobby.instance.allSlots[i].carID, UI_Vis_Lobby.instance.allSlots[i].allData));
      }
    }

    isBattle = true;
    modeScene.hud.setupPlayers(playersData);


    mode.startBattle();

    // Ten seconds later, players is rebuilt from carsGO as it stands then, replacing any entries
    // added meanwhile by addMyCar or addBot.
    Invoke("setPlayers", 10.0f);


    if (UI_Vis_Lobby.instance.isReady) {
      instance.addMyCar(true, false, false);

      UI_Func_Controller.instance.hideAll(true);

      instance.showGameUI(true);
    }
    else {
      UI_Vis_Lobby.instance.timer.text = "" + sec;
    }
  }
  /// <summary>
  /// Runs on every client on event 10 with [team 1 score, team 2 score]: cars are disabled and
  /// hidden, results are computed and the result window opens. A tie gives resultBattle 2 but
  /// winTeam 2. Example: [3, 5] for a team 1 player gives winTeam 2 and resultBattle 0.
  /// </summary>
  public void endBattle(int[] scoreTeam) {
    findCars();

    isEndBattle = true;
    battleTimer = 0;
    isBattle = false;


    int winTeam = 0;
    if (scoreTeam[0] > scoreTeam[1]) {
      winTeam = 1;
    }
    else {
      winTeam = 2;
    }

    if ((myTeam[0] == 1 && scoreTeam[0] < scoreTeam[1]) || (myTeam[0] == 2 && scoreTeam[0] > scoreTeam[1])) {
      resultBattle = 0;
    }
    if ((myTeam[0] == 1 && scoreTeam[0] > scoreTeam[1]) || (myTeam[0] == 2 && scoreTeam[0] < scoreTeam[1])) {
      resultBattle = 1;
    }
    if (scoreTeam[0] == scoreTeam[1]) {
      resultBattle = 2;
    }



    // Points earned in the battle become the experience to add.
    Service_AccountManager.instance.forAdd_exp = myStatPoints;

    playersAllData = new List<string[]>();

    for (int i = 0; i < carsGO.Length; i++) {
      if (carsGO[i] != null) {
        carsGO[i].GetComponent<Car_Setup>().disablePlayer();

        carsGO[i].SetActive(false);
      }
    }



    // Sorted by PlayerInfo's own comparison and then reversed; only the winning team is kept, so
    // playersAllData[0] is the top of that reversed order.
    playersInfo.Sort();
    playersInfo.Reverse();
    for (int i = 0; i < playersInfo.Count; i++) {
      if (playersInfo[i].team == winTeam) {
        playersAllData.Add(new string[] { playersInfo[i].carID, playersInfo[i].allDataStr });
      }
    }


    if (resultBattle == 1) {
      myStatWin = 1;
    }

    // First place is detected by car ID, comparing the top winner's car with the local car.
    if (playersAllData[0][0] == myCarSync.carSetup.carID) {
      myStatOnePlace = 1;
    }

    modeScene.clearMaterials();
    showGameUI(false);

    WinState.instance.setup();

    UI_Func_Controller.instance.openWindow("ResultWin", false, false);


    Service_PlayerData.instance.saveQuestProgress();
  }

  /// <summary>
  /// Announces the local loadout to the lobby as [player ID, carID, team, increment flag, carData],
  /// cached for late joiners. Unlike in addMyCar, the string holds no view ID, since no car exists
  /// yet; receivers raise the team count only when the flag is true.
  /// </summary>
  public void sendCar(bool isIncrementPlayer = true) {
    string carData = ">";
    carData += "&" + "false"; //isBot
    carData += "&" + stripSeparators(Service_PlayerData.instance.displayName);   //username
    carData += "&" + Service_PlayerData.instance.playerLevel;
    carData += "/" + Service_PlayerData.instance.carInfoCurr.carID;            //car_idCar
    carData += "&" + Service_PlayerData.instance.carInfoCurr.carLevel;         //car_lvl
    carData += "&" + Service_PlayerData.instance.carInfoCurr.carSkin;          //car_skin
    carData += "/" + Service_PlayerData.instance.carInfoCurr.weapons[0];       //weapon_1
    carData += "&" + Service_PlayerData.instance.carInfoCurr.weaponsLevel[0];  //weapon_1 lvl
    carData += "/" + Service_PlayerData.instance.carInfoCurr.weapons[1];       //weapon_2
    carData += "&" + Service_PlayerData.instance.carInfoCurr.weaponsLevel[1];  //weapon_2 lvl
    carData += "/" + Service_PlayerData.instance.carInfoCurr.weapons[2];       //weapon_3
    carData += "&" + Service_PlayerData.instance.carInfoCurr.weaponsLevel[2];  //weapon_3 lvl
    carData += "/" + Service_PlayerData.instance.carInfoCurr.weapons[3];       //weapon_4
    carData += "&" + Service_PlayerData.instance.carInfoCurr.weaponsLevel[3];  //weapon_4 lvl
    carData += "/<";

   string[] cont = new string[5] { Service_PlayerData.instance.playfabID, Service_PlayerData.instance.carInfoCurr.carID, "" + myTeam[0], "" + isIncrementPlayer, carData };
   Debug.Log("sendCar: " + cont.ToStringFull());
    PhotonNetwork.RaiseEvent(eventCode_playerCar, cont, true, eventOptions_cached);
  }
  private void setCar(string playerID, string carID, string team, string allData) {
    Debug.Log("setCar: " + playerID + ", " + carID + ", " + team + ", " + allData);
    if (UI_Vis_Lobby.instance) {
      UI_Vis_Lobby.instance.updatePlayer(playerID, carID, team, allData);
    }
  }
  /// <summary>
  /// Replaces players with the distinct Car_Sync components of carsGO, skipping destroyed entries
  /// and objects that have none.
  /// </summary>
  void setPlayers() {
    players = new List<Car_Sync>();

    for (int i = 0; i < carsGO.Length; i++) {
      if (carsGO[i] != null) {
        if (carsGO[i].GetComponent<Car_Sync>()) {
          if (!players.Contains(carsGO[i].GetComponent<Car_Sync>())) {
            players.Add(carsGO[i].GetComponent<Car_Sync>());
          }
        }
      }
    }
  }
  /// <summary>
  /// Finds every active object tagged Car and refreshes carsGO, carsTr and players.
  /// </summary>
  public void findCars() {
    carsGO = GameObject.FindGameObjectsWithTag("Car");
    carsTr = new Transform[carsGO.Length];
    for (int i = 0; i < carsGO.Length; i++) {
      carsTr[i] = carsGO[i].transform;
    }
    setPlayers();

  }
  /// <summary>
  /// Picks a random name and retries recursively while that name is already used, then records it
  /// in namePlayersUsed and leaves it in namePlayer_temp for the caller.
  /// </summary>
  public void getRandomNick() {
    string rand_name = namePlayers[Mathf.RoundToInt(Service_AccountManager.GetRandom(namePlayers.Length - 2))];

    if (namePlayersUsed.Contains(rand_name)) {
      getRandomNick();
      return;
    }
    namePlayersUsed.Add(rand_name);
    namePlayer_temp = rand_name;
  }

  /// <summary>
  /// Cached, so the latest stats for each player also reach late joiners.
  /// </summary>
  public void sendPlayerInfo(string username, int points, int damage, int kills, int deads) {
    string[] contPlayerInfo = new string[5] { username, "" + points, "" + damage, "" + kills, "" + deads };

    PhotonNetwork.RaiseEvent(eventCode_updatePlayerInfo, contPlayerInfo, true, eventOptions_cached);
  }
  /// <summary>
  /// Overwrites the stats of every PlayerInfo whose username matches; with no match nothing
  /// changes.
  /// </summary>
  void updatePlayerInfo(string username, int points, int damage, int kills, int deads) {
    for (int j = 0; j < playersInfo.Count; j++) {
      if (playersInfo[j].username == username) {
        playersInfo[j].points = points;
        playersInfo[j].damage = damage;
        playersInfo[j].kills = kills;
        playersInfo[j].deads = deads;
      }
    }
  }
  /// <summary>
  /// Removes the four separator characters of the car string so a name cannot break its fields;
  /// e.g. "A/B&lt;C" becomes "ABC", and every other character is kept.
  /// </summary>
  private string stripSeparators(string username) {
    string tempUserName = "";
    char[] charUserName = username.ToCharArray();
    for (int i = 0; i < charUserName.Length; i++) {
      if (charUserName[i] == '>' || charUserName[i] == '<' || charUserName[i] == '&' || charUserName[i] == '/') {

      }
      else {
        tempUserName += charUserName[i];
      }
    }
    return tempUserName;
  }
}
