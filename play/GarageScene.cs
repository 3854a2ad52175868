// The first scene, test_garage: the services, the cameras, the canvas with the login panel, the header and
// the alert, and the garage's car spawn point. Inspector values come from data/. The scene is built as Unity
// loads one: objects and their fields first, then Awake in order. On a later load the services' own
// Awake/Start dedupe drops the new copies and the kept ones carry on.
using System.Collections.Generic;
using Assets.SimpleAndroidNotifications;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public static class GarageScene
{
	/// <summary>The windows GarageCamera has a viewpoint for, one per car ("MainMenu_Car_1").</summary>
	static readonly string[] viewWindows = { "MainMenu", "Cars", "CraftStock", "SetGuns", "Skins", "Profile", "Settings", "Tasks", "NewLevel" };

	public static void Build()
	{
		List<GameObject> roots = new List<GameObject>();

		// The services kept through scene loads (Service_DataPrefabs keeps this root).
		GameObject services = Root("Services", roots);
		Service_DataPrefabs data = services.AddComponent<Service_DataPrefabs>();
		if (!Service_DataPrefabs.instance) // the prefab assets are made once, as a project holds them
			Prefabs.Fill(data);
		Wiring.Fill(data);
		Service_AccountManager account = services.AddComponent<Service_AccountManager>();
		Wiring.FromData("new_account.json", account.newAccount);
		services.AddComponent<Service_PlayerData>();
		Wiring.FromData("connect.json", services.AddComponent<Service_Connect>()); // gameMode: Level_1 or Level_2
		Service_Crates crates = services.AddComponent<Service_Crates>();
		crates.crateCamera = Root("crateCamera", null); // shown by the LootBox window
		crates.crateCamera.AddComponent<Camera>();
		crates.crateResp = Root("crateResp", roots);
		Localisation localisation = services.AddComponent<Localisation>();
		localisation.languages = new[] { new Languages { nameLanguage = "ru", iconLanguage = new Sprite { name = "ru" } },
			new Languages { nameLanguage = "en", iconLanguage = new Sprite { name = "en" } } };
		services.AddComponent<NotificationController>();
		Wiring.Art(Catalogue<Service_Editor_Cars>(services, "cars.json").items);
		Wiring.Art(Catalogue<Service_Editor_Weapons>(services, "weapons.json").items);
		Wiring.Art(Catalogue<Service_Editor_Skins>(services, "skins.json").items);
		Wiring.Art(Catalogue<Service_Editor_Avatars>(services, "avatars.json").items);
		Wiring.Art(Catalogue<Service_Editor_Quests>(services, "quests.json").items);
		Wiring.Art(Catalogue<Service_Editor_Crates>(services, "crates.json").items);
		Wiring.Art(Catalogue<Service_Editor_CrateItems>(services, "crate_items.json").items);
		Catalogue<Service_Editor_Slots>(services, "slots.json");

		// Kept services with no dedupe of their own (a copy would take over their instance): made once.
		// UpdateController keeps this root.
		if (!Service_Balance.instance)
		{
			GameObject game = Root("GameServices", roots);
			Wiring.FromData("balance.json", game.AddComponent<Service_Balance>());
			game.AddComponent<UpdateController>();
			game.AddComponent<GoogleAnalyticsV4>();
		}

		// Services of this scene only (each level has its own): the ads, the effects warm-up.
		GameObject sceneServices = Root("SceneServices", roots);
		sceneServices.AddComponent<AdsManager>();
		Wiring.Add<Service_InitEffects>(sceneServices);

		// The garage of this scene: a new Service_Garage on each load enters the garage again.
		Service_Garage garage = Root("Service_Garage", roots).AddComponent<Service_Garage>();
		garage.carSpawnPoint = Root("carSpawnPoint", roots).transform;

		GameObject mainCamera = Root("MainCamera", roots);
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		mainCamera.transform.position = new Vector3(0f, 3f, -8f);
		GameObject garageCamera = Root("GarageCamera", roots);
		garageCamera.AddComponent<GarageCamera>().time = 2f;
		for (int w = 0; w < viewWindows.Length; w++)
			for (int c = 1; c <= 5; c++)
				Wiring.Child(garageCamera, viewWindows[w] + "_Car_" + c).transform.position = new Vector3(-2f + w * 0.5f, 2f, -6f - c * 0.2f);

		foreach (GameObject root in roots)
			root.SetActive(true);

		// The canvas, once the services are awake: its localised labels need Localisation.
		UI_Func_Controller ui = Canvas();
		GameObject canvas = ui.gameObject;
		GraphicController graphics = canvas.AddComponent<GraphicController>();
		graphics.afps = Prefabs.Label(canvas, "FPS", "");

		GameObject header = Wiring.Child(canvas, "Header");
		Wiring.Add<UI_Vis_Header>(header);

		GameObject login = Wiring.Child(canvas, "Login");
		Prefabs.Label(login, "title", "Вход", "т_Вход");
		Prefabs.Label(login, "hint", "Введите имя и пароль", "т_ВведитеИмяИПароль");
		UI_Vis_Login panel = login.AddComponent<UI_Vis_Login>();
		panel.username = Wiring.Child<InputField>(login, "username");
		panel.password = Wiring.Child<InputField>(login, "password");
		Prefabs.Label(login, "btn_Login", "Войти", "т_Войти");
	}

	/// <summary>The UI root of a scene: "Canvas" with UI_Func_Controller, the "Windows" parent the windows
	/// open under, and the hidden alert "Alert" (UI_Vis_Alert) with its text "txt". Built active.</summary>
	public static UI_Func_Controller Canvas()
	{
		GameObject canvas = new GameObject("Canvas");
		GameObject alert = Prefabs.Panel(canvas, "Alert", false);
		UI_Vis_Alert alertView = alert.AddComponent<UI_Vis_Alert>();
		alertView.txt = Wiring.Child<Text>(alert, "txt");
		UI_Func_Controller ui = canvas.AddComponent<UI_Func_Controller>();
		ui.windowsParent = Wiring.Child(canvas, "Windows").transform;
		ui.window_alert = alertView;
		return ui;
	}

	/// <summary>A root object, inactive until the builder has set its fields (then Awake runs in order).</summary>
	static GameObject Root(string name, List<GameObject> roots)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (roots != null)
			roots.Add(go);
		return go;
	}

	/// <summary>A catalogue on its own child of the services, its items from data/.</summary>
	static T Catalogue<T>(GameObject services, string file) where T : Component
	{
		T c = Wiring.Child(services, typeof(T).Name).AddComponent<T>();
		Wiring.FromData(file, c);
		return c;
	}
}
