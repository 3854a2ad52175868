/*
 * Shows the player's quest list with a countdown to quest regeneration, and pays out rewards.
 * setup regenerates the quests if their time has passed, destroys the old item objects and spawns
 * one item per quest. The items call back into viewDesc and getReward.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using SmartLocalization;

public class UI_Vis_Tasks : MonoBehaviour, IVisWindow {

	public static UI_Vis_Tasks instance;

	public Text txt_timer;

	public GameObject go_Desc;
	public Text txt_Desc;
	public Text txt_Goal;
	public Text txt_Progress;

	public Transform taskParent;
	public List<GameObject> listItemsGO;

	private float timer;

	void Start () {
		instance = this;
	}

	void Update () {
		// Runs about once a second. The timer is reset to 0 rather than reduced, so any time past
		// 1 is dropped. Regenerating here refreshes the data but not the spawned items.
		if (timer > 1) {
			timer = 0;
			txt_timer.text = "" + Service_AccountManager.getTimeText (Service_PlayerData.instance.questsTime, false);

			if (Service_PlayerData.instance.questsTime < Service_AccountManager.timeCurrent) {
				Service_PlayerData.instance.generateQuests (true, true);
			}
		} else {
			timer += Time.deltaTime;
		}
	}

	public void setup(){
		if (Service_PlayerData.instance.questsTime < Service_AccountManager.timeCurrent) {
			Service_PlayerData.instance.generateQuests (true, true);
		}

		//clear tasks
		for (int i = 0; i < listItemsGO.Count; i++) {
			Destroy (listItemsGO [i]);
		}
		listItemsGO = new List<GameObject> ();

		//spawn tasks
		for (int i = 0; i < Service_PlayerData.instance.quests_Data.Count; i++) {
			Quest_Info info = Service_PlayerData.instance.getQuestByID (Service_PlayerData.instance.quests_Data [i].questItem.id);
			spawnItem (Service_DataPrefabs.instance.questItem, info);
		}
	}
	private void spawnItem(GameObject itemPrefab, Quest_Info info = null){
		Debug.Log ("spawnItem");
		GameObject item = Instantiate (itemPrefab);
		listItemsGO.Add (item);
		item.transform.SetParent (taskParent);
		item.transform.localScale = Vector3.one;
		item.transform.localPosition = Vector3.zero;

		UI_Vis_Tasks_Item comp = item.GetComponent<UI_Vis_Tasks_Item> ();
		comp.setup (info);
	}

	public void viewDesc(Quest_Info questInfo){
		go_Desc.SetActive (true);
		txt_Desc.text = questInfo.questItem.description;
		txt_Goal.text = "" + questInfo.count_CurrMax;
		txt_Progress.text = "" + questInfo.count_Curr + "/" + questInfo.count_CurrMax;
	}

	public void getReward(Quest_Info questInfo){
		// A quest that has already paid out returns at once, so repeated clicks pay only once.
		if (questInfo.isWasRewarded) {
			return;
		}

		string type = "";
		// A reward type other than SC or GC is passed to addVC as an empty string.
		if (questInfo.questItem.rewardType == RewardType.SC) {
			type = "SC";
		}
		if (questInfo.questItem.rewardType == RewardType.GC) {
			type = "GC";
		}
		Service_AccountManager.instance.addVC (questInfo.questItem.reward, type);

		questInfo.isWasRewarded = true;
		Service_AccountManager.instance.savePlayerData (false, false, false, false, false, false, false, false, false,true);

		// Rebuilds the list so the item buttons reflect the paid state.
		setup();
	}

}
