/*
 * Turns this object about the vertical axis toward the world point under the screen center. Awake
 * creates a helper target, aims once and schedules init one second later; Start hands the target
 * to the turret and registers myUpdate with UpdateController. init reads ownership and attaches a
 * Weapon_Ray. Afterwards myUpdate, throttled to about every 0.2 s and run only for the local car
 * while isCanLook is set, raycasts from the screen center and eases the rotation toward the hit
 * point, or toward weaponRay's target when it detects one.
 */
using System.Collections.Generic;
using UnityEngine;

public class Weapon_LookAt : MonoBehaviour, IUpdate {

    public LayerMask layerMask;
    public Forge3D.F3DPlayerTurretController turret;
    public Transform lookObj;

    public Camera cam;
    public Ray ray;
    public RaycastHit hit;

    public Vector3 lookPos;
    public Quaternion rotation;

    public bool isRemote;
    bool isMine;
    public bool isCanLook;
    float timerUpdate;

    public Weapon_Ray weaponRay;

    public List<GameObject> temp = new List<GameObject>();
    // Use this for initialization

    private void Awake()
    {
        // The helper target is kept in temp so that clear() can destroy it.
        GameObject lookTarget = new GameObject();
        lookTarget.name = "target_lookat";

        if (ModeController.instance != null)
        {

            // The ray is built only when a main camera exists; otherwise the default ray field is
            // cast.
            cam = Camera.main;
            if (cam != null)
            {
                ray = cam.ScreenPointToRay(new Vector2(Screen.width / 2, Screen.height / 2));
            }

            layerMask = turret.layerMask_WeaponLook;
            if (Physics.Raycast(ray, out hit, 2000f, layerMask))
            {
                lookTarget.transform.position = hit.point;

                // Zeroing y keeps the rotation to yaw only.
                lookPos = lookTarget.transform.position - transform.position;
                lookPos.y = 0;
                rotation = Quaternion.LookRotation(lookPos);
                transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime);
            }

        }

        temp.Add(lookTarget);
        lookObj = lookTarget.transform;

        // Runs even if the raycast missed, in which case the target stays at the world origin
        // where new GameObjects start.
        lookPos = lookTarget.transform.position - transform.position;
        lookPos.y = 0;
        rotation = Quaternion.LookRotation(lookPos);
        transform.rotation = rotation;

        // Setup waits one second, so isMine and weaponRay stay unset until then.
        Invoke("init", 1f);
    }

    void Start()
    {

        // Points the turret's turretPosNorm at the helper target.
        if (turret)
            if (lookObj)
                turret.turretPosNorm = lookObj;

        UpdateController.instance.addObjForUpdate(this);
    }

    /// <summary>
    /// If the battle has already ended, init returns early, leaving isMine false, so myUpdate stops
    /// at its ownership check.
    /// </summary>
    void init()
    {
        if (ModeController.instance)
            if (ModeController.instance.isEndBattle == true)
                return;

        isMine = transform.root.root.GetComponent<Car_Sync>().photonView.isMine;

        weaponRay = gameObject.AddComponent<Weapon_Ray>();
        weaponRay.turretController = turret;
        weaponRay.turret = turret.GetComponent<Forge3D.F3DTurret>();
        weaponRay.layerMask = turret.layerMask;
        weaponRay.target = lookObj;
    }

    public void myUpdate()
    {
        // timerUpdate grows by deltaTime until it reaches 0.2, then resets, and that call does the
        // aiming; the body runs about every 0.2 s.
        if (timerUpdate >= 0.2f)
            timerUpdate = 0f;
        else
        {
            timerUpdate += Time.deltaTime;
            return;
        }

        if (ModeController.instance)
            if (ModeController.instance.isEndBattle == true)
                return;

        if (turret == null)
            return;

        if (isMine == false)
            return;

        if (isCanLook == false)
            return;

        if (isRemote == false)
        {
            ray = cam.ScreenPointToRay(new Vector2(Screen.width / 2, Screen.height / 2));

            if (Physics.Raycast(ray, out hit, 2000f, layerMask))
            {
                // This if has no braces, so its body is only the assignment below: without a
                // detection the target moves to the hit point, and with one the turret's target
                // becomes weaponRay.target and lookObj stays put.
                if(!weaponRay.isDetect)

                lookObj.transform.position = hit.point;

                else
                {

                    turret.target = weaponRay.target;
                }

                lookPos = lookObj.position - transform.position;
                lookPos.y = 0;
                rotation = Quaternion.LookRotation(lookPos);
                // Slerp by deltaTime covers only a small share of the remaining angle; at
                // deltaTime 0.016 that is about 1.6% per call.
                transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime);
            }

        }
        else
        {
            // In remote mode no ray is cast; the object turns toward wherever lookObj currently
            // sits.
            lookPos = lookObj.position - transform.position;
            lookPos.y = 0;
            rotation = Quaternion.LookRotation(lookPos);
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime);
        }
    }

    /// <summary>
    /// Destroys the helper targets but leaves their destroyed references in temp.
    /// </summary>
    public void clear()
    {
        for (int i = 0; i < temp.Count; i++)
            Destroy(temp[i]);
    }
}
