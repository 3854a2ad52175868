/*
 * Stores an entry's type and ID, and shows its name and icon. On click, it writes the ID into
 * Service_Garage and opens the matching info window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;



public class UI_Vis_NewLevel_Item : MonoBehaviour
{

    public Text itemName;
    public Image itemIcon;

    string itemID;
    string itemType;


    void Start()
    {
    }

    void Update()
    {
    }

    public void setup(string itemType_, string itemID_, string itemName_, Sprite itemIcon_)
    {

        itemType = itemType_;
        itemID = itemID_;
        itemName.text = itemName_;
        itemIcon.sprite = itemIcon_;
    }


    public void click()
    {
        // Types are compared as exact strings; "Skin" entries match neither branch, so clicking
        // them does nothing.
        if (itemType == "Car")
        {
            Service_Garage.instance.temp_carID = itemID;
            UI_Func_Controller.instance.openWindow("CarInfo", true);
        }
        if (itemType == "Weapon")
        {
            Service_Garage.instance.temp_weaponID = itemID;
            Service_Garage.instance.temp_weaponCount = -1;
            UI_Func_Controller.instance.openWindow("WeaponInfo", true);
        }
    }
}
