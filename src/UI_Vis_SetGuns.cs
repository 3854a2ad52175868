/*
 * Passes setup on to each slot in the slots array, in array order; Awake exposes the last awakened
 * window through the static instance.
 */
using System.Collections;
using UnityEngine;

using PhotonHashtable = ExitGames.Client.Photon.Hashtable;

public class UI_Vis_SetGuns : MonoBehaviour, IVisWindow  {

		public static UI_Vis_SetGuns instance;
		public UI_Vis_SetGuns_Slot[] slots;

		private void Awake () {
				instance = this;
		}

		// Use this for initialization
		void Start () {
		
		}
	
		// Update is called once per frame
		void Update () {
		
		}

		public void setup () {
				Debug.Log ("setup setGuns");
				for (int i = 0; i < slots.Length; i++) {
						slots[i].setup ();
				}
		}

}
