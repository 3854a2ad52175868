/*
 * Gathers damage events into allDamage over a one-second window. The first addEventDamage after an
 * idle period starts the timer, and later events in that second are appended without restarting
 * it. When time runs out, Update clears the list and both flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class Weapon_Send : MonoBehaviour {
    public bool isWrite;
    public bool isTimer;
    public float time; 

    public List<KeyValuePair<string, int>> allDamage = new List<KeyValuePair<string, int>>();

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (isTimer)
        {
            // time counts down by frame delta, so the window ends on the first frame after it
            // reaches zero or below.
            if (time > 0)
            {
                time -= Time.deltaTime;
            }
            else
            {
                isWrite = false;
                isTimer = false;

                time = 0;

                // A new list rather than Clear, so any reference taken earlier keeps its old
                // entries.
                allDamage =  new List<KeyValuePair<string, int>>();
            }
        }

        
	}

    public void addEventDamage(string playerID, int damage)
    {
        if (!isWrite)
        {
            isWrite = true;
            time = 1f;
            isTimer = true;
        }


        allDamage.Add(new KeyValuePair<string, int>(playerID, damage));  
    }

    void sendDamage()
    {

    }
}
