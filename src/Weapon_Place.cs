/*
 * Mounts a weapon prefab on this transform, chosen by name, and wires its turret into the car at
 * the root. setup checks the name and parses the level, then replaces any existing weapon and
 * calls spawnWeapon. spawnWeapon finds the prefab in Service_DataPrefabs and instantiates it as a
 * child. It then sets turret limits and the look target, applies network control, registers the
 * controller with Car_Sync, and passes damage and fire rate to the FX controller. setControl gives
 * input to the owning client and sets autofire on remote copies.
 */
using Forge3D;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Weapon_Place : MonoBehaviour
{
    public int id = 0;

    public string weaponName;
    public int weaponLevel;

    Service_Editor_Weapons.Service_Editor_Weapons_Item weaponItem;

    Weapon_LookAt weaponLookAt;
    GameObject weapon;
    GameObject weaponPrefab;
    F3DTurret turret;

    public bool isLimit_GlobalRot = false;
    public Vector2 HeadingLimit;
    public Vector2 ElevationLimit;

    Car_Sync car;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setup(string weaponName_, string weaponsLevel_, int id_)
    {
        Debug.Log("Weapon_Place setup: " + weaponName_ + ", " + weaponsLevel_ + ", " + id_);

        // An empty name, "-" or "null" only clears the slot: the current weapon is destroyed, and
        // id, name and level keep their old values.
        if (weaponName_ == string.Empty || weaponName_ == "-" || weaponName_ == "null")
        {
            if (weapon != null)
            {
                Destroy(weapon);
            }
            return;
        }

        id = id_;

        weaponName = weaponName_;

        // A nonempty level must be a valid integer; otherwise int.Parse throws before the old
        // weapon is touched.
        if (weaponsLevel_ != string.Empty)
        {
            weaponLevel = int.Parse(weaponsLevel_);
        }
        else {
            weaponLevel = 0;
        }

        // Destroy takes effect later in the frame, so the reference is cleared here; that way
        // spawnWeapon's null check only sees a newly spawned instance.
        if (weapon != null)
        {
            Destroy(weapon);
            weapon = null;
        }

        spawnWeapon();
    }

    void spawnWeapon()
    {
        // The loop has no break, so when several prefabs share the name, the last match is the one
        // stored in weapon.
        for (int i = 0; i < Service_DataPrefabs.instance.weapons.Length; i++)
        {
            if (Service_DataPrefabs.instance.weapons[i].name == weaponName)
            {
                weapon = Instantiate(Service_DataPrefabs.instance.weapons[i], transform, false);
            }
        }

        // No prefab with that name leaves the slot empty.
        if (weapon == null) return;

        car = transform.root.GetComponent<Car_Sync>();

        weapon.transform.localPosition = Vector3.zero;
        weapon.transform.localRotation = Quaternion.identity;

        // Once the battle has ended, the weapon is placed but gets no turret wiring, control or
        // damage setup.
        if (ModeController.instance && ModeController.instance.isEndBattle){
            return;
        }

        // The prefab must have a child "weapon" with F3DTurret, and under it the path
        // "1/2/weapon_look" with Weapon_LookAt.
        turret = weapon.transform.Find("weapon").GetComponent<F3DTurret>();

        weaponLookAt = turret.transform.Find("1/2/weapon_look").GetComponent<Weapon_LookAt>();

        turret.HeadingLimit = HeadingLimit;
        turret.ElevationLimit = ElevationLimit;

        F3DPlayerTurretController turretController = turret.GetComponent<F3DPlayerTurretController>();
        turretController.ID = id;

        // Both branches enable looking and aim at lookObj. Without global limits, the heading is
        // widened to a full turn, -180 to 180, while elevation keeps the inspector value.
        if (isLimit_GlobalRot)
        {
            weaponLookAt.isCanLook = true;
            turretController.turretPosNorm = weaponLookAt.lookObj;
        }
        else
        {
            weaponLookAt.isCanLook = true;
            turret.HeadingLimit = new Vector2(-180, 180);
            turretController.turretPosNorm = weaponLookAt.lookObj;
        }

        // The root object must carry Car_Sync, since car is used from here on.
        car.checkTurrets();

        // In the test_garage scene, the aim point is parked at the fixed world position (-40, 10,
        // -50).
        if (SceneManager.GetActiveScene().name == "test_garage")
        {
            weaponLookAt.lookObj.position = new Vector3(-40, 10, -50);
            turretController.turretPosNorm.position = new Vector3(-40, 10, -50);
        }

        setControl();
        car.addTurret(turretController);

        weaponLookAt.turret = turretController;
        turretController.target = weaponLookAt.lookObj;
        turretController.photonNetwork = transform.root.GetComponent<RCC_PhotonNetwork>();
        turretController.lookAt = weaponLookAt;

        weaponItem = Service_Editor_Weapons.instance.getWeaponByID(weaponName);

        // Bots deal 80% damage, rounded: 50 becomes RoundToInt(50 - 10) = 40, and 7 becomes
        // RoundToInt(5.6) = 6.
        int damage = weaponItem.damage;
        if (car.carSetup.isBot) {
            damage = Mathf.RoundToInt(weaponItem.damage - weaponItem.damage * 0.2f);
        }

        turretController.GetComponent<F3DFXController>().setup(damage, weaponItem.rateFire, car);
    }

    /// <summary>
    /// Relies on turret, car and weaponLookAt set in spawnWeapon, so it only works after a weapon
    /// has passed the end-battle check.
    /// </summary>
    public void setControl()
    {
        F3DPlayerTurretController turretController = turret.GetComponent<F3DPlayerTurretController>();

        // Remote copies are marked isRemote, get no control and are set to autofire; on the owner,
        // control is on and autofire keeps its existing value.
        if (!car.photonView.isMine)
        {
            weaponLookAt.isRemote = true;
        }

        turretController.isCanControll = car.photonView.isMine;

        if (!car.photonView.isMine)
        {
            turretController.isAutoFire = true;
        }
    }
}
