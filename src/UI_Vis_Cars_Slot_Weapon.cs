/*
 * Fills one garage cell with the weapon in slot numSlot of the current car, or hides the cell when
 * there is no such slot. A tap hands numSlot to Service_Garage.changeWeaponInSlot.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ячейка орудия текущей машины в гараже. Ячейки без слота ("" или "null") скрыты, "-" - пустой слот.
/// </summary>
public class UI_Vis_Cars_Slot_Weapon : MonoBehaviour {
	public int numSlot;
	public Text txt_Name;
	public Text txt_Level;
	public Image img;

	public void setup(){
		Car_Info car = Service_PlayerData.instance.carInfoCurr;
		string weaponID = car != null ? car.weapons[numSlot] : string.Empty;
		// With no current car, the ID is empty and the cell hides. setup then stops, so the
		// lookups below run only for shown cells.
		gameObject.SetActive(weaponID != string.Empty && weaponID != "null");
		if(!gameObject.activeSelf){
			return;
		}

		Service_Editor_Weapons.Service_Editor_Weapons_Item weaponItem = Service_Editor_Weapons.instance.getWeaponByID(weaponID);
		Weapon_Info weaponInfo = Service_PlayerData.instance.getWeapon(weaponID, car.carID, numSlot);
		// If either the catalogue or the player data lacks the weapon, the cell shows the add-slot
		// look.
		if(weaponItem != null && weaponInfo != null){
			txt_Name.text = weaponItem.DisplayName;
			txt_Level.text = "" + weaponInfo.weaponLevel;
			img.sprite = weaponItem.img_small;
		}else{
			txt_Name.text = "-";
			txt_Level.text = string.Empty;
			img.sprite = Service_DataPrefabs.instance.slot_add;
		}
	}

	public void click(){
		Service_Garage.instance.changeWeaponInSlot(numSlot);
	}
}
