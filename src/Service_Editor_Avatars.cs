/*
 * Keeps one avatar registry alive across scene loads: the first instance marks itself
 * DontDestroyOnLoad, and any later copy destroys itself in Awake. getItem does a linear search by
 * id and returns the first match, or null.
 */
using UnityEngine;
using System.Collections.Generic;

public class Service_Editor_Avatars : MonoBehaviour {

	public static Service_Editor_Avatars instance;
	public List<Service_Editor_Avatars_Item> items = new List<Service_Editor_Avatars_Item>(1);

	void Awake()
	{
		if (Service_Editor_Avatars.instance != null) {
			Destroy(this.gameObject);
			Destroy(this);
			return;
		}
		Service_Editor_Avatars.instance = this;
		DontDestroyOnLoad(this.gameObject);
	}

	public Service_Editor_Avatars_Item getItem(string id)
	{
		for(int i = 0; i < items.Count; i++)
		{
			if(items[i].id == id)
			{
				return items[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Serializable so the items list can be edited in the inspector.
	/// </summary>
	[System.Serializable]
	public class Service_Editor_Avatars_Item {
		public Sprite avatar;
		public string id;
		public string displayName;
		public int req_level;
		public CrateItem_Rarity rarity;
		public CrateItem_Type typeReward;
		public Sprite img;
		public int num;
		
	}
	
}
