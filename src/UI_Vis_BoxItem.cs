/*
 * One crate slot card whose setup picks a panel from crateInfo.crateState: 1 closed, 2 open, 3
 * opening, 4 free-close, 5 fight, or the empty panel when the slot has no crate. While an opening
 * or free-close countdown is shown, Update refreshes its text about once a second and turns the
 * card to Open when the countdown ends. click routes the player to starting the open or to the
 * CrateInfo window. openCrate hands the crate to Service_Crates, shows the LootBox window, empties
 * the slot and saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Vis_BoxItem : MonoBehaviour {
	public int numCrate;
	public GameObject state_Crate;
	public GameObject state_Empty;
	public Text state_Empty_text;
    public Image crateIcon;
    public Text crateName;
    public GameObject Close;
    public Text Close_textTime;
    public Text Close_textClose;
    public GameObject Open;
    public Text Open_textOpen;
    public GameObject FreeClose;
    public Text FreeClose_text;
    public Text FreeClose_textTimer;
    public GameObject Fight;
    public Image Fight_progress;
    public Text Fight_text;
    public Text Fight_textProgress;
    public GameObject Opening;
    public Text Opening_timer;
    private Crate_Info crateInfo;
    private bool isTimeUpdate;
    private float timeUpdate;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (isTimeUpdate)
        {
            // timeUpdate gathers frame time until it passes one second, then resets and refreshes
            // the timer, giving roughly one refresh per second.
            if (timeUpdate <= 1)
            {
                timeUpdate += Time.deltaTime;
            }else
            {
                timeUpdate = 0;
                updateTimer();
            }
        }
	}

    public void setup(Crate_Info crateInfo_){
        crateInfo = crateInfo_;
		// The empty panel and the crate panel are exclusive, and the five state panels below are
		// only set up when a crate exists.
		state_Empty.SetActive(crateInfo.crateItem == null);
        state_Crate.SetActive(crateInfo.crateItem != null);
        if (state_Crate.activeSelf)
        {
            crateIcon.sprite = crateInfo.crateItem.icon;
            crateName.text = crateInfo.crateItem.displayName;
            Close.SetActive(crateInfo.crateState == 1);
            Open.SetActive(crateInfo.crateState == 2);
            Opening.SetActive(crateInfo.crateState == 3);
            FreeClose.SetActive(crateInfo.crateState == 4);
            Fight.SetActive(crateInfo.crateState == 5);
            
            if (Close.activeSelf)
            {
                Close_textTime.text = "" + crateInfo.crateItem.timeOpen + "ч.";
            }

            if (Fight.activeSelf)
            {
                Fight_textProgress.text = "" + crateInfo.num + "/" + crateInfo.crateItem.numValMax;
                // The cast avoids integer division: 3 of 10 gives 0.3 instead of 0.
                Fight_progress.fillAmount = (float)crateInfo.num / crateInfo.crateItem.numValMax;
                // A full fight counter, such as 10 of 10, shows the Open panel without changing
                // crateState.
                if (crateInfo.num >= crateInfo.crateItem.numValMax)
                {
                    Fight.SetActive(false);
                    Open.SetActive(true);
                }
            }

            // The flag is not cleared here once set, but updateTimer changes nothing unless one of
            // these two panels is active.
            if(Opening.activeSelf || FreeClose.activeSelf){
				isTimeUpdate = true;
			}
        }
    }

    void updateTimer(){
		if (Opening.activeSelf)
		{
			Opening_timer.text = Service_AccountManager.getTimeText(crateInfo.crateTime, false);
			// A "-" text counts as a finished countdown: the card shows Open and crateState
			// becomes 2 in memory only, with no save here.
			if (Opening_timer.text == "-")
			{
				Opening.SetActive(false);
				Open.SetActive(true);
				crateInfo.crateState = 2;
			}
		}

		if (FreeClose.activeSelf)
		{
			FreeClose_textTimer.text = Service_AccountManager.getTimeText(crateInfo.crateTime, false);
			if (FreeClose_textTimer.text == "-")
			{
				FreeClose.SetActive(false);
				Open.SetActive(true);
				crateInfo.crateState = 2;
			}
		}
    }

    public void click(){
		Debug.Log("click " + crateInfo);
		// The clicked crate and this card are stored on Service_PlayerData before any window
		// opens.
		Service_PlayerData.instance.crateClick = crateInfo;
		Service_PlayerData.instance.crateBoxClick = this;
		if(state_Empty.activeSelf){
            Debug.Log("открываем магазин для покупки ящика");
			UI_Func_Controller.instance.openWindow("CrateInfo", true, false);
		}else if(Close.activeSelf){
			// Starting is refused while isCrateOpenNowExcept reports another crate; the info
			// window opens instead.
			bool isCrateNotOpenNow = !Service_PlayerData.instance.isCrateOpenNowExcept(crateInfo);
			if(isCrateNotOpenNow){
					crateInfo.startOpen();
					// setup runs again after startOpen so the card switches to the state startOpen
					// set.
					setup(crateInfo);
					Service_AccountManager.instance.savePlayerData(false, false, false, false, false, true, false, false, false, false);
			}else{
				UI_Func_Controller.instance.openWindow("CrateInfo", true, false);
			}
		}else{
			UI_Func_Controller.instance.openWindow("CrateInfo", true, false);
		}
	}

	public void openCrate(){
		// The crate id and slot number are copied to Service_Crates before clear() wipes
		// crateInfo, so this order must stay.
		Service_Crates.instance.crateID_forOpen = crateInfo.crateID;
		Service_Crates.instance.crateNum_forOpen = numCrate;
		UI_Func_Controller.instance.openWindow("LootBox", false, false);
		crateInfo.clear();
		setup(crateInfo);
		Service_AccountManager.instance.savePlayerData(false, false, false, false, false, true, false, false, false, false);
	}
}
