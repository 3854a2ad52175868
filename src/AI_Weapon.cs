using UnityEngine;

/// <summary>
/// Both Unity callbacks are empty, so it does nothing.
/// </summary>
public class AI_Weapon : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
