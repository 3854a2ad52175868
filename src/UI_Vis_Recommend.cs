using UnityEngine;

/// <summary>
/// Empty behaviour with no fields and no per-frame work.
/// </summary>
public class UI_Vis_Recommend : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
