/*
 * Drives a bot car on the master client. Once the sync and AI-controller components are found, it
 * scans ModeController's player list every three seconds and fires the ability matching carType
 * when a relevant player is within distanceForAction. init prepares weapons, sync and engine; if
 * an AI controller is already attached it is destroyed and a new one is added five seconds later
 * in setFromRemoteBot. setRandomPath builds a path name from team and point ids, gives ModeScene's
 * waypoints to the AI controller and sends the same arguments to all clients through the setPath
 * RPC.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AI_Car : Photon.MonoBehaviour
{
    public Car_Sync carSync;
    public RCC_AICarController carAI;
    public int currPointID;
    public string currPath;
    Rigidbody rBody;
    //ability
    public string carType;
    Weapon_Tesla ability_Storm;
    Weapon_BarrelController ability_Bomber;
    Car_Heal ability_Medic;
    Car_Velocity ability_Tank;
    Weapon_SmokeController ability_Gas;
    /// <summary>
    /// Accumulates frame time between ability scans and resets to zero after each scan.
    /// </summary>
    public float timerDistance;
    /// <summary>
    /// Smallest player distance found in the current scan.
    /// </summary>
    public float distance;
    /// <summary>
    /// A scan fires an ability once the nearest relevant player is at or below this distance.
    /// </summary>
    public float distanceForAction = 15f;

    // Use this for initialization
    private void Start()
    {
        rBody = GetComponent<Rigidbody>();
        ability_Storm = GetComponent<Weapon_Tesla>();
        ability_Bomber = GetComponent<Weapon_BarrelController>();
        ability_Medic = GetComponent<Car_Heal>();
        ability_Tank = GetComponent<Car_Velocity>();
        ability_Gas = GetComponent<Weapon_SmokeController>();
    }

    // Update is called once per frame
    private void Update()
    {
        if (PhotonNetwork.isMasterClient)
        {
            // The AI controller can be added later by setFromRemoteBot, so both components are
            // looked up every frame until both exist; no ability checks run before that.
            if (carSync == null || carAI == null)
            {
                carSync = GetComponent<Car_Sync>();
                carAI = GetComponent<RCC_AICarController>();
            }
            else
            {
                if (rBody.isKinematic)
                {
                    rBody.isKinematic = false;
                }
                // The frame that finds the timer at or above 3 resets it and scans, so scans run
                // about every three seconds plus one frame.
                if (timerDistance < 3f)
                {
                    timerDistance += Time.deltaTime;
                }
                else
                {
                    timerDistance = 0f;
                    checkAbility();
                }
            }
        }
    }
    #region Setting on Server
    public void init()
    {
        carSync = GetComponent<Car_Sync>();
        if (GetComponent<RCC_AICarController>())
        {
            // Clears the controller's AI flag before removing the AI component in the same frame.
            GetComponent<RCC_CarControllerV3>().AIController = false;
            DestroyImmediate(GetComponent<RCC_AICarController>());
            if (photonView.isMine)
            {
                for (int i = 0; i < carSync.carSetup.weapons.Length; i++)
                {
                    carSync.carSetup.weapons[i].setControl();
                }
                carSync.init(false);
                carSync.findTargets();
                GetComponent<RCC_CarControllerV3>().StartEngine();
            }
            // Scheduled whether or not this client owns the view, so every client running this
            // branch adds a fresh AI controller after five seconds.
            Invoke("setFromRemoteBot", 5f);
        }
        else
        {
            if (photonView.isMine)
            {
                for (int i = 0; i < carSync.carSetup.weapons.Length; i++)
                {
                    carSync.carSetup.weapons[i].setControl();
                }
                carSync.init(false);
                carSync.findTargets();
                GetComponent<RCC_CarControllerV3>().StartEngine();
                setRandomPath(true);
            }
        }
    }
    void setFromRemoteBot()
    {
        for (int i = 0; i < carSync.carSetup.weapons.Length; i++)
        {
            carSync.carSetup.weapons[i].setControl();
        }
        carSync.init(false);
        carSync.findTargets();
        GetComponent<RCC_CarControllerV3>().StartEngine();
        carAI = gameObject.AddComponent<RCC_AICarController>();
        carAI.obstacleLayers = carSync.carSetup.obstacleLayers;
        carAI.limitSpeed = true;
        carAI.maximumSpeed = GetComponent<RCC_CarControllerV3>().maxspeed;
        carAI.nextWaypointPassRadius = 5;
        setRandomPath(true);
    }
    public void eventCapturedPoint(string idPoint, int team_)
    {
        // int.Parse throws if idPoint is not numeric text.
        if (int.Parse(idPoint) == currPointID && team_ == carSync.team)
        {
            setRandomPath(false);
        }
    }
    public void setRandomPath(bool isInSpawn = false)
    {
        currPath = string.Empty;
        if (isInSpawn)
        {
            // Picks spawn point 1 to 3, giving a name such as "t2_3" for team 2.
            currPointID = getRandom(3f, 1, 3);
            currPath = "t" + carSync.team + "_" + currPointID;
        }
        else
        {
            // Example: current point 2 and a draw of 2 moves up to 3; a draw of 4 moves down to 3;
            // a draw of 1 drops to 0 and clamps to 1. Current 5 drawing 5 moves down to 4.
            currPath = currPointID + "_";
            int nextPointID = getRandom(5f, 1, 5);
            if ((currPointID == nextPointID) && currPointID != 5)
            {
                nextPointID += 1;
            }
            else
            {
                nextPointID -= 1;
            }
            if (nextPointID > 5)
            {
                nextPointID = 5;
            }
            if (nextPointID < 1)
            {
                nextPointID = 1;
            }
            currPointID = nextPointID;
            currPath += currPointID;
        }
        // Reuses an attached AI controller or adds one configured the same way as in
        // setFromRemoteBot.
        if (carAI == null)
        {
            if (GetComponent<RCC_AICarController>() == null)
            {
                carAI = gameObject.AddComponent<RCC_AICarController>();
                carAI.obstacleLayers = carSync.carSetup.obstacleLayers;
                carAI.limitSpeed = true;
                carAI.maximumSpeed = GetComponent<RCC_CarControllerV3>().maxspeed;
                carAI.nextWaypointPassRadius = 5;
            }
            else
            {
                carAI = GetComponent<RCC_AICarController>();
            }
        }
        // Restarts at the first waypoint of the new container.
        carAI.currentWaypoint = 0;
        carAI.waypointsContainer = ModeScene.instance.getPathByName(currPath, this.gameObject.name, carSync.team, currPointID);
        // The RPC goes to all clients including this one, with the same arguments used for the
        // local getPathByName call.
        PhotonNetwork.RPC(photonView, "setPath", PhotonTargets.All, false, new object[] { currPath, this.gameObject.name, carSync.team, currPointID });
    }
    public void setWaypointSend(int waypoint_)
    {
        // Broadcasts a waypoint index through the setWaypoint RPC to all clients.
        PhotonNetwork.RPC(photonView, "setWaypoint", PhotonTargets.All, false, new object[] { waypoint_ });
    }
    #endregion Setting on Server

    #region Checker ability
    public void checkAbility()
    {
        // Reset so each scan measures the nearest player from scratch.
        distance = 1000000;
        for (int i = 0; i < ModeController.instance.players.Count; i++)
        {
            if (ModeController.instance.players[i] != null)
            {
                // Medics measure teammates; every other type measures opponents.
                switch (carType)
                {
                    case "medic":
                        if (ModeController.instance.players[i].team == carSync.team)
                        {
                            setDistance(ModeController.instance.players[i].transform);
                        }
                        break;
                    default:
                        if (ModeController.instance.players[i].team != carSync.team)
                        {
                            setDistance(ModeController.instance.players[i].transform);
                        }
                        break;
                }
            }
            else
            {
                // Null entries are removed from the shared list during the scan.
                ModeController.instance.players.Remove(ModeController.instance.players[i]);
            }
        }
    }
    void setDistance(Transform player)
    {
        float currDistance = Vector3.Distance(transform.position, player.position);
        // toAction is called for each candidate once the running minimum is in range. With players
        // at 10 and 30 and a 15 limit, both calls fire, because distance stays 10.
        if (distance > currDistance) { distance = currDistance; }
        if (distance <= distanceForAction)
        {
            toAction();
        }
    }
    #endregion Checker ability

    #region Action ability
    void toAction()
    {
        switch (carType)
        {
            // Storm fires whichever of the three ability components are attached; an unmatched
            // carType fires nothing.
            case "storm":
                if (ability_Storm != null) { ability_Storm.toAction(); }
                if (ability_Bomber != null) { ability_Bomber.toAction(); }
                if (ability_Gas != null) { ability_Gas.toAction(); }
                break;
            case "bomber":
                ability_Bomber.toAction();
                break;
            case "medic":
                ability_Medic.toAction();
                break;
            case "tank":
                ability_Tank.toAction();
                break;
            case "gas":
                ability_Gas.toAction();
                break;
        }
    }
    #endregion Action ability

    public int getRandom(float range, int min, int max)
    {
        // The integer overload excludes its upper bound, so this draws 0 to max. Values below min
        // clamp to min. With min 1 and max 3, draws 0 and 1 both give 1, so 1 has probability one
        // half.
        int number = UnityEngine.Random.Range(0, max + 1);
        if (number < min) { number = min; }
        if (number > max) { number = max; }
        return number;
    }
}
