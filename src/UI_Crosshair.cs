using UnityEngine;

/// <summary>
/// Crosshair of the local car. targetPos is the aim point of its first turret; setState shows the
/// hit (1) or kill (2) mark for a moment, 0 hides them.
/// </summary>
public class UI_Crosshair : MonoBehaviour {
	public static UI_Crosshair instance;

	public Vector3 targetPos;
	public GameObject hitGO;
	public GameObject killGO;
	public int state;
	public float timerState;
	public float timerState_Max = 0.5f;

	void Awake () {
		instance = this;
	}

	void Update () {
		if (state != 0)
		{
			if (timerState > 0)
				timerState -= Time.deltaTime;
			else
				setState(0);
		}
	}

	public void setState(int state_)
	{
		state = state_;
		timerState = timerState_Max;
		hitGO.SetActive(state == 1);
		killGO.SetActive(state == 2);
	}
}
