/*
 * Pushes nearby cars and hurts nearby enemies on a fixed interval. Every timer seconds LateUpdate
 * calls check, which scans ModeController.instance.carsGO for cars within distance of this object.
 * Each such car other than its own gets an explosion force on every client. Only on the owner's
 * client does an enemy car also take damage, credited to the root object.
 */
using UnityEngine;

public class Weapon_Bumper : MonoBehaviour
{
    /// <summary>
    /// Taken from the root in Start. myR excludes the own car from force and damage, myC gives its
    /// team, and pv decides which client applies damage.
    /// </summary>
    private PhotonView pv;
    private Rigidbody myR;
    private Car_Sync myC;
    public int damage = 250;

    public float force = 100000f;
    public float forceR = 10f;

    public float timer = 1f;
    private float timerCheck;

    public float distance = 3f;

    Car_Health cH;
    Rigidbody r;
    Car_Sync cS;
    void Start()
    {
        pv = transform.root.gameObject.GetComponent<PhotonView>();
        myR = transform.root.gameObject.GetComponent<Rigidbody>();
        myC = transform.root.gameObject.GetComponent<Car_Sync>();
        timerCheck = timer;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void LateUpdate()
    {
        // Countdown: with timer = 1, check runs about once per second.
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
                        cH = ModeController.instance.carsGO[i].GetComponent<Car_Health>();
                        r = ModeController.instance.carsGO[i].GetComponent<Rigidbody>();
                        cS = ModeController.instance.carsGO[i].GetComponent<Car_Sync>();

                    
                        if (Vector3.Distance(transform.position, ModeController.instance.carsGO[i].transform.position) < distance)
                        {
                            // The push is applied on every client, including for same-team cars.
                            if (r != null)
                                if (r != myR)                               
                                    r.AddExplosionForce(force, transform.position, forceR);                                

                            // Damage is applied only by the owning client, and only to cars with a
                            // Car_Health and Car_Sync on another team.
                            if (pv != null)
                                if (pv.isMine == true)
                                    if (r != null)
                                        if(cH != null)
                                            if (r != myR)
                                                if (cS != null)
                                                    if (cS.team != myC.team)
                                                       cH.setDamage(damage, pv.gameObject, WeaponType.Ability);
                        }
                    }
    }
}
