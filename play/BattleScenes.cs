// The battle scenes: "transition" (the loading screen between garage and battle) and the arenas "Level_1"
// (CapturePoints, five points A..E) and "Level_2" (OnePoint, one point in the centre). An arena holds the
// ModeController and ModeScene (spawn points of both teams, capture points, bot paths, HUD, skin materials,
// battle UI), the RCC camera rig with the main camera, WinState (the podium), AdsManager, the damage HUD,
// the health-bar root, the crosshair, the touch fire control and the effect warm-up.
//
// Layout (metres, y = 0): team 1 spawns at z = -50 facing +z, team 2 at z = +50 facing -z; a player's spawn
// is spawnPointsTeam_n[players in the team], a bot's [players in the team - 1]; the first player of team 1
// spawns at (0, 0, -50) looking at the centre. Level_1 points: x = -60, -30, 0, 30, 60 on z = 0 (idPoint 1..5).
// Level_2: one point at the centre. Bot paths (children of ModeScene/Paths, as AI_Car names them): "t<team>_<k>"
// (k = 1..3) and "<a>_<b>" (a, b = 1..5) each loop around target k / b; in Level_1 target n is point n,
// in Level_2 the five targets lie on the point.
// The windows open under "Canvas/Windows" (GarageScene.Canvas). Clicks: "send ModeScene clickExitBattle" (leave
// the battle), "send FireTouchMove fireDown|fireUp <1..6>" (fire buttons, ability).
using UnityEngine;
using UnityEngine.UI;

public static class BattleScenes
{
	public static void Transition()
	{
		GameObject screen = new GameObject("Transition");
		screen.AddComponent<Camera>();
		Prefabs.Label(screen, "Label", "ЗАГРУЗКА...");
		GarageScene.Canvas();
	}

	public static void Level_1()
	{
		Vector3[] targets = new Vector3[5];
		for (int i = 0; i < 5; i++)
			targets[i] = new Vector3(-60f + 30f * i, 0f, 0f);
		Level(targets, targets);
	}

	public static void Level_2()
	{
		Vector3[] targets = { Vector3.zero, new Vector3(5f, 0f, 0f), new Vector3(0f, 0f, 5f), new Vector3(-5f, 0f, 0f), new Vector3(0f, 0f, -5f) };
		Level(new[] { Vector3.zero }, targets);
	}

	static GameObject warmUpEffect;

	static void Level(Vector3[] pointPositions, Vector3[] targets)
	{
		// ---- the ground (Default layer, top at y = 0): dropped barrels land on it, aim rays stop at it ----
		BoxCollider ground = new GameObject("Ground").AddComponent<BoxCollider>();
		ground.center = new Vector3(0f, -1f, 0f);
		ground.size = new Vector3(400f, 2f, 400f);

		// ---- camera rig: RCC_Camera follows the car, Pivot takes the car's camera offset ----
		GameObject rig = new GameObject("RCCCamera");
		RCC_Camera cam = rig.AddComponent<RCC_Camera>();
		GameObject pivot = Wiring.Child(rig, "Pivot");
		GameObject mainCamera = Wiring.Child(pivot, "MainCamera");
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		CameraVar cameraVar = mainCamera.AddComponent<CameraVar>();
		cameraVar.camBroken = mainCamera.AddComponent<CameraFilterPack_TV_BrokenGlass2>();
		cameraVar.fxPro = mainCamera.AddComponent<FxPro>();
		cameraVar.speedFade = 0.35f;
		mainCamera.AddComponent<Cam_Shake>();

		// ---- battle UI: GameUI is what showGameUI turns on with the player's car ----
		GameObject canvas = new GameObject("BattleCanvas");
		GameObject gameUI = Prefabs.Panel(canvas, "GameUI");
		UI_HUD hud = Wiring.Child<UI_HUD>(gameUI, "HUD");
		hud.timer = Prefabs.Label(hud.gameObject, "timer", "");
		hud.pointsOur = Prefabs.Label(hud.gameObject, "pointsOur", "0");
		hud.pointsEnemy = Prefabs.Label(hud.gameObject, "pointsEnemy", "0");
		hud.startPointTimer = Prefabs.Label(hud.gameObject, "startPointTimer", "");
		hud.center = Prefabs.Panel(hud.gameObject, "center", false);
		hud.centerPoint = Prefabs.HudPoint(Wiring.Child(hud.center, "centerPoint")).GetComponent<UI_HUD_Point>();
		hud.centerPoint.setup(1);
		hud.countPlayersOur = Prefabs.Label(hud.center, "countPlayersOur", "");
		hud.countPlayersEnemy = Prefabs.Label(hud.center, "countPlayersEnemy", "");
		hud.parentPoints = Wiring.Child(hud.gameObject, "Points").transform;
		hud.parentPlayersOur = Wiring.Child(hud.gameObject, "PlayersOur").transform;
		hud.parentPlayersEnemy = Wiring.Child(hud.gameObject, "PlayersEnemy").transform;

		GameObject[] fireButtons = new GameObject[4];
		for (int i = 0; i < 4; i++)
			fireButtons[i] = Prefabs.Panel(gameUI, "Fire_" + (i + 1));
		GameObject abilityIcon = Prefabs.Panel(gameUI, "AbilityIcon");
		Image abilityImage = Wiring.Child<Image>(abilityIcon, "Image");
		GameObject abilityText = Prefabs.Panel(gameUI, "abilityText");
		GameObject killGO = Prefabs.Captioned(gameUI, "Kill", "УНИЧТОЖЕН", false);
		Text killText = Prefabs.Label(killGO, "killText", "");
		Text bangBarrel = Prefabs.Label(gameUI, "bangBarrel", "");

		UI_Crosshair crosshair = Wiring.Child<UI_Crosshair>(canvas, "Crosshair");
		crosshair.hitGO = Prefabs.Panel(crosshair.gameObject, "hit", false);
		crosshair.killGO = Prefabs.Panel(crosshair.gameObject, "kill", false);
		GameObject pauseGO = Prefabs.Captioned(canvas, "Pause", "ПАУЗА", false);
		GameObject disconnectGO = Prefabs.Captioned(canvas, "Disconnect", "Нет соединения", false);

		new GameObject("FireTouchMove").AddComponent<FireTouchMove>();
		GameObject healthbars = new GameObject("HealthbarRoot");
		healthbars.AddComponent<HealthbarRoot>().canvasGroup = healthbars.AddComponent<CanvasGroup>();
		bl_HudDamageManager hudDamage = new GameObject("HudDamage").AddComponent<bl_HudDamageManager>();
		bl_IndicatorManager indicators = new GameObject("Indicators").AddComponent<bl_IndicatorManager>();

		// ---- ModeScene: its Awake reads the spawn, point and path parents, so it is switched on last ----
		GameObject sceneGO = new GameObject("ModeScene");
		sceneGO.SetActive(false);
		ModeScene ms = sceneGO.AddComponent<ModeScene>();
		ms.cam = cam;
		ms.camPos = new Vector3[5];
		ms.rccCanvas = new[] { gameUI };
		ms.pauseGO = pauseGO;
		ms.disconnectGO = disconnectGO;
		ms.spawnParentTeam_1 = Spawns(sceneGO, "SpawnTeam_1", -50f, new[] { -8f, 0f, 8f, -16f, 16f, -24f }, Quaternion.identity);
		ms.spawnParentTeam_2 = Spawns(sceneGO, "SpawnTeam_2", 50f, new[] { 8f, 0f, -8f, 16f, -16f, 24f }, Quaternion.Euler(0f, 180f, 0f));
		ms.parentPoints = Wiring.Child(sceneGO, "Points").transform;
		for (int i = 0; i < pointPositions.Length; i++)
			Point(ms.parentPoints.gameObject, i + 1, pointPositions[i]);
		ms.pathsParent = Wiring.Child(sceneGO, "Paths").transform;
		for (int team = 1; team <= 2; team++)
			for (int k = 1; k <= 3; k++)
				Path(ms.pathsParent.gameObject, "t" + team + "_" + k, targets[k - 1]);
		for (int a = 1; a <= 5; a++)
			for (int b = 1; b <= 5; b++)
				Path(ms.pathsParent.gameObject, a + "_" + b, targets[b - 1]);
		ms.dmgManager = indicators;
		ms.hudDamage = hudDamage;
		ms.bangBarrel = bangBarrel;
		ms.killGO = killGO;
		ms.killText = killText;
		ms.hud = hud;
		ms.FireButtons = fireButtons;
		ms.AbilityIconCars = new Sprite[5];
		for (int i = 0; i < 5; i++)
			ms.AbilityIconCars[i] = new Sprite { name = "Ability_Car_" + (i + 1) };
		ms.AbilityIcon = abilityIcon;
		ms.AbilityIconImage = abilityImage;
		ms.abilityText = abilityText;
		// One skin material per car in the battle (ten players), two to spare.
		ms.skinMaterials = new Material[12];
		for (int i = 0; i < ms.skinMaterials.Length; i++)
			ms.skinMaterials[i] = new Material { name = "Skin_" + i };
		sceneGO.SetActive(true);

		GameObject controllerGO = new GameObject("ModeController");
		ModeController mc = controllerGO.AddComponent<ModeController>();
		mc.modeScene = ms;
		mc.tCam = pivot.transform;

		// ---- podium: the winners' cars stand on places[i]; anim holds the podium camera ----
		GameObject podium = new GameObject("WinState");
		podium.transform.position = new Vector3(200f, 0f, 0f);
		WinState winState = podium.AddComponent<WinState>();
		winState.places = new Transform[5];
		for (int i = 0; i < 5; i++)
		{
			winState.places[i] = Wiring.Child(podium, "Place_" + (i + 1)).transform;
			winState.places[i].localPosition = new Vector3(6f * i, 0f, 0f);
		}
		winState.anim = Prefabs.Panel(podium, "Anim", false);
		GameObject podiumCamera = Wiring.Child(winState.anim, "PodiumCamera");
		podiumCamera.tag = "MainCamera";
		podiumCamera.AddComponent<Camera>();
		podiumCamera.transform.localPosition = new Vector3(12f, 3f, -15f);

		// Services of this scene only: the ads, the effects warm-up (the lobby's first timer starts it).
		GameObject sceneServices = new GameObject("SceneServices");
		sceneServices.AddComponent<AdsManager>();
		if (warmUpEffect == null)
			warmUpEffect = EngineHost.Prefab("WarmUpEffect");
		sceneServices.AddComponent<Service_InitEffects>().effects = new[] { warmUpEffect };

		// The windows (Lobby, results) open under this scene's Canvas/Windows.
		GarageScene.Canvas();
	}

	static Transform Spawns(GameObject parent, string name, float z, float[] xs, Quaternion rotation)
	{
		GameObject root = Wiring.Child(parent, name);
		for (int i = 0; i < xs.Length; i++)
		{
			Transform t = Wiring.Child(root, "Spawn_" + (i + 1)).transform;
			t.position = new Vector3(xs[i], 0f, z);
			t.rotation = rotation;
		}
		return root.transform;
	}

	// A capture point: states[0] neutral (shown), [1] team 1's, [2] team 2's; 100 to capture, 25 a second.
	static void Point(GameObject parent, int id, Vector3 position)
	{
		GameObject go = Wiring.Child(parent, "Point_" + id);
		go.transform.position = position;
		PointCapture p = go.AddComponent<PointCapture>();
		p.idPoint = id;
		p.states = new[] { Prefabs.Panel(go, "Neutral"), Prefabs.Panel(go, "Team_1", false), Prefabs.Panel(go, "Team_2", false) };
		p.players = new System.Collections.Generic.List<Car_Sync>();
		p.captureVal_Max = 100f;
		p.captureSpeed = 25f;
	}

	// A bot path: four waypoints circling the target, so a bot that reaches it keeps within capture distance.
	static void Path(GameObject parent, string name, Vector3 target)
	{
		GameObject go = Wiring.Child(parent, name);
		go.AddComponent<RCC_AIWaypointsContainer>();
		Vector3[] around = { new Vector3(0f, 0f, -6f), new Vector3(6f, 0f, 0f), new Vector3(0f, 0f, 6f), new Vector3(-6f, 0f, 0f) };
		for (int i = 0; i < around.Length; i++)
			Wiring.Child(go, "WP_" + (i + 1)).transform.position = target + around[i];
	}
}
