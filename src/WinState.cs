/*
 * Shows the end-of-match podium. setup spawns each player's car prefab from
 * ModeController.playersAllData at its place, strips the Photon components and holds the car
 * kinematic. setPhys, half a second later, recentres the cars and gives them physics again.
 * setupContinue hides the battle camera and UI, starts the animation, shows the cars' health
 * displays 0.1 s later, and arms an 8-second timer that Update counts down before opening the
 * "ResultExp" window.
 */
using System.Collections.Generic;
using UnityEngine;

public class WinState : MonoBehaviour {

	public static WinState instance;
	public Transform[] places;
	public GameObject anim;
	public bool isTimer;
	public float timer;
	List<GameObject> players = new List<GameObject>();

	void Awake () {
		instance = this;
	}

	void Start () {
		
	}
	
	void Update () {

		if(isTimer)
		{
			if(timer > 0)
			{
				timer -= Time.deltaTime;
			}
			else
			{
				isTimer = false;
				toContinue();
			}
		}
	}


	public void setup()
	{

		// A fresh list each call, so setPhys and setupContinue2 touch only this round's cars.
		players = new List<GameObject>();

		Invoke("setPhys", 0.5f);

		for(int i = 0; i < ModeController.instance.playersAllData.Count; i++)
		{
			// Entry [0] names the prefab and entry [1] is passed to Car_Setup.setup. Players whose
			// prefab isn't found get no car, and their place stays empty.
			if(Service_DataPrefabs.instance.getCarByName(ModeController.instance.playersAllData[i][0]) != null)
			{
				// Player i goes to places[i], so places needs an entry for every player.
				GameObject go = Instantiate(Service_DataPrefabs.instance.getCarByName(ModeController.instance.playersAllData[i][0]), Vector3.zero, Quaternion.identity, places[i]);
				Destroy(go.GetComponent<RCC_PhotonNetwork>());
				Destroy(go.GetComponent<PhotonRigidbodyView>());
				Destroy(go.GetComponent<PhotonView>());
				// Kept kinematic until setPhys, so physics can't move the car before it is
				// recentred.
				go.GetComponent<Rigidbody>().isKinematic = true;

				go.transform.localPosition = Vector3.zero;
		        go.transform.localRotation = Quaternion.identity;
				go.GetComponent<Car_Setup>().setup(ModeController.instance.playersAllData[i][1]);
				// Freezing X and Z still lets the car drop and settle vertically once setPhys
				// turns physics on.
				go.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
				players.Add(go);
			}
            
		}
	}

	void setPhys()
	{
		for(int i = 0; i < players.Count; i++)
		{
			players[i].transform.localPosition = Vector3.zero;
			players[i].transform.localRotation = Quaternion.identity;
			players[i].GetComponent<Rigidbody>().isKinematic = false;
		}

	}

	public void setupContinue()
	{
		ModeScene.instance.cam.gameObject.SetActive(false);
		ModeScene.instance.rccCanvas[0].transform.parent.gameObject.SetActive(false);
		ModeController.instance.showGameUI(false);
		anim.SetActive(true);
		// Counted down with deltaTime in Update, after which toContinue runs once.
		timer = 8;
		isTimer = true;
		Invoke("setupContinue2", 0.1f);
	}

	void setupContinue2()
	{
		for(int i = 0; i < players.Count; i++)
		{
			players[i].GetComponent<Car_Sync>().healthInfo.gameObject.SetActive(true);
		}
	}
	void toContinue()
	{
		UI_Func_Controller.instance.openWindow("ResultExp", false, false);
	}

}
