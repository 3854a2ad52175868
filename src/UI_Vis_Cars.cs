/*
 * Garage car screen. setup resets every car and weapon slot, sets up each slot again whose player
 * car_slots entry has a car id, and shows the skin of the current car; the null-conditionals leave
 * the sprite null when there is no current car or no matching skin. viewCarInfo fills the stats
 * panel for any car definition and remembers an owned car in carInfoClick, which click_Upgrade and
 * clickInfo use. instance is set in Awake, so it is ready before any Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Vis_Cars : MonoBehaviour, IVisWindow {
	public static UI_Vis_Cars instance;
	public UI_Vis_Cars_Slot[] carSlots;
	public UI_Vis_Cars_Slot_Weapon[] weaponSlots;
	public Image skin;
	public Text txt_Level;
	public Text txt_Name;
	public Text txt_Armor;
	public Text txt_Speed;
	public Text txt_Weapons;
	public Text txt_Damage;
	public Text txt_type;
	public GameObject progress_full;
	public Image img_progress;
	public Text txt_progress;
	public GameObject btn_upgrade;
	private Car_Info carInfoClick;

	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void setup()
	{
		Debug.Log("setup cars");
		for(int i = 0; i < carSlots.Length; i++)
		{
			carSlots[i].setup();
		}
		
		for(int i = 0; i < weaponSlots.Length; i++)
		{
			weaponSlots[i].setup();
		}
		
		// car_slots index i addresses carSlots[i], so carSlots needs at least as many entries as
		// car_slots.
		for(int i = 0; i < Service_PlayerData.instance.car_slots.Count; i++){
			if(Service_PlayerData.instance.car_slots[i].carID != string.Empty){
				carSlots[i].setup(Service_PlayerData.instance.getCarByID(Service_PlayerData.instance.car_slots[i].carID));
			}
		}

		skin.sprite = Service_Editor_Skins.instance.getItem(Service_PlayerData.instance.carInfoCurr?.carSkin)?.icon;
	}

	public void click_Play(){
		Service_Connect.instance.play(LobbyMode.Normal);
	}

	public void viewCarInfo(Service_Editor_Cars.Service_Editor_Cars_Item carItem){
		Car_Info carInfo = Service_PlayerData.instance.getCarByID(carItem.ItemId);
		// Cars the player does not own use level 0, which leaves armor and speed at their base
		// values.
		int carLevel = carInfo != null ? carInfo.carLevel : 0;

		txt_Name.text = carItem.DisplayName;
		txt_Level.text = "-";
		txt_Damage.text = "-";
		txt_progress.text = "-";
		img_progress.fillAmount = 0;
		progress_full.SetActive(false);
		btn_upgrade.SetActive(false);
		// Example: speed 80, improveCar_Speed 0.05 and level 3 give 80 + 80 × 0.05 × 3 = 92 km/h.
		txt_Armor.text = "" + Mathf.RoundToInt(carItem.armor + carItem.armor*Service_Balance.instance.improveCar_Armor * carLevel) + " ед.";
		txt_Speed.text = Mathf.RoundToInt(carItem.speed + carItem.speed * Service_Balance.instance.improveCar_Speed * carLevel) + " км/ч";
		txt_Weapons.text = "" + Service_Editor_Cars.instance.getNumSlots(carItem);
		txt_type.text = "" + Service_Editor_Cars.instance.getStringCarType(carItem.carType);

		if(carInfo != null)
		{
			carInfoClick = carInfo;
			txt_Level.text = "" + carInfo.carLevel;
			txt_Damage.text = "" + carInfo.getDamageSummary() + " ед.";
			// Progress uses the player's blueprint count from getCarCraft, not the car's craft
			// field.
			int craftCurrent = Service_PlayerData.instance.getCarCraft(carItem.ItemId);
				txt_progress.text = "" + craftCurrent + "/" + carInfo.req_Craft;
				img_progress.fillAmount = (float)craftCurrent/carInfo.req_Craft;
				// Blueprints can pass the requirement, so 12 of 10 gives 1.2, which is capped at 1
				// for a full bar.
				if (img_progress.fillAmount > 1)
				{
					img_progress.fillAmount = 1;
				}
			progress_full.SetActive((craftCurrent >= carInfo.req_Craft));
			btn_upgrade.SetActive((craftCurrent >= carInfo.req_Craft));

		}
	}

	public void click_Upgrade(){
		// carInfoClick stays null until viewCarInfo has shown an owned car.
		if(carInfoClick.craft >= carInfoClick.req_Craft){
			carInfoClick.addLevel();
			viewCarInfo(carInfoClick.carItem);
		}
	}
	
	public void clickInfo(){
		// These temp fields are what UI_Vis_CarInfo.setup reads to choose the car and show the
		// upgrade button.
		Service_Garage.instance.temp_carID = carInfoClick.carItem.ItemId;
		Service_Garage.instance.temp_clickInfoItem_Action = "Upgrade";
		UI_Func_Controller.instance.openWindow("CarInfo", true, false);
	}
	
	public void clickSkins()
	{
		UI_Func_Controller.instance.openWindow("Skins", false, false);
	}
}
