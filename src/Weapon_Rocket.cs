/*
 * Applies area damage when check is called. Each car in ModeController.carsGO within distance (15
 * by default) of this object is checked; if its team differs from myPlayer's, it takes the
 * projectile's damage, credited to the projectile's parent and weapon type. carHealth and carS are
 * overwritten on every iteration.
 */
using Forge3D;
using UnityEngine;

public class Weapon_Rocket : MonoBehaviour {
    public F3DProjectile myProjectile;
    public Car_Sync myPlayer;

    Car_Health carHealth;
    Car_Sync carS;

    public float distance = 15;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void check()
    {
        if (ModeController.instance != null && ModeController.instance.carsGO != null)
        {
            for (int i = 0; i < ModeController.instance.carsGO.Length; i++)
            {
                if (ModeController.instance.carsGO[i] != null)
                {
                    carHealth = ModeController.instance.carsGO[i].GetComponent<Car_Health>();
                    carS = ModeController.instance.carsGO[i].GetComponent<Car_Sync>();
                    // With no owner set, nothing is damaged.
                    if (myPlayer != null)
                    {
                        if (myPlayer.team != carS.team)
                        {
                            // Distance is measured between transform positions, so a car whose
                            // pivot lies just outside the radius is missed even if its body
                            // overlaps.
                            if (Vector3.Distance(transform.position, ModeController.instance.carsGO[i].transform.position) < distance)
                            {
                                carHealth.setDamage(myProjectile.damage, myProjectile.myParent.gameObject, myProjectile.myFX.weaponType);
                            }
                        }
                    }
                }
            }
        }
    }
}
