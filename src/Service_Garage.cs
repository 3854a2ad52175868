/*
 * Manages the garage car display and the startup connection. Update waits until the prefab,
 * player-data and account services all report isInit, then calls connectToPhoton and retries every
 * three seconds until connected and ready. It then runs init once, which shows the current slot's
 * car and opens the main menu. The temp_ fields carry the chosen slot and search settings to the
 * windows opened by changeCarInSlot and changeWeaponInSlot.
 */
using UnityEngine;

public class Service_Garage : MonoBehaviour 
{
	public static Service_Garage instance;
	public Transform carSpawnPoint;
	GameObject carCurr;
	public Car_Setup carCurrSetup;

    bool isInit;
    public int temp_numSlot_Car = -1;
	public int temp_numSlot_Weapon = -1;
	public string temp_carID;
	public string temp_weaponID;
	public int temp_weaponCount;
	public string temp_searchCategory;
	public int temp_searchParamInt;
	public string temp_stockCraftMode;
	public string temp_clickInfoItem_Action;

	void Awake()
	{
		if (instance != null) 
		{
			Destroy (gameObject);
			Destroy (this);
			return;
		}
		instance = this; 

		DontDestroyOnLoad (carSpawnPoint);
	}

    public float timerForConnect;
    public bool isTimerForConnect;
    void Update()
	{
		if (Service_DataPrefabs.instance && Service_PlayerData.instance && Service_AccountManager.instance && !isInit && Service_DataPrefabs.instance.isInit && Service_PlayerData.instance.isInit && Service_AccountManager.instance.isInit)
        {
            // The first pass starts the timer, and the next block retries once it reaches 3
            // seconds, so attempts come at roughly 0, 3 and 6 seconds until connected.
            if (!PhotonNetwork.connectedAndReady && !isTimerForConnect)
            {
                timerForConnect = 0;
                isTimerForConnect = true;
                Service_Connect.instance.connectToPhoton();
            }

            if (!PhotonNetwork.connectedAndReady && isTimerForConnect && timerForConnect >= 3)
            {
                timerForConnect = 0;
                isTimerForConnect = true;
                Service_Connect.instance.connectToPhoton();
            }

            if (isTimerForConnect)
            {
                timerForConnect += Time.deltaTime;
            }

            // Setting isInit stops this whole block, so init runs once.
            if (PhotonNetwork.connectedAndReady)
            {
                timerForConnect = 0;
                isTimerForConnect = false;
                isInit = true;
                init();
            }
        }
	}

	public void init()
	{
        selectCar (Service_PlayerData.instance.slot_current, false);
		UI_Func_Controller.instance.openWindow ("MainMenu", false, false);
	}

	public void selectCar(int slot, bool isNeedSaveToDB = true)
	{
		// The previous car is cleared and destroyed before any new one is made, so slot -1 just
		// empties the display.
		if (carCurr != null) 
		{
			carCurr.GetComponent<Car_Sync> ().clear ();
			Destroy (carCurr);
		}
        if (slot == -1)
        {
            return;
        }
        GameObject carPrefab = Service_DataPrefabs.instance.getCarByName (Service_PlayerData.instance.car_slots[slot].carID);
        if (carPrefab != null) 
		{
			// The car is spawned only in the garage scene, but it becomes the current car in
			// player data either way.
			if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "test_garage") 
			{
			    carCurr = Instantiate (carPrefab, carSpawnPoint.position, carSpawnPoint.rotation, null);
			    carCurrSetup = carCurr.GetComponent<Car_Setup> ();
			}
			Service_PlayerData.instance.addCarToCurrent (Service_PlayerData.instance.car_slots [slot].carID, isNeedSaveToDB);
			// Calls setup on the open window, if any, after the change.
			if (UI_Func_Controller.instance && UI_Func_Controller.instance.window)
				UI_Func_Controller.instance.window.GetComponent<UI_Vis_Window> ().setup ();
		}
	}

	void OnLevelWasLoaded(int level) 
	{
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "test_garage") 
		{
		}
	}

	public void changeCarInSlot(int slot)
	{
		instance.temp_numSlot_Car = slot;
		instance.temp_searchCategory = "Car";
		instance.temp_stockCraftMode = "stock_car";
		UI_Func_Controller.instance.openWindow ("CraftStock", false, false);
	}

	public void changeWeaponInSlot(int slot)
	{
		instance.temp_numSlot_Weapon = slot;
		UI_Func_Controller.instance.openWindow ("SetGuns", false, false);
	}

	public void buySlot(int slot)
	{
		Service_Editor_Slots.Service_Editor_Slots_Item slotItem = Service_Editor_Slots.instance.getSlot (slot, "Slot_Car");
		// Only when subVC succeeds is the slot entry written, saved and the car list set up again.
		if (Service_AccountManager.instance.subVC(slotItem.price_GC, "GC")) 
		{
			Service_PlayerData.instance.slots [slot] = "3";
			Service_AccountManager.instance.savePlayerData (false, false, false, true, false, false, false, false, false, false);
			UI_Vis_Cars.instance.setup ();
		}
	}
}
