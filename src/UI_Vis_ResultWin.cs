using UnityEngine;

public class UI_Vis_ResultWin : MonoBehaviour, IVisWindow {

	public GameObject[] states;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void setup () {
				Debug.Log ("setup ResultExp");

				// resultBattle indexes states directly, so the array needs one entry per outcome
				// value.
				states [ModeController.instance.resultBattle].SetActive (true);

				Invoke ("continueInvoke", 3f);

		}

		/// <summary>
		/// Runs 3 seconds after setup and hands over to WinState before this window is destroyed.
		/// </summary>
		private void continueInvoke () {

				WinState.instance.setupContinue ();
				Destroy (gameObject);
		}
}
