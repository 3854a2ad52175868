/*
 * Popup describing one weapon, driven by fields that Service_Garage sets before opening it:
 * temp_weaponID, temp_weaponCount, temp_numSlot_Weapon and temp_clickInfoItem_Action. setup shows
 * catalog stats, or level-scaled stats and blueprint progress for a personal copy. It then picks
 * which action buttons and "can" markers show, depending on which of UI_Vis_CraftStock,
 * UI_Vis_SetGuns and UI_Vis_MainMenu exist. The click handlers craft, upgrade, equip or unequip
 * through Service_PlayerData and Service_AccountManager, then redraw or close the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UI_Vis_WeaponInfo : MonoBehaviour, IVisWindow {

	public static UI_Vis_WeaponInfo instance;

	/// <summary>
	/// itemID and weaponCount keep the weapon the popup was opened for, so the click handlers can
	/// look it up again.
	/// </summary>
	public string itemID;
	public int weaponCount;

	public Text txt_Level;
	public Text txt_Name;
	public Text txt_Damage;
	public Text txt_RateFire;
	public Text txt_Distance;
	public Text txt_Reload;
	public Text txt_Aim;
	public Text txt_Type;
	public Text txt_Rarity;
	public Text txt_Desc;
	public Text txt_needPlansForCraft;
	public Image img;
	public GameObject progress_full;
	public Image img_progress;
	public Text txt_progress;
	public GameObject[] weaponType;
	public GameObject btn_craft;
	public GameObject btn_craft_Can;
	public Text txt_craft_Price;
	public GameObject btn_select;
	public GameObject btn_deselect;
	public GameObject btn_upgrade;
	public GameObject btn_upgrade_Can;
	public Text txt_upgrade_Price;

	//----------NO_BLUEPRINTS------------
	public GameObject window_NoBlueprints;



	private Service_Editor_Weapons.Service_Editor_Weapons_Item weaponItem;
	private Weapon_Info weaponInfo;

	private void Start () {
		instance = this;
	}

	private void Update () {

	}

	public void setup(){

		itemID = Service_Garage.instance.temp_weaponID;
		weaponItem = Service_Editor_Weapons.instance.getWeaponByID (itemID);

		Debug.Log ("Service_Garage.instance.temp_weaponCount: " + Service_Garage.instance.temp_weaponCount);

		// A count of -1 means no personal copy, so only catalog stats are shown.
		if (Service_Garage.instance.temp_weaponCount != -1) {
			weaponInfo = Service_PlayerData.instance.getWeapon (itemID, Service_Garage.instance.temp_weaponCount);
		} else {
			weaponInfo = null;
		}
		weaponCount = Service_Garage.instance.temp_weaponCount;

		//----------------------SETUP_INFO-------------------------

		if (weaponItem != null) {
			txt_Name.text = weaponItem.DisplayName;
			img.sprite = weaponItem.img_big;
			txt_Desc.text = weaponItem.Description;

			txt_Damage.text = "" + weaponItem.damage + " ед.";
			txt_RateFire.text = weaponItem.rateFire + " сн./сек.";
			txt_Distance.text = weaponItem.distance + " м.";
			txt_Reload.text = weaponItem.reload + " сек.";
			txt_Aim.text = Service_Editor_Weapons.instance.getStringWeaponAim (weaponItem.isAim == 1);
			txt_Type.text = "" + Service_Editor_Weapons.instance.getStringWeaponType (weaponItem.weaponType);
			weaponType[0].SetActive (weaponItem.weaponType == 0);
			weaponType[1].SetActive (weaponItem.weaponType == 1);
			weaponType[2].SetActive (weaponItem.weaponType == 2);

			txt_Rarity.text = "" + Service_Editor_Weapons.instance.getStringRarity (weaponItem.rarity);

			int countWeaponCraft = Service_PlayerData.instance.getWeaponCraft (weaponItem.ItemId);
			txt_progress.text = "" + countWeaponCraft + "/" + weaponItem.req_Craft;
			// The fill is blueprints held over blueprints required: 3 of 10 gives 0.3, and
			// progress_full turns on from 10.
			img_progress.fillAmount = (float)countWeaponCraft / (float)weaponItem.req_Craft;
			progress_full.SetActive (countWeaponCraft >=  weaponItem.req_Craft);

			//----------PERSONAL_WEAPON-----
			if (weaponInfo != null) {
				//--------INFO-------------
				txt_Damage.text = "" + Mathf.RoundToInt (weaponItem.damage + weaponItem.damage * Service_Balance.instance.improveWeapon_Damage * weaponInfo.weaponLevel) + " ед.";
				txt_Distance.text = Mathf.RoundToInt (weaponItem.distance + weaponItem.distance * Service_Balance.instance.improveWeapon_Distance * weaponInfo.weaponLevel) + " м.";
				txt_Level.text = "" + weaponInfo.weaponLevel;

				txt_progress.text = "" + countWeaponCraft + "/" + weaponInfo.req_Craft;
				img_progress.fillAmount = (float)countWeaponCraft / (float)weaponInfo.req_Craft;
				progress_full.SetActive (countWeaponCraft >= weaponInfo.req_Craft);
				btn_craft.SetActive (!weaponInfo.isCrafted && !(Service_PlayerData.instance.getWeaponCraft (weaponItem.ItemId) < weaponInfo.req_Craft));

				if (Service_PlayerData.instance.getWeaponCraft (weaponItem.ItemId) < weaponInfo.req_Craft) {
					// The shortfall is required minus held blueprints, and the suffix depends on
					// isCrafted.
					txt_needPlansForCraft.text = "Нехватает " + (weaponInfo.req_Craft - Service_PlayerData.instance.getWeaponCraft (weaponItem.ItemId)) + " чертежей";
					if (!weaponInfo.isCrafted) {
						txt_needPlansForCraft.text += " для сборки";
					} else {
						txt_needPlansForCraft.text += " для улучшения";
					}
				} else {
					txt_needPlansForCraft.text = "";
				}
			} else {
				//--------NEW_WEAPON_WITH_NEW_STATS-------
				txt_Level.text = "0";

				if (Service_PlayerData.instance.getWeaponCraft (weaponItem.ItemId) < weaponItem.req_Craft) {
					txt_needPlansForCraft.text = "Нехватает " + (weaponItem.req_Craft - Service_PlayerData.instance.getWeaponCraft (weaponItem.ItemId)) + " чертежей для сборки";
				} else {
					txt_needPlansForCraft.text = "";
					btn_craft.SetActive (Service_PlayerData.instance.getWeaponCraft (weaponItem.ItemId) >= weaponItem.req_Craft);
				}
			}
		} else {
			// An unknown weapon ID stops setup here, leaving any buttons and prices from an
			// earlier setup.
			Debug.LogError ("неверное оружие");
			return;
		}

		//----------ACTION_BUTTONS--------
		btn_select.SetActive(false);
		btn_deselect.SetActive(false);
		btn_upgrade.SetActive(false);
		btn_craft.SetActive(false);
		btn_upgrade.SetActive(Service_Garage.instance.temp_clickInfoItem_Action == "Upgrade");
		btn_craft.SetActive(Service_Garage.instance.temp_clickInfoItem_Action == "Craft");

		//----------CAN------------
		if (UI_Vis_CraftStock.instance) {
			btn_craft_Can.SetActive (UI_Vis_CraftStock.instance.foot_Craft_CanCraft.activeSelf);
			btn_upgrade_Can.SetActive (UI_Vis_CraftStock.instance.foot_Stock_CanUpgrade.activeSelf);
		}
		if (UI_Vis_SetGuns.instance && weaponInfo != null) {
			// In the gun screen, upgrading is marked possible only with enough blueprints and SC
			// of at least PriceUpgrade.
			btn_upgrade_Can.SetActive (Service_PlayerData.instance.getWeaponCraft(weaponInfo.weaponItem.ItemId) >= weaponInfo.req_Craft && Service_PlayerData.instance.SC >= weaponInfo.PriceUpgrade);
		}
		if (UI_Vis_MainMenu.instance) {
			btn_craft_Can.SetActive (true);
			btn_upgrade_Can.SetActive (true);
		}

		//----------PRICE_SC------------
		txt_craft_Price.text = "" + weaponItem.price_SC;
		if (weaponInfo != null) {
			txt_upgrade_Price.text = "" + weaponInfo.PriceUpgrade;
		}
	}

	public void click_select(){
		Service_PlayerData.instance.addWeaponToCurrentCar (itemID, weaponCount, Service_Garage.instance.temp_numSlot_Weapon, true);
		// Closing destroys the whole popup object through UI_Vis_Window.
		GetComponent<UI_Vis_Window> ().click_exit_popup ();
	}

	public void click_deselect(){
		Weapon_Info weaponInfo = Service_PlayerData.instance.getWeapon (itemID, weaponCount);
		// The copy is detached from its car and slot before "-" is written into that slot. The
		// garage car's weapons and the SetGuns window are then refreshed.
		weaponInfo.carID = "";
		weaponInfo.slot = -1;
		Service_PlayerData.instance.addWeaponToCurrentCar ("-", weaponCount, Service_Garage.instance.temp_numSlot_Weapon, true);
		Service_Garage.instance.carCurrSetup.setup_Weapons ();

		UI_Func_Controller.instance.openWindow("SetGuns", false, false);

		GetComponent<UI_Vis_Window> ().click_exit_popup ();
	}

	public void click_AddCraft(){

	}

	public void click_Craft(){
		
		// btn_craft_Can (always on from the main menu) and the shared blueprints gate the craft.
		// When either falls short, the no-blueprints notice shows instead.
		if (!btn_craft_Can.activeSelf || Service_PlayerData.instance.getWeaponCraft (itemID) < (weaponInfo != null ? weaponInfo.req_Craft : weaponItem.req_Craft)) {
			viewNoBlueprints ();
			return;
		}

		// A new copy is created only when its SC is there. Its weaponCount replaces -1 so the
		// getWeapon lookup below finds it.
		if (weaponCount == -1 && Service_PlayerData.instance.SC >= Mathf.RoundToInt (weaponItem.price_SC)) {
			weaponInfo = Service_PlayerData.instance.addWeapon (itemID, true, true, 0);
			weaponCount = weaponInfo.weaponCount;
		}

		weaponInfo = Service_PlayerData.instance.getWeapon (itemID, weaponCount);

		// The result of subVC gates the rest: if it returns false, nothing is crafted or saved.
		if (!Service_AccountManager.instance.subVC (Mathf.RoundToInt (weaponItem.price_SC), "SC")) {
			return;
		}

		weaponInfo.crafted ();
		// After crafting, the popup is redrawn, the data saved and the popup closed. click_Exit
		// then refreshes the controller's current window.
		setup ();
		Service_AccountManager.instance.savePlayerData (true, false, true, false, false, false, false, false, false,false);
		GetComponent<UI_Vis_Window> ().click_exit_popup ();
		click_Exit ();
	}

	public void click_Upgrade(){
		
		weaponInfo = Service_PlayerData.instance.getWeapon (itemID, weaponCount);

		// The same gate as crafting, plus an SC check against PriceUpgrade, before subVC is tried.
		if (!btn_upgrade_Can.activeSelf || Service_PlayerData.instance.getWeaponCraft (itemID) < weaponInfo.req_Craft || Service_PlayerData.instance.SC < weaponInfo.PriceUpgrade) {
			viewNoBlueprints ();
			return;
		}

		if (!Service_AccountManager.instance.subVC (weaponInfo.PriceUpgrade, "SC")) {
			return;
		}

		weaponInfo.addLevel ();
		setup ();
	}

	public void click_Exit(){
		// Runs setup on each listed component of the current window held by UI_Func_Controller.
		UI_Func_Controller.instance.window.GetComponent<UI_Vis_Window> ().setup ();
	}

	public void viewNoBlueprints(){
		window_NoBlueprints.SetActive (true);
		// Invoke finds the handler by name, so renaming disableNoBlueprints stops the notice from
		// hiding. Otherwise it hides after 2 seconds.
		Invoke ("disableNoBlueprints", 2);
	}

	private void disableNoBlueprints(){
		window_NoBlueprints.SetActive (false);
	}
}
