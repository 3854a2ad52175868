/*
 * Applies damage over an area on a fixed interval. Every timer seconds, each listed car on a team
 * other than myPlayer's gets setDamage with true when it is closer than distance and false
 * otherwise, with myPlayer's view ID as the source.
 */
using UnityEngine;

public class Weapon_DamageZone : MonoBehaviour
{

    /// <summary>
    /// While null, check affects no car.
    /// </summary>
    public Car_Sync myPlayer;
    public int damage;

    public float timer = 1f;
    private float timerCheck;

    public float distance = 15f;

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

                        if(myPlayer != null)
                            if(myPlayer.team != carS.team)
                            {
                                // The comparison is strict: with distance 15, a car at 14.9 gets
                                // true and a car at exactly 15 gets false.
                                if (Vector3.Distance(transform.position, ModeController.instance.carsGO[i].transform.position) < distance)
                                    carHealth.setDamage(true, damage, myPlayer.photonView.viewID);
                                else
                                    carHealth.setDamage(false, damage, myPlayer.photonView.viewID);
                            }
                            

                    }
    }
}
