/*
 * Lists the skins offered for the player's current car and lets the player preview and apply one
 * in the garage. setup spawns one item for each catalog entry whose carID contains the current
 * car. Clicking an item calls viewSkinInfo, which fills the info panel and redraws the garage car
 * with that skin. clickSetupSkin records the choice in the player data, then clears and rebuilds
 * the list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using SmartLocalization;

public class UI_Vis_Skins : MonoBehaviour, IVisWindow {

	public static UI_Vis_Skins instance;

	public RectTransform scroll;
	public Transform scroll_itemParent;
	public List<GameObject> listItemsGO;

	public Text skin_name;
	public Text skin_damage;
	public Text skin_health;
	public Text skin_speed;

	public GameObject panelInfo;
	public GameObject getChoose;

	public GameObject btn;
	public GameObject closed;

	public GameObject used;

	public string startSkin;
	public string currSelectSkin;

	void Start () {
		instance = this;
		startSkin = Service_PlayerData.instance.carInfoCurr.carSkin;
	}

	void Update () {
	
	}

	/// <summary>
	/// Appends without clearing, so a caller that rebuilds the list calls clear first, as
	/// clickSetupSkin does.
	/// </summary>
	public void setup(){
		for (int i = 0; i < Service_Editor_Skins.instance.items.Count; i++) {

			if (Service_Editor_Skins.instance.items [i].carID.Contains(Service_PlayerData.instance.car_curr)) {
				Skin_Info skinInfo = Service_PlayerData.instance.getSkinByID (Service_Editor_Skins.instance.items [i].skinID);
				spawnItem (Service_DataPrefabs.instance.skinItem, skinInfo, Service_Editor_Skins.instance.items [i]);
			}
		}
	}

	private void clear(){
		for (int i = 0; i < listItemsGO.Count; i++) {
			Destroy (listItemsGO[i]);
		}
		listItemsGO = new List<GameObject>();
		scroll_itemParent.GetComponent<RectTransform> ().localPosition = Vector3.zero;
	}

	private void spawnItem(GameObject itemPrefab, Skin_Info skinInfo = null, Service_Editor_Skins.Service_Editor_Skins_Item skinItem = null){
		Debug.Log ("spawnItem");
		GameObject item = Instantiate (itemPrefab);
		listItemsGO.Add (item);
		item.transform.SetParent (scroll_itemParent);
		item.transform.localScale = Vector3.one;
		item.transform.localPosition = Vector3.zero;

		UI_Vis_Skins_Item comp = item.GetComponent<UI_Vis_Skins_Item> ();
		comp.setup (skinInfo, skinItem);
	}

	public void viewSkinInfo(Service_Editor_Skins.Service_Editor_Skins_Item skin){
		panelInfo.SetActive (true);
		getChoose.SetActive (false);

		currSelectSkin = skin.skinID;

		skin_name.text = skin.displayName;
		// Stats are shown multiplied by 100; for example, a damage of 0.5 displays as "50".
		skin_damage.text = "" + skin.damage * 100;
		skin_health.text = "" + skin.hp * 100;
		skin_speed.text = "" + skin.speed * 100;

		Skin_Info skinInfo = Service_PlayerData.instance.getSkinByID(skin.skinID);

		// State 2 shows btn and state 3 shows used, while a skin with no player record shows
		// closed. Any other state shows none of the three.
		btn.SetActive (skinInfo != null && skinInfo.skinState == 2);
		used.SetActive (skinInfo != null && skinInfo.skinState == 3);
		closed.SetActive (skinInfo == null);
	
		// The preview writes the selected skin into the current car data before the skin is
		// applied.
		Service_PlayerData.instance.carInfoCurr.carSkin = currSelectSkin;

		Service_Garage.instance.carCurrSetup.setup (getStrDataWithSkin(currSelectSkin));
	}

	public void clickSetupSkin(){

		Skin_Info skinCurr = Service_PlayerData.instance.getCurrSkin ();
		// The skin the current car uses drops to state 2 and the selected one becomes state 3. A
		// skin with no record goes through addSkin instead of the save call.
		skinCurr.skinState = 2;

		Skin_Info skinInfo = Service_PlayerData.instance.getSkinByID (currSelectSkin);
		if (skinInfo != null) {
			skinInfo.skinState = 3;
			Service_AccountManager.instance.savePlayerData (false, false, false, false, false, false, false,true,false,false);
		} else {
			Service_PlayerData.instance.addSkin (currSelectSkin, true, true);
		}

		Service_PlayerData.instance.carInfoCurr.carSkin = currSelectSkin;

		startSkin = Service_PlayerData.instance.carInfoCurr.carSkin;

		Service_Garage.instance.carCurrSetup.setup (getStrDataWithSkin(currSelectSkin));

		clear ();
		setup ();
	}

	/// <summary>
	/// Serialises the player and current car into one string, with fields joined by '&amp;', groups
	/// split by '/', and the whole wrapped in '&gt;' and '&lt;'. For example, name P, level 5, car
	/// c1 at level 2, skin s and four weapons give
	/// "&gt;&amp;false&amp;P&amp;5/c1&amp;2&amp;s/w0&amp;1/w1&amp;0/w2&amp;0/w3&amp;0/&lt;". The
	/// car needs at least four entries in weapons and in weaponsLevel.
	/// </summary>
	public string getStrDataWithSkin(string skin_){
		string data = ">";
		data += "";
		data += "&";
		data += "false";
		data += "&";
		data += Service_PlayerData.instance.displayName;
		data += "&";
		data += Service_PlayerData.instance.playerLevel;
		data += "/";
		data += Service_PlayerData.instance.carInfoCurr.carID;
		data += "&";
		data += Service_PlayerData.instance.carInfoCurr.carLevel;
		data += "&";
		data += skin_;

		data += "/";
		data += Service_PlayerData.instance.carInfoCurr.weapons[0];
		data += "&";
		data += Service_PlayerData.instance.carInfoCurr.weaponsLevel[0];
		data += "/";
		data += Service_PlayerData.instance.carInfoCurr.weapons[1];
		data += "&";
		data += Service_PlayerData.instance.carInfoCurr.weaponsLevel[1];
		data += "/";
		data += Service_PlayerData.instance.carInfoCurr.weapons[2];
		data += "&";
		data += Service_PlayerData.instance.carInfoCurr.weaponsLevel[2];
		data += "/";
		data += Service_PlayerData.instance.carInfoCurr.weapons[3];
		data += "&";
		data += Service_PlayerData.instance.carInfoCurr.weaponsLevel[3];

		data += "/";
		data += "<";

		return data;
	}
}
