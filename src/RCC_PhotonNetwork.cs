/*
 * Keeps a networked car in step across clients. The owning client writes its pose, velocity,
 * player stats, health and turret aims into the Photon stream as tag/value items. Every other copy
 * parses those items into cached fields, then eases its transform toward the received pose in
 * Update and copies the cached drive state onto its car controller. Awake decides whether this
 * copy is the owner or a remote one, and Start keeps serialisation shut for three seconds. Two
 * RPCs let a caller give the AI controller a path or a waypoint.
 */
using UnityEngine;

/// <summary>
/// The main Photon script. Handles all serialisation.
/// </summary>
[RequireComponent(typeof(PhotonView))]
public class RCC_PhotonNetwork : Photon.MonoBehaviour
{

    Transform myTransform;

    public Car_Sync carSync;
    public Car_Setup carSetup;
    public Car_Health carHealth;
    private RCC_CarControllerV3 carController;
    private Rigidbody rigid;
    private RCC_Camera rccCamera;

    /// <summary>
    /// Last pose received from the owner. Start seeds it with the spawn pose so a remote car stays
    /// put until the first packet arrives.
    /// </summary>
    Vector3 correctPlayerPos;
    Quaternion correctPlayerRot;
    public float speedLerp = 5f;
    /// <summary>
    /// The owner's velocity and the local time of the last read, which Update uses to extrapolate
    /// the received position.
    /// </summary>
    Vector3 currentVelocity;

    float updateTime;

    /// <summary>
    /// Drive state that Update copies onto the car controller on remote copies. Fuel and direction
    /// start at 1.
    /// </summary>
    float gasInput;
    float brakeInput;
    float steerInput;
    float handbrakeInput;
    float boostInput;
    float clutchInput;
    float idleInput;
    float fuelInput = 1f;
    int gear;
    int direction = 1;
    bool changingGear;
    bool semiAutomaticGear;
    bool engineRunning;
    bool lowBeamHeadLightsOn;
    bool highBeamHeadLightsOn;
    RCC_CarControllerV3.IndicatorsOn indicatorsOn;

    /// <summary>
    /// Holds the fire flag of the turret that was matched last in the turret loop of the read path.
    /// </summary>
    public bool isFireTarget = false;
    /// <summary>
    /// Helper object whose position is set to each received aim point. Every matched turret is
    /// given this one transform as its target.
    /// </summary>
    public Transform target;

    /// <summary>
    /// Stays false until the Invoke in Start fires. Until then OnPhotonSerializeView neither writes
    /// nor reads.
    /// </summary>
    public bool isCanSerialize = false;

    [HideInInspector]
    public RCC_AICarController carAI;

    private void Awake()
    {
        myTransform = transform;

        // The helper is created before the manager check, so the early-exit path has to destroy it
        // again.
        target = new GameObject().transform;
        target.name = "target_pn";

        //  Getting main manager. If no manager available, disable this script.
        if (ModeController.instance == null)
        {
            // The component disables itself before any other component reference is fetched, so
            // those references stay null.
            Destroy(target.gameObject);
            enabled = false;
            return;
        }

        rccCamera = GetComponent<RCC_Camera>();
        carController = GetComponent<RCC_CarControllerV3>();
        carSync = GetComponent<Car_Sync>();
        carSetup = GetComponent<Car_Setup>();
        carHealth = GetComponent<Car_Health>();
        rigid = GetComponent<Rigidbody>();

        // The owner turns on its camera and its control. Remote copies turn both off so that only
        // network data moves them.
        if (base.photonView.isMine)
        {

            if (rccCamera)
                rccCamera.gameObject.SetActive(true);

            carController.canControl = true;

        }
        else
        {

            if (rccCamera)
                rccCamera.gameObject.SetActive(false);

            carController.canControl = false;

        }

        // Appending the view ID gives each instance a distinct name. For example, "Car(Clone)"
        // with view ID 1001 becomes "Car(Clone)1001".
        gameObject.name = gameObject.name + photonView.viewID;

    }

    void Start()
    {
        correctPlayerPos = myTransform.position;
        correctPlayerRot = myTransform.rotation;

        // Invoke looks the method up by its string name, so renaming isCanSerializeTrue makes this
        // call fail without any compile error.
        Invoke("isCanSerializeTrue", 3f);
        
    }
    

    /// <summary>
    /// Update this instance.
    /// </summary>
    public void Update()
    {
        if (!photonView.isMine)
        {
            carController.AIController = true;
            // Extrapolates the last received position by the time since that packet. A position of
            // (0,0,0) with a velocity of (10,0,0) and 0.1 s elapsed gives (1,0,0).
            Vector3 playerPos = correctPlayerPos + currentVelocity * (Time.time - updateTime);

            // Within 15 units the car eases toward the extrapolated point. Farther away it snaps
            // to the raw received pose and ignores velocity.
            if (Vector3.Distance(myTransform.position, correctPlayerPos)<15)
            {
            if (Time.deltaTime * speedLerp > 0 && myTransform != null && this != null)
            {
                // At 60 fps with speedLerp 5 the factor is about 0.083, so the car closes about 8%
                // of the gap each frame. Lerp clamps any factor above 1.
                myTransform.position = Vector3.Lerp(myTransform.position, playerPos, Time.deltaTime * speedLerp);
                myTransform.rotation = Quaternion.Lerp(myTransform.rotation, correctPlayerRot, Time.deltaTime * speedLerp);
            }
            } else
            {
                myTransform.position = correctPlayerPos;
                myTransform.rotation = correctPlayerRot;
            }

            // Replays the cached drive state on the remote car's controller every frame.
            carController.gasInput = gasInput;
            carController.brakeInput = brakeInput;
            carController.steerInput = steerInput;
            carController.handbrakeInput = handbrakeInput;
            carController.boostInput = boostInput;
            carController.clutchInput = clutchInput;
            carController.idleInput = idleInput;
            carController.currentGear = gear;
            carController.direction = direction;
            carController.changingGear = changingGear;
            carController.semiAutomaticGear = semiAutomaticGear;
            carController.fuelInput = fuelInput;
            carController.engineRunning = engineRunning;
            carController.lowBeamHeadLightsOn = lowBeamHeadLightsOn;
            carController.highBeamHeadLightsOn = highBeamHeadLightsOn;
            carController.indicatorsOn = indicatorsOn;

        }
    }

    /// <summary>
    /// Called by name from Start after three seconds.
    /// </summary>
    private void isCanSerializeTrue()
    {
        isCanSerialize = true;
    }

    void OnDestroy()
    {
        // Removes the helper target so it does not outlive the car.
        if (target)
            Destroy(target.gameObject);
    }

    /// <summary>
    /// Serialisation function.
    /// </summary>
    /// <param name="stream">Stream.</param>
    /// <param name="info">Info.</param>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {

        if (!isCanSerialize)
            return;

        if (stream.isWriting)
        {
            if (photonView.isMine)
            {
                //  Serializing all the needed transform properties.
                stream.SendNext("pos");
                // Each value follows its tag string. The reader expects these nine pairs, 18
                // items, in exactly this order, followed by the turret triples.
                stream.SendNext(myTransform.position);
                stream.SendNext("rot");
                stream.SendNext(myTransform.rotation);
                stream.SendNext("vel");
                stream.SendNext(rigid.velocity);
                stream.SendNext("usr");
                stream.SendNext(carSync.username);
                stream.SendNext("pnt");
                stream.SendNext(carSync.points);
                stream.SendNext("dmg");
                stream.SendNext(carSync.damage);
                stream.SendNext("kls");
                stream.SendNext(carSync.kills);
                stream.SendNext("dds");
                stream.SendNext(carSync.deads);
                stream.SendNext("hp");
                stream.SendNext(carHealth.health_curr);


                // Refreshes the turret list before writing. The read path also refreshes it before
                // matching.
                carSync.checkTurrets();

                for (int i = 0; i < carSync.turretController.Count; i++)
                {

                    // Null turrets are skipped, so the stream holds one name/aim/flag triple for
                    // each non-null turret only.
                    if (carSync.turretController[i] != null)
                    {

                        // A turret is identified by the name of its grandparent transform. The
                        // reader matches on that same name.
                        stream.SendNext(carSync.turretController[i].transform.parent.parent.name);

                        if (carSync.turretController[i].target != null)
                        {
                            stream.SendNext(carSync.turretController[i].target.position);
                        }
                        else
                        {
                            // With no target set, the turret's turretPosNorm position is sent as
                            // its aim point.
                            stream.SendNext(carSync.turretController[i].turretPosNorm.position);
                        }
                        stream.SendNext(carSync.turretController[i].isFireTarget);

                    }

                }

            }

        }
        else

        {
            object keyword = null;
            object turretName = null;
            object target_position = null;
            object target_isFireTarget = null;

            carSync.checkTurrets();

            // Scans the received items for the first "pos" tag and parses the block from there in
            // a single pass.
            object[] data = stream.ToArray();

            int i = 0;
            bool isCanRead = false;
            for (int c = 0; c < data.Length; c++)
            {
                if (data[c] != null)
                    if (data[c].ToString() == "pos")
                    {
                        isCanRead = true;
                    }

                if (isCanRead)
                {
                    // If fewer than 18 items remain from the tag onward, the block is skipped. For
                    // example, 20 items with "pos" at index 3 leave 17, so nothing is applied.
                    if (data.Length - c < 18)
                        break;

                    i = c;

                    keyword = data[i];
                    i++;

                    // Each pair checks its tag and its value type. On a mismatch the old value is
                    // kept, but the index still moves past both items, so later pairs stay
                    // aligned.
                    if (keyword.ToString() == "pos" && data[i] is Vector3)
                    {

                        correctPlayerPos = (Vector3)data[i];

                    }

                    i++;

                    keyword = data[i];
                    i++;

                    if (keyword != null && keyword.ToString() == "rot" && data[i] is Quaternion)
                    {

                        correctPlayerRot = (Quaternion)data[i];

                    }

                    i++;

                    keyword = data[i];
                    i++;

                    if (keyword != null && keyword.ToString() == "vel" && data[i] is Vector3)
                    {

                        currentVelocity = (Vector3)data[i];

                    }

                    i++;

                    keyword = data[i];
                    i++;

                    // A null username passes this check and is stored.
                    if (keyword != null && keyword.ToString() == "usr" && (data[i] == null || data[i] is string))
                    {

                        carSync.username = (string)data[i];

                    }




                    i++;
                    keyword = data[i];
                    i++;

                    if (keyword != null && keyword.ToString() == "pnt" && data[i] is int)
                    {

                        carSync.points = (int)data[i];

                    }

                    i++;
                    keyword = data[i];
                    i++;

                    if (keyword != null && keyword.ToString() == "dmg" && data[i] is int)
                    {

                        carSync.damage = (int)data[i];

                    }

                    i++;
                    keyword = data[i];
                    i++;

                    if (keyword != null && keyword.ToString() == "kls" && data[i] is int)
                    {

                        carSync.kills = (int)data[i];

                    }

                    i++;
                    keyword = data[i];
                    i++;

                    if (keyword != null && keyword.ToString() == "dds" && data[i] is int)
                    {

                        carSync.deads = (int)data[i];

                    }



                    i++;
                    keyword = data[i];
                    i++;

                    // The index moves past the health value only when the "hp" tag matches. The
                    // turret parsing below starts wherever the index ends up.
                    if (keyword != null && keyword.ToString() == "hp")
                    {

                        if (data[i] is float)
                            carHealth.health_curr = (float)data[i];

                        i++;

                        // Recomputes the health percentage even when the value was not a float.
                        carHealth.updatePercent();

                    }

                    // Turret triples are read only if at least two items remain after the health
                    // value.
                    if (i < data.Length - 1)
                        if (carSync != null)
                            for (int k = 0; k < carSync.turretController.Count; k++)
                            {
                                // Triple k is tried against turret k by position. Its values are
                                // applied only if the sent name equals that turret's grandparent
                                // name.
                                if (i <= data.Length - 3)
                                {

                                    turretName = data[i];
                                    i++;
                                    target_position = data[i];
                                    i++;
                                    target_isFireTarget = data[i];
                                    i++;
                                    if (turretName != null && target_position is Vector3 && target_isFireTarget is bool)
                                        if (carSync.turretController[k] != null)
                                            if (carSync.turretController[k].transform.parent.parent.name == turretName.ToString())
                                            {
                                                // Every matched turret shares this one target, so
                                                // each of them ends up aimed at the last position
                                                // applied.
                                                target.position = (Vector3)target_position;
                                                carSync.turretController[k].target = target;
                                                carSync.turretController[k].isFireTarget = (bool)target_isFireTarget;
                                                isFireTarget = carSync.turretController[k].isFireTarget;
                                            }
                                }
                                else break;

                            }

                    // Only the first "pos" block in the data is parsed.
                    break;
                }

            }
            // Stamped on every read, even when nothing was parsed. Update's extrapolation counts
            // from this time.
            updateTime = Time.time;
        }
    }

    /// <summary>
    /// Sets the path.
    /// </summary>
    /// <param name="currPath_">Path name.</param>
    /// <param name="gameObjectName_">Game object name.</param>
    /// <param name="carSyncTeam_">Team.</param>
    /// <param name="currPointID_">Point ID.</param>
    [PunRPC]
    public void setPath(string currPath_, string gameObjectName_, int carSyncTeam_, int currPointID_)
    {

        // The AI controller is looked up lazily and cached for later calls.
        if (carAI == null)
        {
            carAI = GetComponent<RCC_AICarController>();
        }

        if (carAI != null)
        {

            carAI.currentWaypoint = 0;

            // Restarts at waypoint 0 before the new container is assigned. ModeScene.instance is
            // dereferenced here with no null check.
            carAI.waypointsContainer = ModeScene.instance.getPathByName(currPath_, gameObjectName_, carSyncTeam_, currPointID_);

        }

    }

    /// <summary>
    /// Sets the waypoint.
    /// </summary>
    /// <param name="waypoint_">Waypoint.</param>
    [PunRPC]
    public void setWaypoint(int waypoint_)
    {

        if (carAI == null)
        {
            carAI = GetComponent<RCC_AICarController>();
        }

        if (carAI != null)
        {

            // The index is stored without a range check against the waypoints.
            carAI.currentWaypoint = waypoint_;

        }
    }

}
