/*
 * Mirrors saved display and control preferences from PlayerPrefs into the settings window and
 * writes them back when the player changes a control. setup runs in Awake and paints the current
 * choices: the chosen quality and resolution buttons get a reddish tint and the others turn white,
 * while toggles and sliders take their stored values. Toggle and button handlers save at once with
 * PlayerPrefs.Save and, where a GraphicController exists, push the change to it live.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Vis_Settings : MonoBehaviour, IVisWindow {

	public Image[] resolutionImage;
	public Image[] qualityImage;
	public Image[] vibrationImage;
	public Image[] notificationImage;

	public Toggle fps;
	public Toggle vibrate;
	public Toggle notification;
	public Slider distanceCamera;
	public Slider speedRotation;
	public GameObject buttonGPS;

	public static UI_Vis_Settings instance;

	void Awake () {

		instance = this;

		setup ();
	}

	/// <summary>
	/// Defaults when a key is absent: quality 1, resolution 0.75, camera distance 300, rotation
	/// speed 1, FPS off, vibration and notifications on. The stored quality is used directly as an
	/// index into qualityImage, so it must lie within that array.
	/// </summary>
	public void setup(){
		//Quality
		int currQuality = PlayerPrefs.GetInt ("quality", 1);
		foreach (Image img in qualityImage) {
			img.color = Color.white;
		}
		qualityImage[currQuality].color = new Color (1, 0.35f, 0.35f);

		//resolution
		float currResolution = PlayerPrefs.GetFloat ("resolution", 0.75f);
		foreach (Image img in resolutionImage) {
			img.color = Color.white;
		}

		// Only the exact values 0.5, 0.75 and 1 highlight a button (indices 0, 1 and 2). Any other
		// stored value leaves all three white.
		if (currResolution == 0.5f) {
			resolutionImage [0].color = new Color (1, 0.35f, 0.35f);
		}
		if (currResolution == 0.75f) {
			resolutionImage [1].color = new Color (1, 0.35f, 0.35f);
		}
		if (currResolution == 1) {
			resolutionImage [2].color = new Color (1, 0.35f, 0.35f);
		}

		//distance, speed
		distanceCamera.value = PlayerPrefs.GetFloat ("distanceCam", 300);
		speedRotation.value = PlayerPrefs.GetFloat ("speedRot", 1);

		//FPS
		if (PlayerPrefs.GetInt ("showFPS", 0) == 1) {
			fps.isOn = true;
		} else {
			fps.isOn = false;
		}

		//Vibration
		if (PlayerPrefs.GetInt ("vibrations", 1) == 1) {
			vibrate.isOn = true;
		} else {
			vibrate.isOn = false;
		}

		//Notification
		if (PlayerPrefs.GetInt ("notifications", 1) == 1) {
			notification.isOn = true;
		} else {
			notification.isOn = false;
		}
	}

	//TOGGLE
	public void SetFPS(bool _show){
		// The argument is replaced by the toggle's own state, so the saved value follows fps.isOn
		// whatever the event passes. SetNotif and SetVibration do the same with their toggles.
		_show = fps.isOn;

		//back
		if (GraphicController.instance) {
			GraphicController.instance.afps.gameObject.SetActive (_show);
		}

		if (_show) {
			PlayerPrefs.SetInt ("showFPS", 1);
		} else {
			PlayerPrefs.SetInt ("showFPS", 0);
		}
		PlayerPrefs.Save ();
	}
	public void SetNotif(bool _isOn){
		_isOn = notification.isOn;

		if (_isOn) {
			PlayerPrefs.SetInt ("notifications", 1);
		} else {
			PlayerPrefs.SetInt ("notifications", 0);
		}
		PlayerPrefs.Save ();
	}
	public void SetVibration(bool _isOn){
		_isOn = vibrate.isOn;
			
		//back
		if (GraphicController.instance) {
			GraphicController.instance.vibration = _isOn;
		}

		if (_isOn) {
			PlayerPrefs.SetInt ("vibrations", 1);
		} else {
			PlayerPrefs.SetInt ("vibrations", 0);
		}
		PlayerPrefs.Save ();
	}

	//BUTTON
	public void SetQuality(int i){
		
		PlayerPrefs.SetInt ("quality", i);
		PlayerPrefs.Save ();

		GraphicController.instance.SetQuality (i);

		foreach (Image img in qualityImage) {
			img.color = Color.white;
		}
		qualityImage[i].color = new Color (1, 0.35f, 0.35f);
	}
	public void SetResolution(float r){

		PlayerPrefs.SetFloat ("resolution", r);
		PlayerPrefs.Save ();

		GraphicController.instance.SetResolution (r);

		foreach (Image img in resolutionImage) {
			img.color = Color.white;
		}

		if (r == 0.5f) {
			resolutionImage [0].color = new Color (1, 0.35f, 0.35f);
		}
		if (r == 0.75f) {
			resolutionImage [1].color = new Color (1, 0.35f, 0.35f);
		}
		if (r == 1) {
			resolutionImage [2].color = new Color (1, 0.35f, 0.35f);
		}
	}

	//SLIDER
	public void GetDistance(){
		PlayerPrefs.SetFloat ("distanceCam", distanceCamera.value);
		PlayerPrefs.Save ();
	}
	public void GetSpeed(){
		PlayerPrefs.SetFloat ("speedRot", speedRotation.value);
		PlayerPrefs.Save ();
	}
}
