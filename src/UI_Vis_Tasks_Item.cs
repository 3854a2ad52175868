/*
 * One row in the quest list, filled from a Quest_Info by setup. Its buttons route to UI_Vis_Tasks
 * for the description and the reward.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UI_Vis_Tasks_Item : MonoBehaviour {

	public Text txt_name;
	public Text txt_reward;
	public Text txt_progress;
	public Image img_iconQuest;
	public GameObject go_SC;
	public GameObject go_GC;

	public GameObject btn_GetReward;
	public GameObject btn_GetRewardCan;

	public Quest_Info questInfo;

	void Start () {

	}

	void Update () {

	}

	public void setup(Quest_Info questInfo_){
		questInfo = questInfo_;

		txt_name.text = questInfo.questItem.displayName;
		txt_reward.text = "" + questInfo.questItem.reward;
		txt_progress.text = "" + questInfo.count_Curr + "/" + questInfo.count_CurrMax;
		go_SC.SetActive (questInfo.questItem.rewardType == RewardType.SC);
		go_GC.SetActive (questInfo.questItem.rewardType == RewardType.GC);
		img_iconQuest.sprite = questInfo.questItem.icon;

		// btn_GetReward shows until the quest has paid out, and btn_GetRewardCan also needs
		// progress of at least 1. For example, a quest at progress 0.6 shows only btn_GetReward.
		btn_GetReward.SetActive (!questInfo.isWasRewarded);
		btn_GetRewardCan.SetActive (questInfo.progress >= 1 && !questInfo.isWasRewarded);
	}

	public void click_Info(){
		UI_Vis_Tasks.instance.viewDesc (questInfo);
	}

	public void click_getReward(){
		UI_Vis_Tasks.instance.getReward (questInfo);
	}
}
