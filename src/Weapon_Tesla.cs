/*
 * Runs a networked tesla ability in three phases: charge, discharge and reload. On the owner,
 * toAction starts the charge and reload timers and broadcasts fireTeslaStart, which turns on the
 * car's tesla effects on every client. When the charge finishes, the owner's Update broadcasts
 * fireTesla, and each client picks enemies within radius and aims one entry of beams at each.
 * During the action phase, Update keeps beams on their targets and drops destroyed ones;
 * afterwards setActivate(false) hides everything. Timers are mirrored into Car_Sync's feature
 * fields, and disable stops all phases.
 */
using System.Collections.Generic;
using UnityEngine;

using Forge3D;

public class Weapon_Tesla : Photon.MonoBehaviour
{
    public float timerStart_Max = 3;
    public float timerReload_Max = 10;
    public float timerAction_Max = 3;

    public F3DBeam[] beams;

    public GameObject[] teslaOnCar;
    /// <summary>
    /// Beams aimed at enemies, kept index-aligned with targets.
    /// </summary>
    List<GameObject> teslaToEnemy;
    public GameObject teslaPrefab;

    public float radius = 0;
    public List<GameObject> targets = new List<GameObject>();

    public bool isTimerStart;
    public float timerStart;

    public bool isTimerReload;
    public float timerReload;

    public bool isTimerAction;
    public float timerAction;

    Car_Sync carSync;

    public GameObject[] players;

    // Use this for initialization
    void Start () {
        carSync = GetComponent<Car_Sync>();
        timerReload = timerReload_Max;

        // Every teslaOnCar entry must carry F3DBeam.
        for (int i = 0; i < teslaOnCar.Length; i++)
        {
            teslaOnCar[i].GetComponent<F3DBeam>().myParent = transform;
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (!photonView) {
            return;
        }

        carSync.feature_curr = timerReload;
        carSync.feature_max = timerReload_Max;
        // Sums remaining action time and remaining charge time. Before the first use it reads 3 +
        // 3 = 6. During the charge it falls from 6 to 3, during the action from 3 to 0, and
        // afterwards it rests near 3.
        carSync.feature_use = timerAction_Max - timerAction + timerStart_Max - timerStart;

        if (Input.GetKeyDown(KeyCode.G) && !carSync.carSetup.isBot)
        {
            toAction();
        }

        // Only toAction on the owner sets isTimerStart, so only the owner broadcasts fireTesla;
        // other clients get it by RPC.
        if (isTimerStart)
        {
            if (timerStart < timerStart_Max)
            {
                timerStart += Time.deltaTime;
            }
            else
            {
                isTimerStart = false;
                PhotonNetwork.RPC(photonView, "fireTesla", PhotonTargets.All, false);
            }
        }

        if (isTimerReload)
        {
            if (timerReload < timerReload_Max)
            {
                timerReload += Time.deltaTime;
            }
            else
            {
                // Clamped because the last step can overshoot the maximum.
                timerReload = timerReload_Max;
                isTimerReload = false;
            }
        }

        if (isTimerAction)
        {
            if (timerAction < timerAction_Max)
            {
                timerAction += Time.deltaTime;

                for (int i = 0; i < targets.Count; i++)
                {
                    if (targets[i] != null)
                    {
                        teslaToEnemy[i].transform.LookAt(targets[i].transform);
                    }
                    else
                    {
                        // Its arc goes with it, so arc i still aims at target i.
                        teslaToEnemy[i].SetActive(false);
                        teslaToEnemy.RemoveAt(i);
                        // The decrement makes the element that shifted into slot i get checked in
                        // this same pass.
                        targets.RemoveAt(i--);
                    }
                }
            }
            else
            {
                // When the action time is spent, the timer resets and all tesla effects are
                // hidden.
                timerAction = 0;
                isTimerAction = false;
                setActivate(false);
            }
        }
	}

    [PunRPC]
    public void fireTeslaStart(){
        setActivate(true);
    }

    [PunRPC]
    public void fireTesla()
    {
        isTimerAction = true;

        // Targets are computed on each client from its own copy of carsGO and positions, not sent
        // with the RPC.
        players = ModeController.instance.carsGO;

        targets = new List<GameObject>();

        teslaToEnemy = new List<GameObject>();

        for (int i = 0; i < players.Length; i++)
        {
            if (players[i] != null)
            {
                if (gameObject != players[i])
                {
                    // The radius check is inclusive; with the default radius of 0, only a car at
                    // exactly this position would qualify.
                    if (Vector3.Distance(transform.position, players[i].transform.position) <= radius)
                    {
                        if (players[i].GetComponent<Car_Sync>().team != carSync.team)
                        {
                            targets.Add(players[i]);
                        }
                    }
                }
            }
        }

        // Target i uses beams[i], so beams needs at least as many entries as there can be targets.
        for (int i = 0; i < targets.Count; i++)
        {
            

            if (gameObject != targets[i])
            {
                if (Vector3.Distance(transform.position, targets[i].transform.position) <= radius)
                {
                    // Each beam is moved to its parent's origin before it is aimed.
                    GameObject teslaObj = beams[i].gameObject;
                    teslaObj.transform.localPosition = Vector3.zero;
                    teslaObj.GetComponent<F3DBeam>().myParent = transform;
                    teslaObj.transform.LookAt(targets[i].transform);
                    teslaToEnemy.Add(teslaObj);
                }
            }
        }

        for (int i = 0; i < teslaToEnemy.Count; i++)
        {
            teslaToEnemy[i].SetActive(true);
        }
    }

    void setActivate(bool isActive){
        // The parent of the first on-car effect is toggled as a container, so teslaOnCar must not
        // be empty.
        teslaOnCar[0].transform.parent.gameObject.SetActive(isActive);

        for (int i = 0; i < teslaOnCar.Length; i++)
        {
            teslaOnCar[i].SetActive(isActive);
        }

        // Deactivating also hides the enemy-aimed beams and every entry in beams.
        if (!isActive)
        {
            if (teslaToEnemy != null)
            {
                for (int i = 0; i < teslaToEnemy.Count; i++)
                {
                    teslaToEnemy[i].SetActive(false);
                    teslaToEnemy.Remove(teslaToEnemy[i]);
                }
            }

            for (int i = 0; i < beams.Length; i++)
            {
                beams[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Stops all three phases at once and restores a full reload, so the ability is ready again;
    /// timerStart is left as it is, because toAction resets it.
    /// </summary>
    public void disable()
    {
        isTimerStart = false;
        isTimerReload = false;
        isTimerAction = false;

        timerReload = timerReload_Max;
        timerAction = 0;

        for (int i = 0; i < teslaOnCar.Length; i++)
        {
            teslaOnCar[i].SetActive(false);
        }

        if (teslaToEnemy != null)
        {
            for (int i = 0; i < teslaToEnemy.Count; i++)
            {
                teslaToEnemy[i].SetActive(false);
                teslaToEnemy.Remove(teslaToEnemy[i]);
            }
        }

        for (int i = 0; i < beams.Length; i++)
        {
            beams[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only the owner can start, and only when neither reloading nor charging. The reload runs
    /// alongside the charge and the action, so the 10-second default reload covers the 3-second
    /// charge and 3-second action.
    /// </summary>
    public void toAction(){
        if (photonView.isMine)
        {
            if (!isTimerReload && !isTimerStart)
            {
                timerReload = 0;
                timerStart = 0;
                isTimerStart = true;
                isTimerReload = true;

                PhotonNetwork.RPC(photonView, "fireTeslaStart", PhotonTargets.All, false);
            }
        }
    }
}
