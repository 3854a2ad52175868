/*
 * Shows the player's car slots and a countdown for picking a car. setup rebuilds one slot item for
 * each entry in Service_PlayerData.car_slots. changeCar selects the slot in the garage and sends
 * the car through ModeController. When the timer runs out, or the player presses continue,
 * click_Continue removes the current networked car, closes the windows and adds the player's car
 * again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

using PhotonHashtable = ExitGames.Client.Photon.Hashtable;

public class UI_Vis_SelectCar : MonoBehaviour, IVisWindow {

		public static UI_Vis_SelectCar instance;

		public RectTransform cars_scroll;
		public Transform cars_scroll_itemParent;
		public List<GameObject> cars_listItemsGO;

		public bool isTimer;
		public Text txt_timer;
		public float timer = 10;

		private void Awake () {
				instance = this;
		}

		// Use this for initialization
		void Start () {
				isTimer = true;
		}
	
		// Update is called once per frame
		void Update () {
				// The timer counts down by frame time. On reaching zero it clears isTimer first,
				// so click_Continue fires only once. The label rounds, so 9.4 shows 9.
				if (isTimer) {
						if (timer > 0) {
								timer -= Time.deltaTime;
						} else {
								isTimer = false;
								timer = 0;
								click_Continue ();
						}
						txt_timer.text = "" + Mathf.RoundToInt (timer);
				}
		}

		public void setup () {
				setupSlots ();
		}

	#region carsSlots
		
		public void setupSlots () {
				// Old slot objects are destroyed before rebuilding, so setup can run again without
				// duplicates.
				for (int i = 0; i < cars_listItemsGO.Count; i++) {
						Destroy (cars_listItemsGO [i]);
				}
				cars_listItemsGO = new List<GameObject>();
				for (int i = 0; i < Service_PlayerData.instance.car_slots.Count; i++) {
						addSlot (Service_PlayerData.instance.car_slots [i], i);
				}
		}
	
		public void addSlot (Car_Slot carSlot, int numSlot) {
				var go = Instantiate (Service_DataPrefabs.instance.lobbySlotCar);
				cars_listItemsGO.Add (go);
				go.transform.SetParent (cars_scroll_itemParent);
				go.transform.localScale = Vector3.one;

				go.GetComponent<UI_Vis_Lobby_Car> ().setup (carSlot, numSlot);
		}
	#endregion

		public void changeCar (int slot) {
				Service_Garage.instance.selectCar (slot, false);
				ModeController.instance.sendCar (false);
		}

		public void click_Continue () {
				// The current car's network object is destroyed before addMyCar creates one again.
				PhotonNetwork.Destroy (ModeController.instance.myCarSync.photonView);
				UI_Func_Controller.instance.openWindow ("CloseAll", false, false);
				ModeController.instance.addMyCar (false, true, false);
		}

}
