/*
 * Configures a car from either the player's saved data (in the garage scene) or a delimited data
 * string (in play), then applies speed, armor, skin and weapons. setup parses the string with
 * rasparseData into a Car_Info, picks and textures a single material, and calls init, which sets
 * the RCC controller and Car_Health from that Car_Info and then calls setup_Weapons to equip each
 * Weapon_Place child. Remote copies can also receive weapon lists through the
 * setup_WeaponsOtherPlayer RPC, which the owner sends when asked through getWeapons. For the local
 * human player, setup also counts the car and its equipped weapons in ModeController's
 * inventory-time statistics.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Photon;
using TMPro;
using UnityEngine.SceneManagement;

public class Car_Setup : Photon.MonoBehaviour
{
	public LayerMask obstacleLayers;
	public string[] dataWeapons;
	public List<string[]> allData;
	public string allDataStr;
	public int[] numItemsPerCategory;
	public string carID;
    public Weapon_Place[] weapons;
	Service_Editor_Cars.Service_Editor_Cars_Item carItem;
	public Car_Info carInfo;
    public string displayName;
    public bool isBot;
	RCC_CarControllerV3 carController;
	Car_Health carHealth;
    bool isGarage;
    public TextMeshPro textMeshPro;
    public SkinnedMeshRenderer[] meshesForSkin;
	Material mat;
	public GameObject colliderTarget;
	public Car_Sync carSync;


	void Awake ()
	{
		// Items per slash-terminated category in the data string: category 0 holds 4 values,
		// category 1 holds 3, and the remaining four hold 2 each. rasparseData reads this array,
		// so it must be filled before any parse.
		numItemsPerCategory = new int[]{ 4, 3, 2, 2, 2, 2};
	}

	void Start ()
	{
		carSync = GetComponent<Car_Sync>();
		// The garage scene gets no data string, so init runs here directly and loads the car from
		// saved player data instead of waiting for setup.
		isGarage = SceneManager.GetActiveScene().name == "test_garage";
		if(isGarage)
		{
			init();
		}
		// The floating name label is shown only when a ModeController exists and this is not the
		// local player's own car.
		textMeshPro.gameObject.SetActive(ModeController.instance && gameObject!=ModeController.instance.myCar);
	}

	void Update ()
	{

	}

	public void setup (string data_)
	{
		// Kept so Car_Sync.setTeamSend can forward the same string to other clients.
		allDataStr = data_;
		allData = rasparseData(data_);

		carInfo = new Car_Info();
		// Slots default to empty strings, so a string with fewer than six categories still leaves
		// four usable entries, and setup_Weapons skips the empty ones.
		carInfo.weapons = new string[4]{string.Empty,string.Empty,string.Empty,string.Empty};
		carInfo.weaponsLevel = new string[4]{string.Empty,string.Empty,string.Empty,string.Empty};

		// After parsing, row 0 is view ID, bot flag and display name; row 1 is car ID, car level
		// and skin; rows 2 to 5 are weapon and weapon level for slots 0 to 3. Column 3 and any row
		// past 5 are ignored.
		for (int i = 0; i < allData.Count; i++) 
		{
			for (int j = 0; j < allData[i].Length; j++) 
			{
				switch(j){
				case 0:
					if(i == 0){
						carInfo.viewID = allData[i][j];
					}
					if(i == 1){
						carInfo.carID = allData[i][j];
					}
					if(i == 2){
						carInfo.weapons[0] = allData[i][j];
					}
					if(i == 3){
						carInfo.weapons[1] = allData[i][j];
					}
					if(i == 4){
						carInfo.weapons[2] = allData[i][j];
					}
					if(i == 5){
						carInfo.weapons[3] = allData[i][j];
					}
					break;
				case 1:
					if(i == 0){
						// A bot flag or car level that fails to parse leaves the previous value
						// untouched.
						bool isBotValue;
						if(System.Boolean.TryParse(allData[i][j], out isBotValue))
							isBot = isBotValue;
					}
					if(i == 1){
						int carLevelValue;
						if(int.TryParse(allData[i][j], out carLevelValue))
							carInfo.carLevel = carLevelValue;
					}
					if(i == 2){
						carInfo.weaponsLevel[0] = allData[i][j];
					}
					if(i == 3){
						carInfo.weaponsLevel[1] = allData[i][j];
					}
					if(i == 4){
						carInfo.weaponsLevel[2] = allData[i][j];
					}
					if(i == 5){
						carInfo.weaponsLevel[3] = allData[i][j];
					}
					break;
				case 2:
					if(i == 0){
						displayName = allData[i][j];
					}
					if(i == 1){
						carInfo.carSkin = allData[i][j];
					}
					break;
				case 3:
					break;
				}
			}
		}
		carID = carInfo.carID;
		dataWeapons = carInfo.weapons;
		carInfo.displayName = displayName;
		textMeshPro.text = displayName;

		// Outside the garage the material comes from ModeScene.getFreeMaterial, and in the garage
		// the first skinned mesh's material is reused. Every mesh then gets that one material, so
		// the skin texture set on it shows on all of them, and clear later removes it.
		if(!isGarage && ModeScene.instance){
			mat = ModeScene.instance.getFreeMaterial();
		}

		if(isGarage)
			mat = meshesForSkin[0].material;

		if(Service_Editor_Skins.instance.getItem(carInfo.carSkin)!=null)
			mat.mainTexture = Service_Editor_Skins.instance.getItem(carInfo.carSkin).skin;

		for (int i = 0; i < meshesForSkin.Length; i++) 
		{
			meshesForSkin[i].material = mat;
		}

		// init must come after the parse because it reads carInfo.Speed, carInfo.Armor and the
		// weapon arrays.
		init();

        // Bots have their Car_Sync initialised as soon as their data is known, which also sets up
        // their AI_Car.
        if(isBot)
        {
            carSync.init();
        }
			
        // Only the owning human client records usage, and it hides its own overhead health bar.
        if(photonView.isMine && !isBot)
        {
            if(!carHealth)
                carHealth = GetComponent<Car_Health>();
			carHealth.healthInfo.gameObject.SetActive(false);

			int id = 0;
			tryAddStatInventoryTime(Service_PlayerData.instance.getIDFromInventory(carID));
			for (int i = 0; i < dataWeapons.Length; i++) 
			{
				// A weapon entry that is empty, "-" or "null" means an unequipped slot and is
				// skipped, as is any item whose inventory lookup returns -1.
				if(dataWeapons[i]!=string.Empty && dataWeapons[i]!="-" && dataWeapons[i]!="null"){
					id = Service_PlayerData.instance.getIDFromInventory(dataWeapons[i]);
					if(id!=-1)
						tryAddStatInventoryTime(id);
				}
			}
        }
	}


	/// <summary>
	/// Keeps ModeController.myStatInventoryTime as (item ID, count) pairs with one entry per ID: a
	/// found ID has its count raised by one, otherwise a new pair with count 1 is appended. With
	/// [(7,2)], adding 7 gives [(7,3)], then adding 9 gives [(7,3),(9,1)].
	/// </summary>
	void tryAddStatInventoryTime(int itemID)
	{
		KeyValuePair<int,int> data = new KeyValuePair<int, int>(itemID, 1);
		bool isFound = false;
		// Created on first use so the first call works on an empty list.
		if(ModeController.instance.myStatInventoryTime == null)
			ModeController.instance.myStatInventoryTime = new List<KeyValuePair<int, int>>();

		for (int i = 0; i < ModeController.instance.myStatInventoryTime.Count; i++) 
		{
			if(ModeController.instance.myStatInventoryTime[i].Key == itemID){
				data = new KeyValuePair<int, int>(itemID,ModeController.instance.myStatInventoryTime[i].Value+1);
				// KeyValuePair cannot be edited in place, so the list element is replaced with a
				// new pair.
				ModeController.instance.myStatInventoryTime[i] = data;
				isFound = true;
			}
		}
		if(!isFound)
			ModeController.instance.myStatInventoryTime.Add(data);
	}

	/// <summary>
	/// carInfo must already be set, by setup or by the garage load below, before the speed and
	/// armor lines run.
	/// </summary>
	void init ()
	{
		if(isGarage){
			// In the garage the car ID is the object's name minus its last 7 characters; for a
			// 12-character name the first 5 characters are used.
			carID = this.gameObject.name.Substring(0,gameObject.name.Length-7);
			carItem = Service_Editor_Cars.instance.getCarByID(carID);
		}

		// The order returned here fixes slot numbers: the i-th Weapon_Place receives
		// carInfo.weapons[i].
		weapons = GetComponentsInChildren<Weapon_Place>();
		if(photonView.isMine || SceneManager.GetActiveScene().name=="test_garage")
		{
			if(Service_Editor_Cars.instance.getCarByID(carID)!=null && isGarage)
			{
				// Saved player data replaces any parsed Car_Info, and each of the four weapon
				// levels is refreshed from the player's stored weapon for that slot.
				carInfo = Service_PlayerData.instance.getCarByID(carID);
				Weapon_Info weaponInfo1 = Service_PlayerData.instance.getWeapon(carInfo.weapons[0], carInfo.carID,0);
				Weapon_Info weaponInfo2 = Service_PlayerData.instance.getWeapon(carInfo.weapons[1], carInfo.carID,1);
				Weapon_Info weaponInfo3 = Service_PlayerData.instance.getWeapon(carInfo.weapons[2], carInfo.carID,2);
				Weapon_Info weaponInfo4 = Service_PlayerData.instance.getWeapon(carInfo.weapons[3], carInfo.carID,3);
				if(weaponInfo1 != null && carInfo.weaponsLevel[0] != null)
					carInfo.weaponsLevel[0] = weaponInfo1.weaponLevel.ToString();
				if(weaponInfo2 != null && carInfo.weaponsLevel[1] != null)
					carInfo.weaponsLevel[1] = weaponInfo2.weaponLevel.ToString();
				if(weaponInfo3 != null && carInfo.weaponsLevel[2] != null)
					carInfo.weaponsLevel[2] = weaponInfo3.weaponLevel.ToString();
				if(weaponInfo4 != null && carInfo.weaponsLevel[3] != null)
					carInfo.weaponsLevel[3] = weaponInfo4.weaponLevel.ToString();

				mat = meshesForSkin[0].material;
				if(Service_Editor_Skins.instance.getItem(carInfo.carSkin)!=null)
					mat.mainTexture = Service_Editor_Skins.instance.getItem(carInfo.carSkin).skin;

				for (int i = 0; i < meshesForSkin.Length; i++) 
				{
					meshesForSkin[i].material = mat;
				}
			}
		}
		if(!photonView.isMine)
		{
			if(SceneManager.GetActiveScene().name != "test_garage")
			if(Service_Editor_Cars.instance.getCarByID(carID)!=null){
			}
		}

		carController = GetComponent<RCC_CarControllerV3>();
		carHealth = GetComponent<Car_Health>();
		carController.maxspeed = carInfo.Speed;
		// Car_Velocity gets the same base speed as the controller.
		if(GetComponent<Car_Velocity>())
			GetComponent<Car_Velocity>().speed_default = carController.maxspeed;
		


		// Armor sets the maximum, current and temporary health together, so the car starts at full
		// health.
		carHealth.health_max = carInfo.Armor;
		carHealth.health_curr = carInfo.Armor;
		carHealth.health_max_temp = carInfo.Armor;

		setup_Weapons();
	}

    public void setupBot()
    {
    }


	/// <summary>
	/// Takes the text after the last '&gt;' and before the first '&lt;', then splits it into
	/// categories ended by '/' and items ended by '&amp;' or '/'. Each category becomes an array
	/// sized from numItemsPerCategory, with unfilled items left null. For "v&amp;true&amp;abc/" the
	/// first category is ["v","true","abc",""]: '/' stores "abc" at index 2, then the closing step
	/// writes the empty remainder to index 3. Text after the final '/' is dropped.
	/// </summary>
	public List<string[]> rasparseData(string data_){
		List<string[]> dataList = new List<string[]>();

		int itemNumber = 0;
		int categoryNumber = 0;
		string carDataStr = string.Empty;
		string temp = string.Empty;

		char[] arrChar = data_.ToCharArray();
		string[] dataValue = null;
		for (int i = 0; i < arrChar.Length; i++) 
		{
			if(arrChar[i] == '>'){
				carDataStr = string.Empty;
			}else
			if(arrChar[i] == '<'){
				break;
			}else
			{
				carDataStr += arrChar[i];
			}
		}

		dataValue = new string[numItemsPerCategory[categoryNumber]];

		for (int q = 0; q < carDataStr.Length; q++) 
		{
			if(carDataStr[q] != '&' && 
				carDataStr[q] != '/'){
				temp += carDataStr[q];
			}else{
				if(itemNumber < dataValue.Length)
					dataValue[itemNumber] = temp;
				temp = string.Empty;
				itemNumber++;
			}
			if(carDataStr[q] == '/'){
				if(itemNumber < dataValue.Length){
					dataValue[itemNumber] = temp;
					temp = string.Empty;
					itemNumber++;
				}
				// A copy is added, so later writes into dataValue cannot change values already in
				// the list.
				string[] dataValueTemp = new string[dataValue.Length];
				for (int w = 0; w < dataValue.Length; w++) 
				{
					dataValueTemp[w] = dataValue[w];
				}
				dataList.Add(dataValueTemp);

				categoryNumber++;
				itemNumber = 0;
				if(categoryNumber < numItemsPerCategory.Length){
					dataValue = new string[numItemsPerCategory[categoryNumber]];
				}
				temp = string.Empty;
			}
		}

		return dataList;
	}

	/// <summary>
	/// The car must have at most four Weapon_Place children, since each one indexes the four-entry
	/// carInfo arrays. Slot numbers passed on are 1-based.
	/// </summary>
	public void setup_Weapons()
	{
		for (int i = 0; i < weapons.Length; i++) 
		{
			if(carInfo!=null && carInfo.weapons[i] != null && carInfo.weapons[i]!=string.Empty)
				weapons[i].setup(carInfo.weapons[i], carInfo.weaponsLevel[i], i+1);
		}
	}

	void send(){
		photonView.RPC ("setup_WeaponsOtherPlayer" ,PhotonTargets.Others,carInfo.weapons);
	}

	/// <summary>
	/// Runs on remote clients. The loop stops at the shortest of the local slots and the two
	/// received arrays, and a null array is ignored.
	/// </summary>
	[PunRPC]
	public void setup_WeaponsOtherPlayer(string[] weapons_, string[] weaponsLevel_)
	{
		if(weapons_ == null || weaponsLevel_ == null)
			return;
		for (int i = 0; i < weapons.Length && i < weapons_.Length && i < weaponsLevel_.Length; i++) 
		{
			weapons[i].setup(weapons_[i], weaponsLevel_[i], i+1);
		}
	}

	/// <summary>
	/// Any client can ask by view ID. Only the owning client of that view replies, sending both the
	/// weapon and level arrays to everyone else.
	/// </summary>
	[PunRPC]
	public void getWeapons(int viewID)
	{
		if(photonView.isMine)
			if(photonView.viewID == viewID)
				photonView.RPC ("setup_WeaponsOtherPlayer", PhotonTargets.Others, carInfo.weapons, carInfo.weaponsLevel);
	}

    /// <summary>
    /// Turrets stop taking control, and the kinematic rigidbody stops physics from moving the car.
    /// </summary>
    public void disablePlayer()
    {
		GetComponent<Car_Sync>().disablePlayer();

        GetComponent<Rigidbody>().isKinematic = true;
    }

	/// <summary>
	/// Removes the skin texture from the material that setup or init assigned to the meshes.
	/// </summary>
	public void clear ()
	{
		if(mat)
			mat.mainTexture = null;
	}
}
