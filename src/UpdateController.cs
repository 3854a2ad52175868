/*
 * Spreads myUpdate calls across frames. It waits frameBetween_Main frames, then calls myUpdate on
 * one registered object after every frameBetween_Objects-frame gap until each has been visited,
 * and then returns to waiting. Registration skips duplicates, and a scene load clears the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpdateController : MonoBehaviour {

	public static UpdateController instance;
	public List<IUpdate> objForUpdate = new List<IUpdate>();
	public float frameBetween_Main;
	public float frameBetween_Objects;
	public float timer_Main;
	public float timer_Objects;
	public bool isTimerMain;
	public bool isTimerObjects;
	public int numObjUpdated;
	void Awake () {
		instance = this;
		DontDestroyOnLoad(this);
		isTimerMain = true;
	}

	void Start () {
		
	}

	void OnLevelWasLoaded(int level)
    {
        // numObjUpdated is kept, but if it is past the new count, the next object step resets it
        // to 0.
        objForUpdate = new List<IUpdate>();
    }

	// Update is called once per frame
	void Update () {

		if(isTimerMain)
		{
			// The counters count frames, not time. With frameBetween_Main 2, the switch happens on
			// the fourth frame, after timer values 0, 1, 2 and 3.
			if(timer_Main > frameBetween_Main)
			{
				timer_Main = 0;
				isTimerMain = false;
				isTimerObjects = true;
			}
			else
			{
				timer_Main ++;
			}
		}

		if(isTimerObjects)
		{
			if(timer_Objects > frameBetween_Objects)
			{
				timer_Objects = 0;
				if(numObjUpdated < objForUpdate.Count)
				{
					// A null entry is skipped but still takes its turn.
					if(objForUpdate[numObjUpdated] != null)
					{
						objForUpdate[numObjUpdated].myUpdate();
					}
					
					numObjUpdated ++;
				}
				else
				{
					numObjUpdated = 0;
					isTimerMain = true;
					isTimerObjects = false;
				}
				
			}
			else
			{
				timer_Objects ++;
			}
		}
	}


	/// <summary>
	/// The Contains check keeps each object in the list at most once.
	/// </summary>
	public void addObjForUpdate(IUpdate obj)
	{
		if(!objForUpdate.Contains(obj))
		{
			objForUpdate.Add(obj);
		}
	}

	public void removeObjForUpdate(IUpdate obj)
	{
		if(objForUpdate.Contains(obj))
		{
			objForUpdate.Remove(obj);
		}
	}
}
