/*
 * Holds designer-tuned numbers for battle length, battle rewards and penalties, reward bonuses,
 * level thresholds and rewards, and upgrade steps, all set in the Inspector and read through the
 * static instance.
 */
using UnityEngine;

public class Service_Balance : MonoBehaviour 
{	
	public static Service_Balance instance;
	[Header("Длительность режимов игры (сек)")]
	public float time_CapturePoint;
	[Header("Награды и штрафы за бой")]
	public float reward_Base;
	public float reward_Kills;
	public float penalty_Deads;
	[Header("Процент увеличения награды за рекламу и за вип (0 - 1.0")]
	public float rewardPercent_AD;
	public float rewardPercent_VIP;
	[Header("Опыт для перехода на след. уровень")]
	public int[] levels_Exp;
	[Header("Награды за новый уровень")]
	public int[] levels_SC;
	public int[] levels_GC;
	[Header("Улучшения машин")]
	public float improveCar_Speed;
	public float improveCar_Armor;
	[Header("Улучшения оружия")]
	public float improveWeapon_Distance;
	public float improveWeapon_Damage;
	[Header("Увеличение стоимости улучшения")]
	public float improve_Price;

	void Awake()
	{
		// There is no duplicate check here, so the last object to wake becomes the instance.
		instance = this;
	}

	void Update () 
	{
		
	}
}
