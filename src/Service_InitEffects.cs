/*
 * Spawns each effect prefab in turn, spacing them so all fit in six seconds, then destroys them;
 * for example, three effects get a two-second interval.
 */
using System.Collections.Generic;
using UnityEngine;

public class Service_InitEffects : MonoBehaviour 
{
	public static Service_InitEffects instance;
	public GameObject[] effects;

	public bool isInit;

	public int count;
	public bool isTimer;
	public float timer;
	public float timerDef;
	public List<GameObject> list = new List<GameObject>();

	void Start()
	{
		if (instance != null) 
		{
			Destroy (gameObject);
			Destroy (this);
			return;
		}
		instance = this;
	}

	void Update()
	{
		if (isTimer) 
		{
			if (timer <= 0) 
			{
				initEffect ();
				timer = timerDef;
			}
			else 
			{
				timer -= Time.deltaTime;
			}
		}
	}

	public void init(float time)
	{
		count = 0;
		list = new List<GameObject>();
		isTimer = true;
		timerDef = 6f / effects.Length;
		timer = timerDef;
		isInit = true;
	}

	void initEffect()
	{
		// Once every effect has spawned, each later interval clears the spawned list instead, and
		// isTimer stays on.
		if (count > effects.Length - 1) 
		{
			clear ();
			return;
		}
		list.Add (Instantiate (effects [count]));
		count++;
	}

	public void clear()
	{
		for (int i = 0; i < list.Count; i++) 
		{
			Destroy (list [i]);
		}
		list = new List<GameObject>();
	}
}
