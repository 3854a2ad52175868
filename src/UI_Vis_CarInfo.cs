/*
 * Car details popup. setup reads the chosen car id and action from Service_Garage's temp fields,
 * loads the car's static definition and the player's owned Car_Info (null when the car is not
 * owned), and fills in stats, blueprint progress and button states. The craft, upgrade, select and
 * deselect handlers change player data, then refresh the current window through click_Exit.
 * instance is set in Start, so it stays null until this object's first frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Vis_CarInfo : MonoBehaviour, IVisWindow {
	public static UI_Vis_CarInfo instance;
	public string itemID;
	public Text txt_Level;
	public Text txt_Name;
	public Text txt_Armor;
	public Text txt_Speed;
	public Text txt_Weapons;
	public Text txt_type;
	public Text txt_Ability;
	public Text txt_Desc;
	public Text txt_needPlansForCraft;
	public Image img;
	public GameObject progress_full;
	public Image img_progress;
	public Text txt_progress;
	public GameObject btn_craft;
	public GameObject btn_craft_Can;
	public Text txt_craft_Price;
	public GameObject btn_select;
	public GameObject btn_deselect;
	public GameObject btn_upgrade;
	public GameObject btn_upgrade_Can;
	public Text txt_upgrade_Price;
	public GameObject window_NoBlueprints;
	private Service_Editor_Cars.Service_Editor_Cars_Item carItem;
	private Car_Info carInfo;

	// Use this for initialization
	void Start () {
		instance = this;
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void setup(){
		itemID = Service_Garage.instance.temp_carID;
		carItem = Service_Editor_Cars.instance.getCarByID(itemID);
		carInfo = Service_PlayerData.instance.getCarByID(itemID);
		if(carItem != null)
		{
			txt_Name.text = carItem.DisplayName;
			img.sprite = carItem.img_big;
			txt_Desc.text = carItem.Description;
			txt_Armor.text = "" + carItem.armor + " ед.";
			txt_Speed.text = carItem.speed + " км/ч";
			txt_Weapons.text = "" + Service_Editor_Cars.instance.getNumSlots(carItem);
			txt_type.text = "" + Service_Editor_Cars.instance.getStringCarType(carItem.carType);
			txt_Ability.text = "" + Service_Editor_Cars.instance.getStringAbility(carItem.ability);

			if(carInfo != null){
				txt_Level.text = "" + carInfo.carLevel;
				txt_progress.text = "" + carInfo.craft + "/" + carInfo.req_Craft;
					// Stats grow with level: armor 100, improveCar_Armor 0.1 and level 2 give 100
					// + 100 × 0.1 × 2 = 120.
					txt_Armor.text = "" + Mathf.RoundToInt(carItem.armor + carItem.armor*Service_Balance.instance.improveCar_Armor * carInfo.carLevel) + " ед.";
					txt_Speed.text = "" + Mathf.RoundToInt(carItem.speed + carItem.speed * Service_Balance.instance.improveCar_Speed * carInfo.carLevel) + " км/ч";
				img_progress.fillAmount = ((float)carInfo.craft / carInfo.req_Craft);
				progress_full.SetActive(carInfo.craft >= carInfo.req_Craft);
				// The value set here is reset below from temp_clickInfoItem_Action.
				btn_craft.SetActive(!carInfo.isCrafted && carInfo.craft >= carInfo.req_Craft && Service_PlayerData.instance.playerLevel >= carInfo.carItem.req_Level);
				if(carInfo.craft < carInfo.req_Craft)
				{
					// The missing count is req_Craft minus craft, so 7 of 10 blueprints shows 3,
					// followed by a suffix that depends on isCrafted.
					txt_needPlansForCraft.text = "Нехватает " + (carInfo.req_Craft - carInfo.craft) + " чертежей";
					if(!carInfo.isCrafted)
					{
						txt_needPlansForCraft.text = txt_needPlansForCraft.text + " для сборки";
					}else{
						txt_needPlansForCraft.text = txt_needPlansForCraft.text + " для улучшения";
					}
				}else{
					txt_needPlansForCraft.text = string.Empty;
				}

			}else{
				// For a car the player does not own, progress comes from getCarCraft compared with
				// the definition's req_Craft.
				img_progress.fillAmount = ((float)Service_PlayerData.instance.getCarCraft(carItem.ItemId) / carItem.req_Craft);
				txt_progress.text = "" + Service_PlayerData.instance.getCarCraft(carItem.ItemId) + "/" + carItem.req_Craft;
				txt_needPlansForCraft.text = "Нехватает " + (carItem.req_Craft - Service_PlayerData.instance.getCarCraft(carItem.ItemId)) + " чертежей для сборки";
				progress_full.SetActive(false);
			}
		}else{
			Debug.LogError("неверная машина");
		// An unknown id stops here, so the buttons and prices below keep their earlier state.
		return;
		}

		// All action buttons are hidden first, then at most one is shown to match the action
		// string; select and deselect stay hidden.
		btn_select.SetActive(false);
		btn_deselect.SetActive(false);
		btn_upgrade.SetActive(false);
		btn_craft.SetActive(false);
		
		btn_upgrade.SetActive(Service_Garage.instance.temp_clickInfoItem_Action == "Upgrade");
		btn_craft.SetActive(Service_Garage.instance.temp_clickInfoItem_Action == "Craft");

		// The affordability overlays copy the craft/stock window's footer state when that window
		// exists, are turned on from the main menu, and are off anywhere else.
		if(UI_Vis_CraftStock.instance){
			btn_craft_Can.SetActive(UI_Vis_CraftStock.instance.foot_Craft_CanCraft.activeSelf);
			btn_upgrade_Can.SetActive(UI_Vis_CraftStock.instance.foot_Stock_CanUpgrade.activeSelf);
		}else if(UI_Vis_MainMenu.instance)
		{
			btn_craft_Can.SetActive(true);
			btn_upgrade_Can.SetActive(true);
		}else{
			btn_craft_Can.SetActive(false);
			btn_upgrade_Can.SetActive(false);
		}

		// From the cars screen, the upgrade overlay is turned on whenever the player's blueprint
		// count reaches req_Craft.
		if(carInfo != null && UI_Vis_Cars.instance && Service_Garage.instance.temp_clickInfoItem_Action == "Upgrade" && Service_PlayerData.instance.getCarCraft(carInfo.carID) >= carInfo.req_Craft){
			btn_upgrade_Can.SetActive(true);
		}

		// carItem is non-null here because the null case returned above.
		txt_craft_Price.text = "" + carItem.price_SC;
		if(carInfo != null){
			txt_upgrade_Price.text = "" + carInfo.PriceUpgrade;
		}
	}
	
	public void click_select(){
		// Choosing the car that is already current skips these steps and only closes.
		if(carInfo.carID != Service_PlayerData.instance.carInfoCurr?.carID)
		{
			// temp_numSlot_Car is saved before these calls and written back after them, so the
			// slot number read here is what the field holds afterwards.
			int lastNumSlot = Service_Garage.instance.temp_numSlot_Car;
			Service_PlayerData.instance.getCarByID(itemID).slot = Service_Garage.instance.temp_numSlot_Car;
			Service_PlayerData.instance.addCarToSlot(itemID, Service_Garage.instance.temp_numSlot_Car, false);
			Service_PlayerData.instance.addCarToCurrent(itemID, false);				
			Service_Garage.instance.selectCar(lastNumSlot, true);
			GetComponent<UI_Vis_Window>().click_exit_popup();
			Service_Garage.instance.temp_numSlot_Car = lastNumSlot;
		}
		click_Exit();
	}

	public void click_deselect(){
		int lastNumSlot = Service_Garage.instance.temp_numSlot_Car;
		// The car's current slot is read before slot is set to -1; swapping these lines would pass
		// -1 to addCarToSlot.
		Service_PlayerData.instance.addCarToSlot("-", Service_PlayerData.instance
                                                 .getCarByID(itemID).slot, false);
		Service_PlayerData.instance.getCarByID(itemID).slot = -1;
		Service_PlayerData.instance.addCarToCurrent("-", true);	
		Service_Garage.instance.selectCar(-1, true);
		GetComponent<UI_Vis_Window>().click_exit_popup();
		Service_Garage.instance.temp_numSlot_Car = lastNumSlot;
		click_Exit();
	}

	public void click_AddCraft(){
	}

	public void click_Craft(){
		// Crafting needs the affordability overlay shown, an owned Car_Info and canUpgrade();
		// otherwise the no-blueprints notice appears for two seconds.
		if(!btn_craft_Can.activeSelf || carInfo == null || !carInfo.canUpgrade())
		{
			viewNoBlueprints();
			return;
		}
		// A false result from subVC means the charge did not happen, so nothing is changed.
		if(Service_AccountManager.instance.subVC(Mathf.RoundToInt(carItem.price_SC), "SC") == false){
		    return;
		}
		carInfo = Service_PlayerData.instance.getCarByID(itemID);
		carInfo.crafted();
        for (int i = 0; i < carInfo.weapons.Length; i++)
        {
            Debug.Log("test: " + carInfo.weapons[i]);
            // Empty, "-" and "null" entries mark unused weapon slots; each other entry becomes a
            // new weapon bound to this car and slot index i.
            if (carInfo.weapons[i] != string.Empty &&
                carInfo.weapons[i] != "-" && carInfo.weapons[i] != "null")
            {
                Weapon_Info w = Service_PlayerData.instance.addWeapon(carInfo.weapons[i], true, false, 0);
                w.carID = carInfo.carID;
                w.slot = i;
            }
        }
		Service_PlayerData.instance.addWeaponsToCar(carInfo.carID, false);
        Service_AccountManager.instance.savePlayerData(true, true, true, false, false, false, false, false, false, false);
		setup();
        // setup refreshes this popup before the popup is closed and the underlying window rebuilt.
        GetComponent<UI_Vis_Window>().click_exit_popup();
		click_Exit();
    }

	public void click_Upgrade(){
		if(!btn_upgrade_Can.activeSelf || !carInfo.canUpgrade())
		{
			viewNoBlueprints();
			return;
		}
		carInfo = Service_PlayerData.instance.getCarByID(itemID);
		// The level rises only when the upgrade price is charged, and the view is rebuilt to show
		// the new stats.
		if(Service_AccountManager.instance.subVC(carInfo.PriceUpgrade, "SC")){
		    carInfo.addLevel();
			setup();
		}
	}

	public void click_Exit(){
		UI_Func_Controller.instance.window.GetComponent<UI_Vis_Window>().setup();
	}

	public void viewNoBlueprints(){
		window_NoBlueprints.SetActive(true);
		// Invoke finds the method by name, so the string must match disableNoBlueprints exactly.
		Invoke("disableNoBlueprints", 2);
	}

	void disableNoBlueprints(){
		window_NoBlueprints.SetActive(false);
	}
}
