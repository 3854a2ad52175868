using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Окна интерфейса: открывает префаб окна по имени из Service_DataPrefabs.windows под windowsParent,
/// ведет историю окон, всплывающие окна (popup) открываются поверх текущего. Показывает сообщения (alert).
/// </summary>
public class UI_Func_Controller : MonoBehaviour {
	public static UI_Func_Controller instance;

	/// <summary>
	/// канвас, под которым создаются окна
	/// </summary>
	public Transform windowsParent;
	public UI_Vis_Alert window_alert;

	/// <summary>
	/// текущее окно и последнее всплывающее окно
	/// </summary>
	public GameObject window;
	public GameObject popup;

	/// <summary>
	/// история окон, последнее - текущее
	/// </summary>
	public List<string> windowsListName = new List<string>();

	private List<GameObject> popups = new List<GameObject>();

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// isPopup - поверх текущего окна; isBack - окно из истории (не добавляется в нее снова).
	/// "CloseAll" закрывает все окна.
	/// </summary>
	public void openWindow (string name, bool isPopup = false, bool isBack = false) {
		if (name == "CloseAll") {
			closeAll ();
			return;
		}

		// после нового уровня вместо главного меню - окно наград уровня
		if (name == "MainMenu" && Service_AccountManager.instance && Service_AccountManager.instance.isNewLevel) {
			Service_AccountManager.instance.isNewLevel = false;
			name = "NewLevel";
			isBack = true; // окно наград уровня не попадает в историю
		}

		GameObject prefab = null;
		for (int i = 0; i < Service_DataPrefabs.instance.windows.Length; i++) {
			if (Service_DataPrefabs.instance.windows [i] != null && Service_DataPrefabs.instance.windows [i].name == name) {
				prefab = Service_DataPrefabs.instance.windows [i];
			}
		}
		if (prefab == null) {
			Debug.Log ("UI_Func_Controller: нет окна " + name);
			return;
		}

		if (!isPopup) {
			closeAll ();
			if (!isBack && (windowsListName.Count == 0 || windowsListName [windowsListName.Count - 1] != name)) {
				windowsListName.Add (name);
			}
			if (name == "MainMenu" && UI_Vis_Header.instance) {
				UI_Vis_Header.instance.gameObject.SetActive (true);
			}
		}

		GameObject go = Instantiate (prefab, windowsParent);
		go.name = name;
		if (isPopup) {
			popup = go;
			popups.Add (go);
		} else {
			window = go;
		}

		go.GetComponent<UI_Vis_Window> ().setup ();

		if (!isPopup && GarageCamera.instance) {
			GarageCamera.instance.setPos (name + "_" + Service_PlayerData.instance.car_curr); // the opened window: NewLevel is not in the history
		}
	}

	/// <summary>
	/// вернуться к предыдущему окну истории
	/// </summary>
	public void toBack () {
		if (windowsListName.Count < 2) {
			return;
		}
		windowsListName.RemoveAt (windowsListName.Count - 1);
		openWindow (windowsListName [windowsListName.Count - 1], false, true);
	}

	/// <summary>
	/// закрыть все окна (перед боем); true - и верхнюю панель до следующего главного меню
	/// </summary>
	public void hideAll (bool isHideHeader) {
		closeAll ();
		if (isHideHeader && UI_Vis_Header.instance) {
			UI_Vis_Header.instance.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// сообщение на time секунд (0 - до следующего сообщения)
	/// </summary>
	public void viewAlert (string text, float time) {
		window_alert.txt.text = text;
		window_alert.gameObject.SetActive (true);
		CancelInvoke ("hideAlert");
		if (time > 0) {
			Invoke ("hideAlert", time);
		}
	}

	void hideAlert () {
		window_alert.gameObject.SetActive (false);
	}

	void closeAll () {
		if (window != null) {
			Destroy (window);
		}
		window = null;
		for (int i = 0; i < popups.Count; i++) {
			if (popups [i] != null) {
				Destroy (popups [i]);
			}
		}
		popups.Clear ();
		popup = null;
	}
}
