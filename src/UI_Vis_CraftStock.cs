/*
 * Builds the list for the mode in Service_Garage.temp_stockCraftMode and turns a tap into
 * Service_Garage state plus an info popup. setup destroys the previous items, refills one of three
 * private lists and spawns one item per entry in the same order. Because of that, click_Item's num
 * is an index into that list. click_Item writes the chosen id and action into Service_Garage
 * before opening CarInfo or WeaponInfo. When a slot is waiting, it presses select on that popup
 * and steps back in the window history.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Склад и сборка. По Service_Garage.temp_stockCraftMode:
/// "stock_car" - собранные машины не в слотах, "craft_car" - еще не собранные машины,
/// "stock_weapon" - собранные орудия на складе того веса, что берет слот (temp_searchParamInt).
/// Выбор элемента открывает CarInfo или WeaponInfo; на складе, открытом из слота, выбранное сразу ставится в этот слот.
/// </summary>
public class UI_Vis_CraftStock : MonoBehaviour, IVisWindow {

	public static UI_Vis_CraftStock instance;

	public Transform itemParent;
	public List<GameObject> listItemsGO = new List<GameObject>();

	//----------FOOTER------------
	public GameObject foot_Craft_CanCraft;
	public GameObject foot_Stock_CanUpgrade;

	/// <summary>
	/// Only the list for the current mode is filled. It stays index-aligned with listItemsGO.
	/// </summary>
	private List<Car_Info> listCars = new List<Car_Info>();
	private List<Service_Editor_Cars.Service_Editor_Cars_Item> listCarsCraft = new List<Service_Editor_Cars.Service_Editor_Cars_Item>();
	private List<Weapon_Info> listWeapons = new List<Weapon_Info>();

	void Awake () {
		instance = this;
	}

	// список закрыт - слот, для которого он открыт, больше не ждет машину
	void OnDestroy () {
		Service_Garage.instance.temp_numSlot_Car = -1;
	}

	public void setup () {
		// setup may run again on the same window. Clearing everything first restarts item
		// numbering at 0 and hides both footers.
		for (int i = 0; i < listItemsGO.Count; i++) {
			Destroy (listItemsGO [i]);
		}
		listItemsGO = new List<GameObject> ();
		listCars = new List<Car_Info> ();
		listCarsCraft = new List<Service_Editor_Cars.Service_Editor_Cars_Item> ();
		listWeapons = new List<Weapon_Info> ();
		foot_Craft_CanCraft.SetActive (false);
		foot_Stock_CanUpgrade.SetActive (false);

		switch (Service_Garage.instance.temp_stockCraftMode) {
		case "stock_car":
			for (int i = 0; i < Service_PlayerData.instance.cars.Count; i++) {
				Car_Info car = Service_PlayerData.instance.cars [i];
				// Only assembled cars that isSelectedCarByID does not report are offered.
				if (car.isCrafted && !Service_PlayerData.instance.isSelectedCarByID (car.carID)) {
					listCars.Add (car);
					spawnItem (Service_DataPrefabs.instance.itemCar, car.carID, car.carItem.DisplayName + " ур." + car.carLevel, car.carItem.img_small);
				}
			}
			break;
		case "craft_car":
			for (int i = 0; i < Service_Editor_Cars.instance.items.Count; i++) {
				Service_Editor_Cars.Service_Editor_Cars_Item item = Service_Editor_Cars.instance.items [i];
				Car_Info car = Service_PlayerData.instance.getCarByID (item.ItemId);
				// A catalogue car is listed while the player lacks it or has not assembled it. The
				// label shows collected and required blueprints: with getCarCraft 3 and req_Craft
				// 10 it reads "Name 3/10".
				if (car == null || !car.isCrafted) {
					listCarsCraft.Add (item);
					spawnItem (Service_DataPrefabs.instance.itemCar, item.ItemId, item.DisplayName + " " + Service_PlayerData.instance.getCarCraft (item.ItemId) + "/" + item.req_Craft, item.img_small);
				}
			}
			break;
		case "stock_weapon":
			for (int i = 0; i < Service_PlayerData.instance.weapons.Count; i++) {
				Weapon_Info weapon = Service_PlayerData.instance.weapons [i];
				// Weapons are entries per copy, so two copies of one weaponID appear separately.
				// Their item id joins weaponID and weaponCount, e.g. "gun_2".
				if (weapon.isCrafted && weapon.weaponItem.weaponType == Service_Garage.instance.temp_searchParamInt
					&& !Service_PlayerData.instance.isSelectedWeaponByID (weapon.weaponID, weapon.weaponCount)) {
					listWeapons.Add (weapon);
					spawnItem (Service_DataPrefabs.instance.itemWeapon, weapon.weaponID + "_" + weapon.weaponCount, weapon.weaponItem.DisplayName + " ур." + weapon.weaponLevel, weapon.weaponItem.img_small);
				}
			}
			break;
		}
	}

	/// <summary>
	/// элемент списка: имя "номер_id", первый текст - название, первая картинка - иконка
	/// </summary>
	private void spawnItem (GameObject itemPrefab, string id, string text, Sprite icon) {
		GameObject item = Instantiate (itemPrefab, itemParent);
		// The prefix is the item's position at spawn time. For example, the third item for car id
		// X is named "2_X".
		item.name = listItemsGO.Count + "_" + id;
		item.transform.localScale = Vector3.one;
		listItemsGO.Add (item);

		Text txt = item.GetComponentInChildren<Text> ();
		if (txt) {
			txt.text = text;
		}
		Image img = item.GetComponentInChildren<Image> ();
		if (img) {
			img.sprite = icon;
		}
	}

	/// <summary>
	/// выбор элемента списка по номеру
	/// </summary>
	public void click_Item (int num) {
		switch (Service_Garage.instance.temp_stockCraftMode) {
		case "stock_car":
			Car_Info car = listCars [num];
			Service_Garage.instance.temp_carID = car.carID;
			Service_Garage.instance.temp_clickInfoItem_Action = "Upgrade";
			foot_Stock_CanUpgrade.SetActive (car.canUpgrade ());
			UI_Func_Controller.instance.openWindow ("CarInfo", true, false);
			// открыто из слота гаража - машина сразу в слот
			if (Service_Garage.instance.temp_numSlot_Car != -1) {
				// The popup just opened is UI_Func_Controller.popup, and click_select on it places
				// the car. toBack then reopens the previous history window, and that openWindow
				// destroys this list and its popups, so OnDestroy clears temp_numSlot_Car.
				UI_Func_Controller.instance.popup.GetComponent<UI_Vis_CarInfo> ().click_select ();
				UI_Func_Controller.instance.toBack ();
			}
			break;
		case "craft_car":
			Service_Editor_Cars.Service_Editor_Cars_Item item = listCarsCraft [num];
			Service_Garage.instance.temp_carID = item.ItemId;
			Service_Garage.instance.temp_clickInfoItem_Action = "Craft";
			Car_Info carInfo = Service_PlayerData.instance.getCarByID (item.ItemId);
			// The craft footer needs an owned entry with craft >= req_Craft and playerLevel of at
			// least item.req_Level. A car missing from player data never shows it.
			foot_Craft_CanCraft.SetActive (carInfo != null && carInfo.craft >= carInfo.req_Craft && Service_PlayerData.instance.playerLevel >= item.req_Level);
			UI_Func_Controller.instance.openWindow ("CarInfo", true, false);
			break;
		case "stock_weapon":
			Weapon_Info weapon = listWeapons [num];
			Service_Garage.instance.temp_weaponID = weapon.weaponID;
			Service_Garage.instance.temp_weaponCount = weapon.weaponCount;
			Service_Garage.instance.temp_clickInfoItem_Action = "Upgrade";
			// This compares the shared blueprint stock for weaponID, not this copy's craft field,
			// with the copy's req_Craft.
			foot_Stock_CanUpgrade.SetActive (Service_PlayerData.instance.getWeaponCraft (weapon.weaponID) >= weapon.req_Craft);
			UI_Func_Controller.instance.openWindow ("WeaponInfo", true, false);
			// открыто из слота орудия - орудие сразу в слот
			if (Service_Garage.instance.temp_numSlot_Weapon != -1) {
				UI_Func_Controller.instance.popup.GetComponent<UI_Vis_WeaponInfo> ().click_select ();
				UI_Func_Controller.instance.toBack ();
			}
			break;
		}
	}
}
