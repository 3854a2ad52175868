/*
 * One garage car slot. Its states array holds one panel per state: 0 locked by level, 1 for sale
 * with a price, 2 holding a car, 3 open but empty. setup() decides between showing the slot's car
 * and resolving a raw state from the player's slot list. Resolving states 0 and -1 uses the slot's
 * required level from Service_Editor_Slots. The chosen panel is switched on again 0.25 seconds
 * later.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Vis_Cars_Slot : MonoBehaviour {
	public int numSlot;//Номер этого слота
	public GameObject[] states;
	public Text price;
	public Text reqLevel;
	public Text carID;
	public Text carLevel;
	public Image carImg;

	private Car_Info carInfo;
	private int state;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void setup(){
			Car_Slot info = Service_PlayerData.instance.car_slots[numSlot];
			// Any id of one character or fewer, such as "-", counts as no car in this slot.
			if(info.carID.Length > 1){
				setup(Service_PlayerData.instance.getCarByID(info.carID));
			}else{
                Debug.Log("numslot: " + numSlot + " array: " + Service_PlayerData.instance.slots[numSlot]);
				// A "-" entry becomes state -1; any other entry must parse as an integer, and a
				// non-numeric string makes int.Parse throw.
				if(Service_PlayerData.instance.slots[numSlot] != "-")
					setup(int.Parse(Service_PlayerData.instance.slots[numSlot]));
				else
					setup(-1);
			}
	}
	
	public void setup(Car_Info carInfo_){
		carInfo = carInfo_;
		if(carInfo != null)
		{
			setup(2);
			carID.text = carInfo.carID;
			carLevel.text = "" + carInfo.carLevel;
			
			Service_Editor_Cars.Service_Editor_Cars_Item car = Service_Editor_Cars.instance.getCarByID(carInfo.carID);
			carImg.sprite = car.img_small;
			
			if(Service_PlayerData.instance.carInfoCurr != null)
			{
				// The outline marks only the slot holding the current car, and that slot also
				// pushes its car into the UI_Vis_Cars stats panel.
				GetComponent<Outline>().enabled = Service_PlayerData.instance.carInfoCurr.carItem == carInfo.carItem;
				if(Service_PlayerData.instance.carInfoCurr.carItem == carInfo.carItem)
				{
					UI_Vis_Cars.instance.viewCarInfo(carInfo.carItem);
				}
			}
		}
	}
	
	public void setup(int state_){
		state = state_;
		for(int i = 0; i < states.Length; i++)
		{
			states[i].SetActive(false);
		}
		
		// Only states 0 and -1 are resolved against the player's level: with the level met, -1
		// becomes 3 and 0 becomes 1 with a price; without it, either becomes 0. Other values, such
		// as 2, pass through unchanged.
		if(state == 0 || state == -1){
			Service_Editor_Slots.Service_Editor_Slots_Item slot = Service_Editor_Slots.instance.getSlot(numSlot, "Slot_Car");
			if(Service_PlayerData.instance.playerLevel >= slot.req_Level)
            {
				if (state == -1)//скрыт
				{
					state = 3;
				}else{
					state = 1;
					price.text = "" + slot.price_GC;
				}
			}else{
				state = 0;
				reqLevel.text = "Требуется <color=orange><b>" + slot.req_Level + "</b></color> уровень";
			}
		}

        Debug.Log("state: " + state);
        // state must be a valid index into states, so a parsed slot value outside its range fails
        // here.
        states[state].SetActive(true);
        Invoke("setStateInvoke", 0.25f);
	}

    void setStateInvoke()
    {
        Debug.Log("setStateInvoke: " + state);
        states[state].SetActive(true);
        Debug.Log("states[state]: " + states[state].activeSelf);
        // Cancelling after the first call drops any further pending calls, so two setups within
        // 0.25 seconds cause one re-activation.
        CancelInvoke("setStateInvoke");
    }

	public void click_SelectCar(){
		Service_PlayerData.instance.updateSkinsOnCar();
		// Clicking the current car only refreshes skins; another car is selected through the
		// garage service by slot number.
		if(carInfo.carID != Service_PlayerData.instance.carInfoCurr?.carID)
		{
			Service_Garage.instance.selectCar(numSlot, true);
		}
	}
	
	public void click_ChangeCarInSlot(){
		Service_Garage.instance.changeCarInSlot(numSlot);
	}
	
	public void click_BuySlot(){
		Service_Garage.instance.buySlot(numSlot);
	}
}
