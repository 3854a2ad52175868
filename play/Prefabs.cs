// The prefabs the game's code instantiates, as a Unity project's assets hold them. Each area of the game adds
// its own in its own file (a partial method); Fill hands them all to Service_DataPrefabs.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Prefabs
{
	/// <summary>Builds every prefab once and fills the inspector fields of Service_DataPrefabs.</summary>
	public static void Fill(Service_DataPrefabs data)
	{
		List<GameObject> windows = new List<GameObject>();
		Garage(data, windows);        // menus: MainMenu, Profile, Settings, Tasks, NewLevel
		CarModels(data);              // cars, weapons, their effects (garage, Resources for Photon)
		GarageWindows(data, windows); // Cars, CraftStock, CarInfo, WeaponInfo, SetGuns, Skins, list items
		Crates(data, windows);        // LootBox, CrateInfo
		Battle(data, windows);        // Lobby, results, Dead, HUD and lobby items
		data.windows = windows.ToArray();
	}

	static partial void Garage(Service_DataPrefabs data, List<GameObject> windows);
	static partial void CarModels(Service_DataPrefabs data);
	static partial void GarageWindows(Service_DataPrefabs data, List<GameObject> windows);
	static partial void Crates(Service_DataPrefabs data, List<GameObject> windows);
	static partial void Battle(Service_DataPrefabs data, List<GameObject> windows);

	// ---- shared helpers for the window and item prefabs ----

	/// <summary>A window prefab as UI_Func_Controller.openWindow finds it: an asset named <paramref name="name"/>
	/// with UI_Vis_Window (empty components list), added to <paramref name="windows"/>.</summary>
	public static UI_Vis_Window Window(string name, List<GameObject> windows)
	{
		GameObject go = EngineHost.Prefab(name);
		UI_Vis_Window w = go.AddComponent<UI_Vis_Window>();
		w.components = new List<Component>();
		windows.Add(go);
		return w;
	}

	/// <summary>Adds the script T to the window's object; an IVisWindow goes into the window's components,
	/// so openWindow's setup reaches it. Its references are left empty: set yours, then Wiring.Fill it.</summary>
	public static T Script<T>(UI_Vis_Window window) where T : Component
	{
		T c = window.gameObject.AddComponent<T>();
		if (c is IVisWindow)
			window.components.Add(c);
		return c;
	}

	/// <summary>A child object (inactive when <paramref name="active"/> is false).</summary>
	public static GameObject Panel(GameObject parent, string name, bool active = true)
	{
		GameObject go = Wiring.Child(parent, name);
		go.SetActive(active);
		return go;
	}

	/// <summary>A child Text with a fixed label; with a key, a TransliteText shows the key's string in the
	/// current language (the key must be in data/lang_ru.json and lang_en.json).</summary>
	public static Text Label(GameObject parent, string name, string text, string key = null)
	{
		GameObject go = Panel(parent, name, false); // the key is set before its OnEnable runs
		Text t = go.AddComponent<Text>();
		t.text = text;
		if (key != null)
			go.AddComponent<TransliteText>().key = key;
		go.SetActive(true);
		return t;
	}

	/// <summary>A child panel or button (<see cref="Panel"/>) with its caption in a child <see cref="Label"/> "Label".</summary>
	public static GameObject Captioned(GameObject parent, string name, string caption, bool active = true, string key = null)
	{
		GameObject go = Panel(parent, name, active);
		Label(go, "Label", caption, key);
		return go;
	}
}
