using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only exposes textPing through instance; nothing in this class writes to it.
/// </summary>
public class PingView : MonoBehaviour {

	public static PingView instance;
	public Text textPing;

	// Use this for initialization
	void Start () {
		instance = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
