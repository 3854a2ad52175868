/*
 * Shows one weapon slot of the current car and handles clicks on it. setup reads the weapon ID
 * stored at numSlot, looks up its catalog entry and owned instance, and then fills in the texts,
 * type icon and craft progress, shows the empty state, or hides the slot. click puts the slot and
 * weapon values on the garage service and then opens a window. click_Deselect unlinks the weapon,
 * refreshes the car's weapons and calls setup again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Vis_SetGuns_Slot : MonoBehaviour {
    /// <summary>
    /// Index into carInfoCurr.weapons, also passed as the slot to getWeapon and
    /// addWeaponToCurrentCar.
    /// </summary>
    public int numSlot;

    Service_Editor_Weapons.Service_Editor_Weapons_Item weaponItem;
    Weapon_Info weaponInfo;

    public Text txt_level;
    public Text txt_Name;
    public Text txt_damage;
    public Text txt_Type;
    public Image img;
    public GameObject progress_full;
    public Image img_progress;
    public Text txt_progress;

    public GameObject[] weaponType;
    /// <summary>
    /// setState turns on only the entry whose index matches: 1 for an equipped weapon, 0 for an
    /// empty "-" slot.
    /// </summary>
    public GameObject[] states;
    public GameObject btn_Deselect;

    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {

    }

    public void setup() {
        weaponItem = Service_Editor_Weapons.instance.getWeaponByID(Service_PlayerData.instance.carInfoCurr.weapons[numSlot]);

        // "-", an empty string and "null" all count as no equipped weapon, so weaponInfo stays
        // null.
        if (Service_PlayerData.instance.carInfoCurr.weapons[numSlot] == "-" || Service_PlayerData.instance.carInfoCurr.weapons[numSlot] == string.Empty || Service_PlayerData.instance.carInfoCurr.weapons[numSlot] == "null")
            weaponInfo = null;
        else
            weaponInfo = Service_PlayerData.instance.getWeapon(weaponItem.ItemId, Service_PlayerData.instance.carInfoCurr.carID, numSlot);


        if (weaponItem != null && weaponInfo != null) {
            int stock = Service_PlayerData.instance.getWeaponCraft(weaponItem.ItemId);

            txt_Name.text = weaponItem.DisplayName;
            img.sprite = weaponItem.img_big;

            txt_level.text = string.Empty + weaponInfo.weaponLevel;
            txt_damage.text = string.Empty + weaponInfo.Damage;
            txt_Type.text = string.Empty + Service_Editor_Weapons.instance.getStringWeaponType(weaponInfo.weaponItem.weaponType);

            weaponType[0].SetActive(weaponInfo.weaponItem.weaponType == 0);
            weaponType[1].SetActive(weaponInfo.weaponItem.weaponType == 1);
            weaponType[2].SetActive(weaponInfo.weaponItem.weaponType == 2);

            txt_progress.text = string.Empty + stock + "/" + weaponInfo.req_Craft;
            // Fill is stock over required crafts, so 3 of 6 gives 0.5; progress_full shows once
            // stock reaches req_Craft.
            img_progress.fillAmount = (float)stock / (float)weaponInfo.req_Craft;
            progress_full.SetActive(stock >= weaponInfo.req_Craft);
            btn_Deselect.SetActive(true);
            setState(1);

        } else if (Service_PlayerData.instance.carInfoCurr.weapons[numSlot] == "-") {
            setState(0);
            btn_Deselect.SetActive(false);
        } else
            gameObject.SetActive(false);
    }

    void setState(int state) {
        for (int i = 0; i < states.Length; i++) {
            if (state == i)
                states[i].SetActive(true);
            else
                states[i].SetActive(false);
        }
    }

    public void click() {
        if (weaponItem != null) {
            Service_Garage.instance.temp_numSlot_Weapon = numSlot;
            Service_Garage.instance.temp_weaponID = weaponItem.ItemId;
            // The weapon count and "Upgrade" action are set only when an owned instance exists.
            if (weaponInfo != null) {
                Service_Garage.instance.temp_weaponCount = weaponInfo.weaponCount;
                Service_Garage.instance.temp_clickInfoItem_Action = "Upgrade";
            }
            UI_Func_Controller.instance.openWindow("WeaponInfo", true, false);
        } else {
            Service_Garage.instance.temp_numSlot_Weapon = numSlot;
            Service_Garage.instance.temp_searchCategory = "Weapon";
            // An empty slot opens the stock list, filtered to the weapon type this car allows in
            // this slot.
            Service_Garage.instance.temp_searchParamInt = Service_Editor_Cars.instance.getTypeWeaponBySlot(Service_PlayerData.instance.carInfoCurr.carItem, numSlot);
            Service_Garage.instance.temp_stockCraftMode = "stock_weapon";
            UI_Func_Controller.instance.openWindow("CraftStock", false, false);
        }
    }

    public void click_Deselect() {
        // Finds the stored instance by its own car and slot and unlinks it before the car slot is
        // set to "-".
        Weapon_Info storedWeapon = Service_PlayerData.instance.getWeapon(weaponInfo.weaponItem.ItemId, weaponInfo.carID, weaponInfo.slot);
        storedWeapon.carID = string.Empty;
        storedWeapon.slot = -1;
        Service_PlayerData.instance.addWeaponToCurrentCar("-", weaponInfo.weaponCount, numSlot, true);
        Service_Garage.instance.carCurrSetup.setup_Weapons();

        // setup now reads "-", so it shows the empty state and hides the deselect button.
        setup();
    }
}
