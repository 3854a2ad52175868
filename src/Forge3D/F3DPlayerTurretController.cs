/*
 * Aims one turret and switches its firing effect on and off for a local player, a bot or a
 * networked copy of a vehicle. On the local vehicle, CheckTargets picks the nearest enemy vehicle
 * that passes the crosshair and line-of-sight raycasts; a remote copy takes its target from
 * photonNetwork. Both then steer the turret and decide whether to fire. Fire requests pass through
 * preFire, which shares one countdown (timer, isTimer, isNeedFire) to delay starts and stops, and
 * then through fire. Update does nothing past the test-scene block until carSetup is set, which
 * Start does from photonNetwork.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Forge3D
{
    public class F3DPlayerTurretController : MonoBehaviour, IUpdate
    {
        public int ID;

        #region Mouse
        /// <summary>
        /// True on the locally controlled vehicle, which picks its own targets. Otherwise target is
        /// copied from photonNetwork.target.
        /// </summary>
        public bool isCanControll;
        public RaycastHit hitInfo;
        public F3DTurret turret;
        public bool isFiring;
        public F3DFXController fxController;
        public Weapon_LookAt lookAt;
        public bool isAutoFireAfterForce;
        public bool isAutoFire;
        /// <summary>
        /// Range limit for the crosshair raycast and for target selection. A distance exactly equal
        /// to it is never in range.
        /// </summary>
        public float autoFireDist_Max;
        public float autoFireDist;
        public Transform target;
        public List<GameObject> targets;
        /// <summary>
        /// Latest fire decision. On a remote copy it is not computed here; CheckForAutoFire passes
        /// on whatever value it holds.
        /// </summary>
        public bool isFireTarget;
        /// <summary>
        /// True when the barrel ray from turret.Mount hits a layer 8 collider on another root. It
        /// is refreshed only on the local-control path of CheckForAutoFire.
        /// </summary>
        public bool isLookPlayer;
        public bool isLookOther;
        public LayerMask layerMask_Obstacle;
        public LayerMask layerMask_WeaponLook;
        public Transform debug;
        public Ray ray;

        public RaycastHit hit;
        public Ray ray0;
        public RaycastHit hit0;
        public Ray ray_pricel;
        public RaycastHit hit_pricel;

        float timerUpdate;
        public Transform turretPosNorm;
        #endregion

        public RCC_PhotonNetwork photonNetwork;
        public Car_Setup carSetup;

        public float maxAngleTarget = 1f;

        Transform myTransform;
        string currScene;

        void Awake()
        {
            myTransform = transform;
        }

        void Start()
        {
            currScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            // Requires a direct child named turretPosNorm.
            turret.SetNewTarget(transform.Find("turretPosNorm").position);
            // After the battle has ended, setup is skipped. carSetup is then not fetched, so
            // Update returns early unless carSetup was assigned in the inspector.
            if (ModeController.instance && ModeController.instance.isEndBattle)
            {
                return;
            }
            isAutoFireAfterForce = isAutoFire;
            if (photonNetwork)
            {
                carSetup = photonNetwork.GetComponent<Car_Setup>();
            }
            // Overrides the inspector value. Bots fire only while turret.GetAngleToTarget() is
            // within this many degrees.
            maxAngleTarget = 10;
            UpdateController.instance.addObjForUpdate(this);
        }

        public void myUpdate()
        {

        }

        public int team = 2;

        public bool isFireN;

        public float distTarget_temp;
        public Transform target_temp;
        public bool isTargetTemp;
        public bool isDetect;

        public List<Transform> targetsOfficial;
        /// <summary>
        /// Fire state to apply when the countdown expires. Requests that arrive while the countdown
        /// runs only update this.
        /// </summary>
        public bool isNeedFire;
        public bool isTimer;
        /// <summary>
        /// Countdown in seconds. While firing it is set to 100000 so it effectively never runs out,
        /// until Update shortens it to timerMax.
        /// </summary>
        public float timer;
        public float timerMax = 0.2f;
        public LayerMask layerMask_Player = 1 << 7;
        /// <summary>
        /// 63 is the bitmask for layers 0 through 5. The vehicle checks below look for layer 8, so
        /// the mask adds it to see vehicles.
        /// </summary>
        public LayerMask layerMask = 63 | 1 << 8;
        public Transform transformTurn;
        public float timerForCheckTransformTurn;
        public bool isTimerForCheckTransformTurn;
        public float timerUnselect;
        public bool isTimerUnselect;
        public bool isFireBufer;
        /// <summary>
        /// Running minimum for the nearest-target search. It is reset to 100000 after each
        /// CheckTargets so the next search starts high.
        /// </summary>
        public float distMax_temp = 100000;
        public LayerMask layerMaskLook;

        /// <summary>
        /// Per frame: trim and tick the countdowns, stop if no battle is running, choose a target,
        /// apply an expired fire countdown, aim and re-evaluate firing, then handle the retarget
        /// and unselect delays.
        /// </summary>
        public void Update()
        {
            // The test_offline scene gets crosshair aiming and firing without any network or
            // battle state.
            if (currScene == "test_offline")
            {
                CheckForTurn();
                if (target != null && target.position != Vector3.zero)
                {
                    turret.SetNewTarget(target.position);
                }
                else if (turretPosNorm != null)
                {
                    turret.SetNewTarget(turretPosNorm.position);
                }
                if (isAutoFire)
                {
                    CheckForAutoFire();
                }
                else
                {
                    CheckForFire();
                }
            }
            if (carSetup == null)
                return;
            if (timer > timerMax)
            {
                // Example: while firing, timer holds 100000. Once a stop is wanted (isNeedFire
                // false), timer drops to timerMax (0.2), so the expiry block stops the effect
                // about 0.2 s later. Losing sight of a vehicle only forces that re-check.
                if (!isLookPlayer || isNeedFire && !isFiring || !isNeedFire && isFiring || !isNeedFire && isFiring && !isFireN)
                {
                    timer = timerMax;
                }
            }
            // While the barrel still points at a vehicle, a stop request is overridden: the
            // countdown is pushed out again and fire is re-requested, so the effect keeps running.
            if (ModeController.instance && ModeController.instance.myCar && isLookPlayer && !isNeedFire && isFiring && !isFireN)
            {
                timer = 100000;
                preFire(true);
            }
            // These countdowns tick even when no battle is active, but their expiries are applied
            // only after the ModeController check below.
            if (isTimer && timer > 0f)
            {
                timer -= Time.deltaTime;
            }
            if (isTimerForCheckTransformTurn && timerForCheckTransformTurn > 0f)
            {
                timerForCheckTransformTurn -= Time.deltaTime;
            }
            if (isTimerUnselect && timerUnselect > 0f)
            {
                timerUnselect -= Time.deltaTime;
            }
            if (!ModeController.instance || ModeController.instance.isEndBattle)
                return;
            // The local vehicle chooses its own target. A remote copy mirrors photonNetwork's
            // Transform.
            if (isCanControll)
            {
                CheckTargets();
            }
            else
            {
                target = photonNetwork.target;
            }
            if (carSetup.isBot)
            {
                if (!isAutoFire)
                    isAutoFire = true;
            }

            // Applies the deferred isNeedFire. Firing restarts the long countdown; stopping leaves
            // isTimer off, so the next preFire acts at once.
            if (isTimer && timer <= 0f)
            {
                isTimer = false;
                if (isNeedFire)
                {
                    fire(true);
                    timer = 100000;
                    isTimer = true;
                }
                else
                {
                    fire(false);
                }
            }

            if (isCanControll)
            {
                CheckForAutoTurn();
                if (isAutoFire)
                {
                    CheckForAutoFire();
                }
                else
                {
                    CheckForFire();
                }
            }
            else
            {
                CheckForAutoFire();
                CheckForAutoTurn();
            }
            if (isTimerForCheckTransformTurn && timerForCheckTransformTurn <= 0)
            {
                timerForCheckTransformTurn = 0;
                isTimerForCheckTransformTurn = false;

                transformTurn = target;
            }
            // One second after targets were lost, the target and fire buffer are cleared. A
            // detection in the meantime does not cancel this countdown, but CheckTargets can pick
            // the target again on the next frame.
            if (isTimerUnselect && timerUnselect <= 0)
            {
                timerUnselect = 0;
                isTimerUnselect = false;
                target = null;
                transformTurn = null;
                isFireBufer = false;
            }
        }

        /// <summary>
        /// When the countdown is idle, a start fires at once and holds the countdown open, and a
        /// stop acts at once and then blocks new starts for timerMax. When the countdown is
        /// running, only isNeedFire changes. Example: a stop at 0 s followed by a start at 0.1 s
        /// fires at 0.2 s.
        /// </summary>
        private void preFire(bool isFire)
        {
            isFireN = isFire;
            if (isFire)
            {
                if (!isTimer)
                {
                    fire(true);
                    timer = 100000;
                    isTimer = true;
                    isNeedFire = false;
                }
                else
                {
                    isNeedFire = true;
                }
            }
            if (!isFire)
            {
                if (!isTimer)
                {
                    fire(false);
                    timer = timerMax;
                    isTimer = true;
                    isNeedFire = false;
                }
                else
                {
                    isNeedFire = false;
                }
            }
        }

        /// <summary>
        /// This keeps isFiring in step with fxController, so Fire and Stop run once per change. A
        /// start while already firing keeps the effect running.
        /// </summary>
        private void fire(bool isFire)
        {
            if (isFire)
            {
                if (!isFiring)
                {
                    isFiring = true;
                    fxController.Fire();
                }
            }
            else
            {
                if (isFiring)
                {
                    isFiring = false;
                    fxController.Stop();
                }
            }
        }

        /// <summary>
        /// Builds a fresh list, skipping null or destroyed entries and the object that is this
        /// vehicle's root.
        /// </summary>
        public void setTargets(List<GameObject> targets_)
        {
            targets = new List<GameObject>();
            for (int i = 0; i < targets_.Count; i++)
            {
                if (targets_[i]
                    && targets_[i].transform != myTransform.root)
                    {
                        targets.Add (targets_[i]);
                    }
            }
        }

        /// <summary>
        /// Cancels pending Invoke calls of itself, then adopts target_temp as the target.
        /// </summary>
        private void setTargetTemp()
        {
            CancelInvoke("setTargetTemp");

            target = target_temp;
            isTargetTemp = false;
        }

        /// <summary>
        /// Candidates need a Car_Sync. For a human player, the screen-centre ray must hit an enemy
        /// vehicle (layer 8, other root, other team) within autoFireDist_Max; bots skip this test.
        /// A ray from the turret toward the candidate, up to 100 units, must then hit an enemy
        /// vehicle, though not necessarily that candidate.
        /// </summary>
        private void CheckTargets()
        {
            targetsOfficial = new List<Transform>();
            isDetect = false;
            for (int i = 0; i < this.targets.Count; i++)
            {
                if (targets[i] && targets[i].GetComponent<Car_Sync>())
                {
                    bool passesAimCheck = false;
                    if (!carSetup.isBot)
                    {
                        ray_pricel = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0f));
                        if (Physics.Raycast(ray_pricel, out hit_pricel, autoFireDist_Max, layerMask))
                        {
                            if (hit_pricel.collider.transform.root != myTransform.root
                                && hit_pricel.collider.gameObject.layer == 8
                                && hit_pricel.collider.transform.root.gameObject.GetComponent<Car_Sync>()
                                && hit_pricel.collider.transform.root.gameObject.GetComponent<Car_Sync>().team != carSetup.carSync.team)
                            {
                                passesAimCheck = true;
                                Debug.DrawLine(transform.position, hit_pricel.point, Color.blue);
                            }
                            else
                            {
                                Debug.DrawLine(transform.position, hit_pricel.point, Color.black);
                            }
                        }
                    }
                    if (carSetup.isBot)
                    {
                        passesAimCheck = true;
                    }
                    if (passesAimCheck)
                    {
                        ray0 = new Ray(transform.position, targets[i].transform.position
                            - myTransform.position);
                        if (Physics.Raycast(ray0, out hit0, 100f, layerMask))
                        {
                            if (hit0.collider.transform.root != myTransform.root
                                && hit0.collider.gameObject.layer == 8
                                && hit0.collider.transform.root.gameObject.GetComponent<Car_Sync>()
                                && hit0.collider.transform.root.gameObject.GetComponent<Car_Sync>().team != carSetup.carSync.team)
                            {
                                targetsOfficial.Add(targets[i].transform);

                                Debug.DrawLine(transform.position, hit0.point, Color.green);
                            }
                            else
                            {
                                Debug.DrawLine(transform.position, hit0.point, Color.red);
                            }
                        }
                    }
                }
            }
            // The nearest in-range candidate wins, measured from the root. Example: distances 30
            // and 50 with a limit of 40 pick the first one. If no candidate is in range, the
            // previous target stays.
            for (int i = 0; i < targetsOfficial.Count; i++)
            {
                distTarget_temp = Vector3.Distance(transform.root.position, targetsOfficial[i].transform.position);
                if (distTarget_temp < distMax_temp && distTarget_temp < autoFireDist_Max)
                {
                    distMax_temp = distTarget_temp;
                    target = targetsOfficial[i].transform;
                    lookAt.lookObj.position = target.position;
                    isDetect = true;
                }
            }
            // With no detection, a human player's owned vehicle starts the 1 s unselect countdown
            // once. A detection instead starts the 0.1 s retarget delay and buffers fire.
            if (!isDetect)
            {
                if (!carSetup.isBot)
                {
                    if (photonNetwork.photonView.isMine)
                    {
                        if (!isTimerUnselect)
                        {
                            timerUnselect = 1f;
                            isTimerUnselect = true;
                        }
                    }
                }
            }
            else if (!carSetup.isBot)
            {
                if (photonNetwork.photonView.isMine)
                {
                    timerForCheckTransformTurn = 0.1f;
                    isTimerForCheckTransformTurn = true;
                    isFireBufer = true;
                }
            }
            distMax_temp = 100000;

            // A chosen target's position is copied to the network target. With no target, target
            // becomes photonNetwork.target itself, placed at lookAt.lookObj.
            if (photonNetwork)
            {
                if (target != null)
                {
                    photonNetwork.target.position = target.position;
                }
                else if (photonNetwork && photonNetwork.target && lookAt && lookAt.lookObj)
                {
                    target = photonNetwork.target;
                    photonNetwork.target.position = lookAt.lookObj.position;
                }
            }
        }
        /// <summary>
        /// On the local path, targets that lack Car_Sync or share our team are dropped, the range
        /// is measured and the barrel ray is cast. Humans fire when in range and on a vehicle. Bots
        /// also need the angle check and a non-null first entry in targets. isFireBufer forces
        /// fire.
        /// </summary>
        private void CheckForAutoFire()
        {
            if (isCanControll)
            {
                if (target)
                {
                    if (!target.GetComponent<Car_Sync>()
                        || carSetup && target.GetComponent<Car_Sync>().team == carSetup.carSync.team)
                    {
                        target = null;
                    }
                }
                if (target != null)
                {
                    autoFireDist = Vector3.Distance(transform.root.position, target.position);
                }
                else
                {
                    // Without a target the distance equals the limit, which fails the strict
                    // less-than test.
                    autoFireDist = autoFireDist_Max;
                }
                ray = new Ray(turret.Mount.transform.position, turret.Mount.transform.forward);
                // Reset on each call. A miss, or a hit on this vehicle's own colliders, leaves it
                // false.
                isLookPlayer = false;
                if (Physics.Raycast(ray, out hit, 100f, layerMask))
                {
                    if (hit.collider.transform.root != myTransform.root)
                    {
                        Debug.DrawRay(ray.origin, hit.point, Color.white);
                        isLookPlayer = hit.collider.gameObject.layer == 8;
                    }
                }

                if (carSetup && carSetup.isBot)
                {
                    isFireTarget = autoFireDist < autoFireDist_Max
                        && turret.GetAngleToTarget() <= maxAngleTarget && isLookPlayer && targets.Count > 0 && targets[0] != null;
                }
                else
                {
                    isFireTarget = autoFireDist < autoFireDist_Max
                        && isLookPlayer;
                }

                if (isFireBufer)
                {
                    isFireTarget = true;
                }
                preFire(isFireTarget);
            }
            else
            {
                preFire(isFireTarget);
            }
            if (photonNetwork)
            {
                photonNetwork.isFireTarget = isFireTarget;
            }
        }
        /// <summary>
        /// The owner's human car aims by crosshair. Bots and remote copies aim at the target, or at
        /// turretPosNorm when the target is null or sits at the world origin.
        /// </summary>
        private void CheckForAutoTurn()
        {
            if (carSetup.photonView.isMine && !carSetup.isBot)
            {
                CheckForTurn();
                return;
            }
            if (target != null && target.position != Vector3.zero)
            {
                turret.SetNewTarget(target.position);
            }
            else if (turretPosNorm != null)
            {
                turret.SetNewTarget(turretPosNorm.position);
            }
        }

        private void CheckForFire()
        {
            if (!isCanControll)
            {
                if (carSetup && carSetup.isBot)
                {
                    return;
                }
            }
            // Pressing E starts firing if fxController allows it, and releasing E stops it. Both
            // requests go through preFire, so the countdown can delay them.
            if (!isFiring && Input.GetKeyDown(KeyCode.E)
                && fxController.isCanFire)
            {
                isFireTarget = true;
                preFire(isFireTarget);
            }
            if (isFiring
                && Input.GetKeyUp(KeyCode.E))
            {
                isFireTarget = false;
                preFire(isFireTarget);
            }
        }

        /// <summary>
        /// A forced start sets isNeedFire after preFire, so a pending fire request survives even an
        /// immediate start, and the countdown expiry re-applies it. A forced stop clears it. Starts
        /// are ignored while already firing or while fxController.isCanFire is false.
        /// </summary>
        public void forceFire(bool isStart)
        {
            if (isStart)
            {
                if (!isFiring && fxController.isCanFire)
                {
                    isFireTarget = true;
                    preFire(true);
                    isNeedFire = true;
                }
            }
            if (!isStart)
            {
                isFireTarget = false;
                preFire(false);
                isNeedFire = false;
            }
        }

        public Vector3 tpos;
        /// <summary>
        /// Aims at the point under the screen centre, up to 2500 units on layerMaskLook, and
        /// records it in tpos. On a miss, or while lookAt.weaponRay reports a detection, the turret
        /// keeps its previous aim.
        /// </summary>
        private void CheckForTurn()
        {
            if (carSetup && carSetup.isBot)
            {
                return;
            }
            Ray centreRay = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0f));
            if (Physics.Raycast(centreRay, out hitInfo, 2500f, layerMaskLook))
            {
                tpos = hitInfo.point;
                if (lookAt
                    && lookAt.weaponRay
                    && lookAt.weaponRay.isDetect)
                {
                    return;
                }
                turret.SetNewTarget(hitInfo.point);
            }
        }
    }
}
