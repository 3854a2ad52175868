/*
 * A singleton that, each frame, retargets the turret to the nearest enemy car within 30 degrees of
 * the turret's aim and 100 units, with a clear line of sight. Update scans ModeController players
 * on other teams and raycasts toward each candidate, collecting Player-layer hits in carsSelect.
 * It then moves target onto the closest one and hands it to the controller and turret. When
 * nothing qualifies, the turret keeps its previous target. Debug rays mark the outcome: blue for a
 * hit, red for blocked or out of the cone, green for the chosen car.
 */
using System.Collections.Generic;
using Forge3D;
using UnityEngine;

public class Weapon_Ray : MonoBehaviour {
    /// <summary>
    /// Awake assigns instance, so the last Weapon_Ray to wake is the one reached through it.
    /// </summary>
    public static Weapon_Ray instance;

    Camera cam;

    public Transform target;
    public Transform selectCar;
    public bool isDetect = false;
    public float angle;

    public List<Transform> carsSelect = new List<Transform>();

    public Transform myT;

    public F3DTurret turret;
    public F3DPlayerTurretController turretController;

    public float dist;
    public float distMax;
    public Transform enemySelect;

    public LayerMask layerMask;

    private void Awake()
    {
        instance = this;
        myT = transform;
    }

    // Use this for initialization
    void Start () {
        cam = Camera.main;
        distMax = 1000000;
    }
	
	// Update is called once per frame
	void Update () {
        // Nothing runs without a mode controller and a target transform to move.
        if (!ModeController.instance || !target)
        {
            return;
        }

        // A fresh list each frame, so candidates never carry over between frames.
        carsSelect = new List<Transform>();

        isDetect = false;
        selectCar = null;

        foreach (Car_Sync player in ModeController.instance.players)
        {
            if (player != null)
            {
                if (player.gameObject.activeSelf)
                {
                    // Without the local car there is no team to compare against, so no player
                    // qualifies.
                    if (ModeController.instance.myCarSync != null)
                    {
                        if (player.team != ModeController.instance.myCarSync.team)
                        {
                            Ray rayCar = new Ray(myT.position, player.transform.position - myT.position);
                            Ray ray = new Ray(myT.position, turretController.tpos - myT.position);
                            // The angle is between the direction to the car and the direction to
                            // the turret's aim point tpos: a car 20 degrees off aim and 60 units
                            // away passes, while one 35 degrees off does not.
                            angle = Vector3.Angle(rayCar.direction, ray.direction);

                            Debug.DrawRay(myT.position, rayCar.direction, Color.yellow);

                            if (angle < 30 && Vector3.Distance(myT.position, player.transform.position) < 100)
                            {
                                RaycastHit hit;
                                // The first collider hit within 100 units on layerMask must be on
                                // the Player layer for the car to count; anything else in between
                                // marks it blocked.
                                if (Physics.Raycast(rayCar, out hit, 100, layerMask))
                                {
                                    if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Player"))
                                    {
                                        Debug.DrawRay(myT.position, rayCar.direction, Color.blue);
                                        carsSelect.Add(player.transform);
                                        isDetect = true;
                                    }
                                    else
                                    {
                                        Debug.DrawRay(myT.position, rayCar.direction, Color.red);
                                    }
                                }
                            }
                            else
                            {
                                Debug.DrawRay(myT.position, ray.direction, Color.red);
                            }
                        }
                    }
                }
            }
        }

        // If no car qualified, target, enemySelect and the turret are left as they were.
        if (isDetect)
        {
            // Reset so the first candidate always beats the starting distance; candidates are
            // already within 100 units.
            distMax = 1000000;
            for (int i = 0; i < carsSelect.Count; i++)
            {
                dist = Vector3.Distance(myT.position, carsSelect[i].position);
                if (dist < distMax)
                {
                    enemySelect = carsSelect[i];
                    distMax = dist;
                }
            }

            // The shared target transform is moved to the enemy's current position, while the
            // controller follows the enemy transform itself.
            target.position = enemySelect.position;
            turretController.target = enemySelect;
            turretController.turret.SetNewTarget(target.position);

            Debug.DrawRay(myT.position, target.position - myT.position, Color.green);
        }
    }
}
