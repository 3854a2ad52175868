/*
 * Keeps one persistent set of prefab and sprite references for cars, weapons, windows, UI items
 * and HUD elements. It reports through isInit once the car, weapon and window arrays are present,
 * a flag that Service_Garage waits on.
 */
using UnityEngine;

public class Service_DataPrefabs : MonoBehaviour 
{
	public static Service_DataPrefabs instance;

	public GameObject[] cars;
	public GameObject[] weapons;
	public GameObject[] windows;

	public GameObject itemCar;
	public GameObject itemWeapon;
	public Sprite slot_add;

    public bool isInit;

	public GameObject damageText;

	public GameObject lobbySlotPlayer;
	public GameObject lobbySlotPlayerEnemy;
	public GameObject lobbySlotCar;

	public GameObject hudPlayer;
	public GameObject hudPoint;

	public RectTransform HealthbarPrefab;

	void Awake()
	{
		if (instance != null) 
		{
			Destroy (gameObject);
			Destroy (this);
			return;
		}
		DontDestroyOnLoad (gameObject);
		instance = this; 
	}

	void Update()
	{
		if (!isInit && cars != null && weapons != null && windows != null) 
		{
			isInit = true;
		}
	}

	public GameObject getCarByName(string carName)
	{
		// Returns the first car prefab whose object name equals carName, or null when none does.
		for (int i = 0; i < cars.Length; i++) 
		{
			if (cars [i].name == carName) 
			{
				return cars [i];
			}
		}
		return null;
	}

	public GameObject newLevel_Item;
	public GameObject skinItem;
	public GameObject questItem;
	public GameObject friendItem;
}
