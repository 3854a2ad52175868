using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Touch fire control of the local car: a fire button held down fires its weapon (1..4, 5 all) through
/// Car_Sync.forceFireStart, the ability button (6) uses the ability. When the car dies every held
/// button is let go and the turrets stop firing.
/// </summary>
public class FireTouchMove : MonoBehaviour {
	public static FireTouchMove instance;

	// Кнопки оружия, которые сейчас зажаты
	public List<int> firing = new List<int>();

	void Awake () {
		instance = this;
	}

	public void fireDown(int weapon)
	{
		if (!ModeController.instance || !ModeController.instance.myCarSync)
			return;
		if (weapon < 6 && !firing.Contains(weapon))
			firing.Add(weapon);
		ModeController.instance.myCarSync.forceFireStart(weapon, true);
	}

	public void fireUp(int weapon)
	{
		if (!firing.Remove(weapon))
			return;
		if (ModeController.instance && ModeController.instance.myCarSync)
			ModeController.instance.myCarSync.forceFireStart(weapon, false);
	}

	public void Dead()
	{
		firing.Clear();
		if (ModeController.instance && ModeController.instance.myCarSync)
			ModeController.instance.myCarSync.forceFireStart(5, false);
	}
}
