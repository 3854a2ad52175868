/*
 * Shows one entry in a car list. setup fills in name, level and small image from the player's car
 * data and marks the entry if it is the current car, and click passes the stored slot index on.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Vis_Lobby_Car : MonoBehaviour
{
    public int slot;

    public Text car_name;
    public Text car_level;
    public Image car_img;

    public GameObject car_select;

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// An entry whose car ID gives no car data destroys itself and is not filled in.
    /// </summary>
    public void setup(Car_Slot carSlot, int slot_)
    {
        Car_Info carInfo = Service_PlayerData.instance.getCarByID(carSlot.carID);
        if(carInfo == null)
        {
            Destroy(gameObject);
            return;
        }

        slot = slot_;

        car_name.text = carInfo.carItem.DisplayName;
        car_level.text = string.Empty + carInfo.carLevel;
        car_img.sprite = carInfo.carItem.img_small;

        // The selection mark compares car IDs with the player's current car, so setupSlots has to
        // run again after a change to move it.
        car_select.SetActive(Service_PlayerData.instance.carInfoCurr.carID == carInfo.carID);
    }

    /// <summary>
    /// Both windows are checked independently, so each open one receives the change.
    /// </summary>
    public void click()
    {
        if (UI_Vis_Lobby.instance)
        {
            UI_Vis_Lobby.instance.changeCar(slot);
        }

        if (UI_Vis_SelectCar.instance)
        {
            UI_Vis_SelectCar.instance.changeCar(slot);
        }
    }
}
