using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Настройки графики: качество, разрешение (доля от исходного), счетчик FPS, вибрация.
/// При старте применяет то, что сохранил UI_Vis_Settings.
/// </summary>
public class GraphicController : MonoBehaviour {
	public static GraphicController instance;

	public Text afps;
	public bool vibration;

	static int nativeWidth;
	static int nativeHeight;

	void Awake () {
		instance = this;
	}

	void Start () {
		if (nativeWidth == 0) {
			nativeWidth = Screen.width;
			nativeHeight = Screen.height;
		}

		SetQuality (PlayerPrefs.GetInt ("quality", 1));
		SetResolution (PlayerPrefs.GetFloat ("resolution", 0.75f));
		afps.gameObject.SetActive (PlayerPrefs.GetInt ("showFPS", 0) == 1);
		vibration = PlayerPrefs.GetInt ("vibrations", 1) == 1;
	}

	void Update () {
		if (afps.gameObject.activeSelf && Time.deltaTime > 0) {
			afps.text = "FPS: " + Mathf.RoundToInt (1f / Time.deltaTime);
		}
	}

	public void SetQuality (int i) {
		QualitySettings.SetQualityLevel (i);
	}

	/// <summary>
	/// r: 0.5, 0.75 или 1 от исходного разрешения экрана
	/// </summary>
	public void SetResolution (float r) {
		Screen.SetResolution (Mathf.RoundToInt (nativeWidth * r), Mathf.RoundToInt (nativeHeight * r), true);
	}
}
