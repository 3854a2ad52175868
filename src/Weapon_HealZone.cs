/*
 * Tracks allied cars near this object. Every timer seconds, check scans
 * ModeController.instance.carsGO and keeps playersInZone holding the Car_Health of each car on
 * myPlayer's team that lies closer than distance. Cars leave the list when they are found out of
 * range.
 */
using System.Collections.Generic;
using UnityEngine;

public class Weapon_HealZone : MonoBehaviour
{

    public Car_Sync myPlayer;
    public int heal;

    public float timer = 1f;
    private float timerCheck;

    public float distance = 15f;

    /// <summary>
    /// Reflects the state as of the last check, up to timer seconds old; Contains guards against
    /// duplicate entries.
    /// </summary>
    public List<Car_Health> playersInZone = new List<Car_Health>();

    public bool isCan;

    Car_Health carHealth;
    Car_Sync carS;
    void Start()
    {
        timerCheck = timer;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void LateUpdate()
    {
        if (timerCheck > 0)
            timerCheck -= Time.deltaTime;
        else
        {
            timerCheck = timer;
            check();
        }
    }

    void check()
    {
        if (ModeController.instance != null)
            if (ModeController.instance.carsGO != null)
                for (int i = 0; i < ModeController.instance.carsGO.Length; i++)
                    if (ModeController.instance.carsGO[i] != null)
                    {
                        carHealth = ModeController.instance.carsGO[i].GetComponent<Car_Health>();
                        carS = ModeController.instance.carsGO[i].GetComponent<Car_Sync>();

                        // The owner's own car matches its own team, so it is tracked as well.
                        if (myPlayer.team == carS.team)
                        {                          
                            // The comparison is strict: a car exactly at distance counts as
                            // outside and is removed.
                            if (Vector3.Distance(transform.position, ModeController.instance.carsGO[i].transform.position) < distance)
                            {                             
                                if (!playersInZone.Contains(carHealth))
                                    playersInZone.Add(carHealth);
                            }
                            else
                            {
                                if (playersInZone.Contains(carHealth))
                                    playersInZone.Remove(carHealth);
                            }
                        }
                    }
    }
}
