/*
 * Keeps a car catalogue edited in the inspector alive across scenes, with lookups by id, level and
 * type, plus helpers that build display labels, slot counts and total weapon damage. The singleton
 * check runs in Start rather than Awake, so instance stays unset until the first Start.
 */
using UnityEngine;
using System.Collections.Generic;

[SerializeField]
public class Service_Editor_Cars : MonoBehaviour {

	public static Service_Editor_Cars instance;

	public List<Service_Editor_Cars_Item> items = new List<Service_Editor_Cars_Item>(1);

	void Start()
	{
		if (Service_Editor_Cars.instance != null) {
			Destroy(this.gameObject);
			Destroy(this);
			return;
		}
		Service_Editor_Cars.instance = this;
		DontDestroyOnLoad(this.gameObject);
	}

	public Service_Editor_Cars_Item getCarByID(string carID)
	{
		for(int i = 0; i < items.Count; i++)
		{
			if(items[i].ItemId == carID)
			{
				return items[i];
			}
		}
		return null;
	}

	public List<Service_Editor_Cars_Item> getAllCarsByLevel(int level)
	{
		List<Service_Editor_Cars_Item> carsAsLevel = new List<Service_Editor_Cars_Item>();
		for(int i = 0; i < items.Count; i++)
		{
			if(items[i].req_Level == level)
			{
				carsAsLevel.Add(items[i]);
			}
		}
		return carsAsLevel;
	}

	/// <summary>
	/// The level filter excludes the lower bound and includes the upper one: {5, 10} accepts levels
	/// 6 through 10. levelRange needs at least two entries.
	/// </summary>
	public Service_Editor_Cars_Item getRandomCarByTypeAndLevel(string carType, int[] levelRange)
	{
		List<Service_Editor_Cars_Item> carsAsTypeLevel = new List<Service_Editor_Cars_Item>();
		for(int i = 0; i < items.Count; i++)
		{
			if((items[i].carType == carType) && (items[i].req_Level > levelRange[0]) && (items[i].req_Level <= levelRange[1]))
			{
				carsAsTypeLevel.Add(items[i]);
			}
		}
		int index = Mathf.RoundToInt(Service_AccountManager.GetRandom(carsAsTypeLevel.Count-1));
		// Any rounded index outside the filtered list falls back to the car with id "Car_5". An
		// empty list always takes that path, since no index is both at least 0 and at most -1.
		if((index >= 0) && (index <= (carsAsTypeLevel.Count-1)))
		{
			return carsAsTypeLevel[index];
		}
		else
		{
			return getCarByID("Car_5");
		}
	}
	
	public int getTypeWeaponBySlot(Service_Editor_Cars_Item carItem, int slot)
	{
		// Slots 0 to 3 map to weaponType_1 to weaponType_4; any other slot returns 0.
		switch(slot)
		{
			case 0:
				return carItem.weaponType_1;
			case 1:
				return carItem.weaponType_2;
			case 2:
				return carItem.weaponType_3;
			case 3:
				return carItem.weaponType_4;
			default:
				return 0;
		}
	}

	/// <summary>
	/// Maps type keys to uppercase Russian labels; any other key returns the shared fallback label.
	/// </summary>
	public string getStringCarType(string carType)
	{
		switch(carType)
		{
			case "storm":
				return "ШТУРМ";
				
			case "tank":
				return "ТАНК";

			case "medic":
				return "МЕДИК";
		}

		return "НЕИЗВЕСТНОЕ";
	}

	/// <summary>
	/// Maps ability keys the same way; unknown keys return the same fallback.
	/// </summary>
	public string getStringAbility(string ability)
	{
		switch(ability)
		{
			case "tesla":
				return "ЭЛ.РАЗРЯД";
				
			case "bomb":
				return "БОМБЫ";

			case "taran":
				return "ТАРАН";

			case "heal":
				return "ЛЕЧЕНИЕ";

			case "gas":
				return "ТОКСИЧНЫЙ";
		}


		return "НЕИЗВЕСТНОЕ";
	}

	/// <summary>
	/// Only string.Empty counts as a free slot, so a null weapon string still adds one.
	/// </summary>
	public int getNumSlots(Service_Editor_Cars_Item carItem)
	{
		int num = 0;
		if(carItem.weapon_1 != string.Empty)
		{
			num ++;
		}

		if(carItem.weapon_2 != string.Empty)
		{
			num ++;
		}

		if(carItem.weapon_3 != string.Empty)
		{
			num ++;
		}

		if(carItem.weapon_4 != string.Empty)
		{
			num ++;
		}

		return num;
	}

	/// <summary>
	/// Weapons that Service_Editor_Weapons doesn't find add nothing. Example: two found weapons
	/// with damage 10 and 15 give 25.
	/// </summary>
	public int getDamageSummary(Service_Editor_Cars_Item carItem)
	{
		int damage = 0;
		string[] weapons = new string[]{carItem.weapon_1, carItem.weapon_2, carItem.weapon_3, carItem.weapon_4};

		for(int i = 0; i < weapons.Length; i++)
		{
			Service_Editor_Weapons.Service_Editor_Weapons_Item weapon = Service_Editor_Weapons.instance.getWeaponByID(weapons[i]);
			if(weapon != null)
			{
				damage += weapon.damage;
			}
		}

		return damage;
	}

	[System.Serializable]
	public class Service_Editor_Cars_Item
	{
		public int state;
		public string ItemId;
		public string ItemClass;
		public int req_Level;
		public int req_Craft;
		public string DisplayName;
		public string Description;
		public int rarity;
		public int armor;
		public int speed;
		public string carType;
		public string ability;
		public string weapon_1;
		public string weapon_2;
		public string weapon_3;
		public string weapon_4;
		public int weaponType_1;
		public int weaponType_2;
		public int weaponType_3;
		public int weaponType_4;
		public float price_SC;
		public float price_GC;
		public Sprite img_big;
		public Sprite img_small;
	}
}
