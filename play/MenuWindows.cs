// The menu windows: MainMenu (with its four crate views), Profile, Settings, Tasks and NewLevel, and the item
// prefabs they instantiate (avatars, tasks, new-level things). Buttons are the methods their scripts have:
// "send MainMenu click_openWindow Profile", "send Canvas toBack".
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Prefabs
{
	static partial void Garage(Service_DataPrefabs data, List<GameObject> windows)
	{
		MainMenu(windows);
		Profile(windows);
		Settings(windows);
		Tasks(data, windows);
		NewLevel(data, windows);
	}

	static void MainMenu(List<GameObject> windows)
	{
		UI_Vis_Window w = Window("MainMenu", windows);
		GameObject go = w.gameObject;
		UI_Vis_MainMenu menu = Script<UI_Vis_MainMenu>(w);
		// the buttons' labels; each button sends click_openWindow with the window's name, or click_Play
		Label(go, "btn_Play", "В бой!", "т_ВБой");
		Label(go, "btn_Cars", "Гараж", "т_Гараж");
		Label(go, "btn_CraftCar", "Сборка", "т_Сборка");
		Label(go, "btn_StockCar", "Склад", "т_Склад");
		Label(go, "btn_Profile", "Профиль", "т_Профиль");
		Label(go, "btn_Settings", "Настройки", "т_Настройки");
		Label(go, "btn_Tasks", "Задания", "т_Задания");

		GameObject crates = Wiring.Child(go, "crates");
		menu.crates = new UI_Vis_BoxItem[4];
		for (int i = 0; i < menu.crates.Length; i++)
			menu.crates[i] = BoxItem(crates, "Box_" + i, i);

		menu.recommend = Panel(go, "recommend", false);
		menu.recommend.AddComponent<EMOpenCloseMotion>();
		menu.recommendText = Label(menu.recommend, "recommendText", "");
		menu.taskComplete = Captioned(go, "taskComplete", "Задание выполнено!", false, "т_ЗаданиеВыполнено");
		Wiring.Fill(menu);
	}

	/// <summary>One crate slot of the main menu: its panels nested as UI_Vis_BoxItem shows them.</summary>
	static UI_Vis_BoxItem BoxItem(GameObject parent, string name, int num)
	{
		GameObject go = Wiring.Child(parent, name);
		UI_Vis_BoxItem box = go.AddComponent<UI_Vis_BoxItem>();
		box.numCrate = num;
		box.state_Empty = Panel(go, "state_Empty", false);
		box.state_Empty_text = Label(box.state_Empty, "state_Empty_text", "Пустой слот");
		box.state_Crate = Panel(go, "state_Crate", false);
		box.crateIcon = Wiring.Child<Image>(box.state_Crate, "crateIcon");
		box.crateName = Label(box.state_Crate, "crateName", "");
		box.Close = Panel(box.state_Crate, "Close", false);
		box.Close_textTime = Label(box.Close, "Close_textTime", "");
		box.Close_textClose = Label(box.Close, "Close_textClose", "Открыть за");
		box.Open = Panel(box.state_Crate, "Open", false);
		box.Open_textOpen = Label(box.Open, "Open_textOpen", "Открыть!");
		box.FreeClose = Panel(box.state_Crate, "FreeClose", false);
		box.FreeClose_text = Label(box.FreeClose, "FreeClose_text", "Бесплатный ящик");
		box.FreeClose_textTimer = Label(box.FreeClose, "FreeClose_textTimer", "");
		box.Fight = Panel(box.state_Crate, "Fight", false);
		box.Fight_progress = Wiring.Child<Image>(box.Fight, "Fight_progress");
		box.Fight_text = Label(box.Fight, "Fight_text", "Ящик за бои");
		box.Fight_textProgress = Label(box.Fight, "Fight_textProgress", "");
		box.Opening = Panel(box.state_Crate, "Opening", false);
		box.Opening_timer = Label(box.Opening, "Opening_timer", "");
		return box;
	}

	static void Profile(List<GameObject> windows)
	{
		UI_Vis_Window w = Window("Profile", windows);
		GameObject go = w.gameObject;
		UI_Vis_Profile profile = Script<UI_Vis_Profile>(w);
		Wiring.FromData("profile.json", profile);
		Label(go, "title", "Профиль", "т_Профиль");
		// the name popup: type the new name into txt_UserNameInput_PopUp, send click_changeDisplayName
		profile.scroll = Wiring.Child<RectTransform>(go, "scroll");
		profile.scroll_itemParent = Wiring.Child(profile.scroll.gameObject, "avatars").transform;
		profile.payChangeName = Captioned(go, "payChangeName", "Смена имени стоит " + profile.priceChangeName + " GC", false);
		Captioned(profile.payChangeName, "btn_Pay", "Оплатить").AddComponent<ButtonClick>().method = "click_PayChangeName";

		GameObject avatar = EngineHost.Prefab("AvatarItem");
		UI_Vis_AvatarItem item = avatar.AddComponent<UI_Vis_AvatarItem>();
		item.goLock = Captioned(avatar, "goLock", "Закрыто");
		Wiring.Fill(item);
		profile.avatarPrefab = avatar;
		Wiring.Fill(profile);
	}

	static void Settings(List<GameObject> windows)
	{
		UI_Vis_Window w = Window("Settings", windows);
		GameObject go = w.gameObject;
		UI_Vis_Settings settings = Script<UI_Vis_Settings>(w);
		Label(go, "title", "Настройки", "т_Настройки");
		// SetQuality 0..2 and SetResolution 0.5, 0.75, 1; the chosen one is tinted
		GameObject quality = Captioned(go, "quality", "Качество", true, "т_Качество");
		settings.qualityImage = new[] { Wiring.Child<Image>(quality, "low"), Wiring.Child<Image>(quality, "medium"), Wiring.Child<Image>(quality, "high") };
		GameObject resolution = Captioned(go, "resolution", "Разрешение", true, "т_Разрешение");
		settings.resolutionImage = new[] { Wiring.Child<Image>(resolution, "r50"), Wiring.Child<Image>(resolution, "r75"), Wiring.Child<Image>(resolution, "r100") };
		// the toggles fps, vibrate, notification and sliders distanceCamera, speedRotation are Wiring.Fill's children:
		// "type Settings/fps true", then "send Settings/fps SetFPS true"
		// the language button calls Localisation.ChoseLang on the services: "send Services ChoseLang"
		Label(go, "language", "Язык: русский", "т_Язык");
		Wiring.Fill(settings);
	}

	static void Tasks(Service_DataPrefabs data, List<GameObject> windows)
	{
		UI_Vis_Window w = Window("Tasks", windows);
		GameObject go = w.gameObject;
		UI_Vis_Tasks tasks = Script<UI_Vis_Tasks>(w);
		Label(go, "title", "Ежедневные задания", "т_ЕжедневныеЗадания");
		tasks.go_Desc = Panel(go, "go_Desc", false);
		tasks.txt_Desc = Label(tasks.go_Desc, "txt_Desc", "");
		tasks.txt_Goal = Label(tasks.go_Desc, "txt_Goal", "");
		tasks.txt_Progress = Label(tasks.go_Desc, "txt_Progress", "");
		Wiring.Fill(tasks);

		// one quest: its reward is claimed with "send Task(Clone)#2/btn_GetRewardCan click_getReward" when that button shows
		GameObject task = EngineHost.Prefab("Task");
		UI_Vis_Tasks_Item item = task.AddComponent<UI_Vis_Tasks_Item>();
		item.go_SC = Captioned(task, "go_SC", "SC");
		item.go_GC = Captioned(task, "go_GC", "GC");
		item.btn_GetReward = Captioned(task, "btn_GetReward", "Награда", true, "т_Награда");
		item.btn_GetRewardCan = Captioned(task, "btn_GetRewardCan", "Забрать!", true, "т_Забрать");
		item.btn_GetRewardCan.AddComponent<ButtonClick>().method = "click_getReward";
		Wiring.Fill(item);
		data.questItem = task;
	}

	static void NewLevel(Service_DataPrefabs data, List<GameObject> windows)
	{
		UI_Vis_Window w = Window("NewLevel", windows);
		GameObject go = w.gameObject;
		UI_Vis_NewLevel newLevel = Script<UI_Vis_NewLevel>(w);
		Label(go, "title", "Новый уровень!", "т_НовыйУровень");
		newLevel.go_things = Wiring.Child(go, "go_things");
		newLevel.scroll = Wiring.Child<RectTransform>(newLevel.go_things, "scroll");
		newLevel.scroll_itemParent = Wiring.Child(newLevel.scroll.gameObject, "things").transform;
		Wiring.Fill(newLevel);

		// one thing of the new level; a car or weapon opens its info popup with "send Thing(Clone) click"
		GameObject thing = EngineHost.Prefab("Thing");
		Wiring.Add<UI_Vis_NewLevel_Item>(thing);
		data.newLevel_Item = thing;
	}
}
