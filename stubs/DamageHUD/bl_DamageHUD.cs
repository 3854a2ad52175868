// Stand-in for the damage-HUD asset (damage overlay, heal/toxic tints, direction indicators) with the
// game's additions: nothing is drawn; the managers hold the values and indicator targets given.
using System.Collections.Generic;
using UnityEngine;

public class bl_DamageInfo
{
	public float Damage;

	public bl_DamageInfo(float damage)
	{
		Damage = damage;
	}
}

public class bl_HudDamageManager : MonoBehaviour
{
	public static bl_HudDamageManager instance;

	public Car_Health carHP;
	public Car_Sync carSync;
	public float AlphaDamage;
	public float AlphaHeal;
	public float NextDelayHeal;
	public float AlphaToxic;
	public float NextDelayToxic;

	void Awake()
	{
		instance = this;
	}

	public void OnDamageFunc()
	{
		AlphaDamage = 1f;
	}

	public void clear()
	{
		AlphaDamage = 0f;
		AlphaHeal = 0f;
		AlphaToxic = 0f;
	}
}

public class bl_IndicatorManager : MonoBehaviour
{
	public static bl_IndicatorManager instance;

	public Transform LocalPlayer;
	public List<GameObject> indicators = new List<GameObject>();

	void Awake()
	{
		instance = this;
	}

	public void clear()
	{
		indicators.Clear();
	}
}

public static class bl_IndicatorUtils
{
	// Points an indicator at the car that did the damage.
	public static void SetIndicator(GameObject target)
	{
		if (bl_IndicatorManager.instance != null && target != null)
			bl_IndicatorManager.instance.indicators.Add(target);
	}
}
