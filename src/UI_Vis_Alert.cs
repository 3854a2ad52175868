using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Alert popup with a single text field.
/// </summary>
public class UI_Vis_Alert : MonoBehaviour {
	public Text txt;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
