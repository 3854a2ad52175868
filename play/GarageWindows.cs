// The garage's windows: Cars (the garage screen: four car slots, the current car's weapon slots and details),
// CraftStock (stock and craft lists), the CarInfo and WeaponInfo popups, SetGuns (the weapon slots of the
// current car), Skins, and the list items they spawn (Service_DataPrefabs.itemCar, itemWeapon, skinItem).
// Buttons are the objects a click is sent to: "send Cars/slot_1 click_ChangeCarInSlot", "send CraftStock click_Item 0",
// "send CarInfo click_Craft", "send SetGuns/slot_2 click", "send Skins/scroll/scroll_itemParent/skinItem(Clone)#2 click".
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Prefabs
{
	static partial void GarageWindows(Service_DataPrefabs data, List<GameObject> windows)
	{
		GameObject[] Blanks(GameObject parent, string name, int count)
		{
			GameObject[] list = new GameObject[count];
			for (int i = 0; i < count; i++)
				list[i] = Wiring.Child(parent, name + "_" + i);
			return list;
		}
		// Craft and upgrade buttons with their price and the "can" mark the popups test.
		GameObject Button(GameObject parent, string name, string caption, out GameObject can, out Text price)
		{
			GameObject btn = Captioned(parent, name, caption);
			can = Wiring.Child(btn, name + "_Can");
			price = Wiring.Child<Text>(btn, "txt_" + name.Substring(4) + "_Price");
			return btn;
		}

		// Cars: slots 0-3 (states locked, buy, car, add), weapon slots 0-3 of the current car.
		UI_Vis_Cars cars = Script<UI_Vis_Cars>(Window("Cars", windows));
		GameObject carsGO = cars.gameObject;
		cars.carSlots = new UI_Vis_Cars_Slot[4];
		cars.weaponSlots = new UI_Vis_Cars_Slot_Weapon[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject s = Wiring.Child(carsGO, "slot_" + i);
			s.AddComponent<Outline>();
			UI_Vis_Cars_Slot slot = s.AddComponent<UI_Vis_Cars_Slot>();
			slot.numSlot = i;
			slot.states = new GameObject[] { Wiring.Child(s, "locked"), Captioned(s, "buy", "Купить слот"), Wiring.Child(s, "car"), Captioned(s, "add", "Добавить машину") };
			slot.reqLevel = Wiring.Child<Text>(slot.states[0], "reqLevel");
			slot.price = Wiring.Child<Text>(slot.states[1], "price");
			slot.carID = Wiring.Child<Text>(slot.states[2], "carID");
			slot.carLevel = Wiring.Child<Text>(slot.states[2], "carLevel");
			slot.carImg = Wiring.Child<Image>(slot.states[2], "carImg");
			Wiring.Fill(slot);
			cars.carSlots[i] = slot;

			UI_Vis_Cars_Slot_Weapon weapon = Wiring.Child(carsGO, "weapon_" + i).AddComponent<UI_Vis_Cars_Slot_Weapon>();
			weapon.numSlot = i;
			Wiring.Fill(weapon);
			cars.weaponSlots[i] = weapon;
		}
		cars.btn_upgrade = Captioned(carsGO, "btn_upgrade", "Улучшить");
		Wiring.Fill(cars);

		// CraftStock: items "<index>_<id>" under itemParent.
		UI_Vis_CraftStock stock = Script<UI_Vis_CraftStock>(Window("CraftStock", windows));
		GameObject stockGO = stock.gameObject;
		stock.foot_Craft_CanCraft = Captioned(stockGO, "foot_Craft_CanCraft", "Можно собрать");
		stock.foot_Stock_CanUpgrade = Captioned(stockGO, "foot_Stock_CanUpgrade", "Можно улучшить");
		Wiring.Fill(stock);

		// CarInfo popup.
		UI_Vis_CarInfo carInfo = Script<UI_Vis_CarInfo>(Window("CarInfo", windows));
		GameObject carInfoGO = carInfo.gameObject;
		carInfo.btn_craft = Button(carInfoGO, "btn_craft", "Собрать", out carInfo.btn_craft_Can, out carInfo.txt_craft_Price);
		carInfo.btn_upgrade = Button(carInfoGO, "btn_upgrade", "Улучшить", out carInfo.btn_upgrade_Can, out carInfo.txt_upgrade_Price);
		carInfo.btn_select = Captioned(carInfoGO, "btn_select", "Выбрать");
		carInfo.btn_deselect = Captioned(carInfoGO, "btn_deselect", "Убрать из слота");
		carInfo.window_NoBlueprints = Captioned(carInfoGO, "window_NoBlueprints", "Недостаточно чертежей", false);
		Wiring.Fill(carInfo);

		// WeaponInfo popup.
		UI_Vis_WeaponInfo weaponInfo = Script<UI_Vis_WeaponInfo>(Window("WeaponInfo", windows));
		GameObject weaponInfoGO = weaponInfo.gameObject;
		weaponInfo.weaponType = Blanks(weaponInfoGO, "weaponType", 3);
		weaponInfo.btn_craft = Button(weaponInfoGO, "btn_craft", "Собрать", out weaponInfo.btn_craft_Can, out weaponInfo.txt_craft_Price);
		weaponInfo.btn_upgrade = Button(weaponInfoGO, "btn_upgrade", "Улучшить", out weaponInfo.btn_upgrade_Can, out weaponInfo.txt_upgrade_Price);
		weaponInfo.btn_select = Captioned(weaponInfoGO, "btn_select", "Выбрать");
		weaponInfo.btn_deselect = Captioned(weaponInfoGO, "btn_deselect", "Снять");
		weaponInfo.window_NoBlueprints = Captioned(weaponInfoGO, "window_NoBlueprints", "Недостаточно чертежей", false);
		Wiring.Fill(weaponInfo);

		// SetGuns: slots 0-3 of the current car; an empty slot shows "empty", a tap on it opens the stock.
		UI_Vis_SetGuns setGuns = Script<UI_Vis_SetGuns>(Window("SetGuns", windows));
		GameObject setGunsGO = setGuns.gameObject;
		setGuns.slots = new UI_Vis_SetGuns_Slot[4];
		for (int i = 0; i < 4; i++)
		{
			UI_Vis_SetGuns_Slot slot = Wiring.Child(setGunsGO, "slot_" + i).AddComponent<UI_Vis_SetGuns_Slot>();
			slot.numSlot = i;
			slot.weaponType = Blanks(slot.gameObject, "weaponType", 3);
			slot.states = new GameObject[] { Captioned(slot.gameObject, "empty", "Пустой слот", false) };
			slot.btn_Deselect = Captioned(slot.gameObject, "btn_Deselect", "Снять", false);
			Wiring.Fill(slot);
			setGuns.slots[i] = slot;
		}
		Wiring.Fill(setGuns);

		// Skins: items under scroll/scroll_itemParent; the chosen skin's panel with its buttons.
		UI_Vis_Skins skins = Script<UI_Vis_Skins>(Window("Skins", windows));
		GameObject skinsGO = skins.gameObject;
		skins.scroll = Wiring.Child<RectTransform>(skinsGO, "scroll");
		skins.scroll_itemParent = Wiring.Child<RectTransform>(skins.scroll.gameObject, "scroll_itemParent");
		skins.getChoose = Captioned(skinsGO, "getChoose", "Выберите скин");
		skins.panelInfo = Wiring.Child(skinsGO, "panelInfo");
		skins.btn = Captioned(skins.panelInfo, "btn", "Установить");
		skins.closed = Captioned(skins.panelInfo, "closed", "Скин не получен");
		skins.used = Captioned(skins.panelInfo, "used", "Установлен");
		skins.skin_name = Wiring.Child<Text>(skins.panelInfo, "skin_name");
		skins.skin_damage = Wiring.Child<Text>(skins.panelInfo, "skin_damage");
		skins.skin_health = Wiring.Child<Text>(skins.panelInfo, "skin_health");
		skins.skin_speed = Wiring.Child<Text>(skins.panelInfo, "skin_speed");
		skins.panelInfo.SetActive(false);
		Wiring.Fill(skins);

		GameObject skinItem = EngineHost.Prefab("skinItem");
		Wiring.Add<UI_Vis_Skins_Item>(skinItem);
		data.skinItem = skinItem;

		// List items of CraftStock: the first Text is the name, the first Image the icon.
		data.itemCar = EngineHost.Prefab("itemCar");
		data.itemWeapon = EngineHost.Prefab("itemWeapon");
		foreach (GameObject item in new[] { data.itemCar, data.itemWeapon })
		{
			Wiring.Child<Text>(item, "txt_Name");
			Wiring.Child<Image>(item, "img");
		}
	}
}
