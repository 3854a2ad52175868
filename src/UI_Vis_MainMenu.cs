/*
 * Runs the main menu: crate views, window buttons, and one random craft-or-upgrade suggestion.
 * checkRecommend stores the suggestion in recItemView, whose first field then picks both the panel
 * text and the action in click_Recommend. Button names are logged to Google Analytics before
 * windows open, and the two car entries go through the CraftStock window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Vis_MainMenu : MonoBehaviour, IVisWindow
{
    public static UI_Vis_MainMenu instance = null;

    public GameObject recommend_GO;
    public Text recommend_Text;

    public UI_Vis_BoxItem[] crates;

    public GameObject recommend;
    public Text recommendText;

    public GameObject taskComplete;

    /// <summary>
    /// Fields: kind, item ID, display name, next level as text. It is null until checkRecommend
    /// succeeds, so click_Recommend needs a successful setup before it runs.
    /// </summary>
    string[] recItemView;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// The recommendation panel hides when no suggestion exists; the quest mark is updated only
    /// when one does.
    /// </summary>
    public void setup()
    {
        updateCrates();

        if (checkRecommend())
        {
            recommend.SetActive(true);
            recommend.GetComponent<EMOpenCloseMotion>().Open("Motion3c93d");

            // Craft suggestions show only the name. Upgrade suggestions also show the next level
            // from field 3.
            if (recItemView[0] == "car" || recItemView[0] == "weapon")
            {
                recommendText.text = "Скрафтить <color=lime>" + recItemView[2] + "</color>";
            }
            else
            {
                recommendText.text = "Улучшить <color=lime>" + recItemView[2] + "</color> до <color=lime>" + recItemView[3] + "</color> уровня";
            }

            taskComplete.SetActive(Service_PlayerData.instance.isHasCompleteQuests());
        }
        else
        {
            recommend.SetActive(false);
        }
    }

    /// <summary>
    /// Both car entries open CraftStock with the Car category and differ only in the mode string
    /// passed to the garage. Sales only logs a message, and any other name opens the window of that
    /// name.
    /// </summary>
    public void click_openWindow(string btnName)
    {
        // Отсылаем аналитику
        GoogleAnalyticsV4.instance.LogScreen(btnName);

        switch (btnName)
        {
            case "stock_car":
                Service_Garage.instance.temp_searchCategory = "Car";
                Service_Garage.instance.temp_stockCraftMode = "stock_car";
                
                UI_Func_Controller.instance.openWindow("CraftStock", false, false);

                break;
            case "craft_car":
                Service_Garage.instance.temp_searchCategory = "Car";
                Service_Garage.instance.temp_stockCraftMode = "craft_car";

                UI_Func_Controller.instance.openWindow("CraftStock", false, false);

                break;
            case "Sales":
                Debug.Log("Переходим в окно скидок");
                break;
            default:
                UI_Func_Controller.instance.openWindow(btnName, false, false);
                break;
        }
    }

    public void click_Play()
    {
        Service_Connect.instance.play(LobbyMode.Normal);
    }

    public void click_back()
    {
        UI_Func_Controller.instance.toBack();
    }

    /// <summary>
    /// carCraft and weaponCraft are the upgrade suggestions and open the info window with action
    /// Upgrade. car and weapon open it with Craft. Weapon cases also copy the weapon count, and
    /// unknown kinds do nothing.
    /// </summary>
    public void click_Recommend()
    {
        switch(recItemView[0])
        {
            case "car":
                Service_Garage.instance.temp_carID = recItemView[1];
                Service_Garage.instance.temp_clickInfoItem_Action = "Craft";

                UI_Func_Controller.instance.openWindow("CarInfo", true, false);
                break;
            case "carCraft":
                Service_Garage.instance.temp_carID = recItemView[1];
                Service_Garage.instance.temp_clickInfoItem_Action = "Upgrade";

                UI_Func_Controller.instance.openWindow("CarInfo", true, false);
                break;
            case "weapon":
                Service_Garage.instance.temp_weaponID = recItemView[1]; Service_Garage.instance.temp_weaponCount = Service_PlayerData.instance.getWeaponByID(recItemView[1]).weaponCount;
                Service_Garage.instance.temp_clickInfoItem_Action = "Craft";

                UI_Func_Controller.instance.openWindow("WeaponInfo", true, false);
                break;
            case "weaponCraft":
                Service_Garage.instance.temp_weaponID = recItemView[1]; Service_Garage.instance.temp_weaponCount = Service_PlayerData.instance.getWeaponByID(recItemView[1]).weaponCount;
                Service_Garage.instance.temp_clickInfoItem_Action = "Upgrade";

                UI_Func_Controller.instance.openWindow("WeaponInfo", true, false);
                break;
            case "friends":
                UI_Func_Controller.instance.openWindow("Friends", false, false);
                break;
            default:
                break;
        }
    }

    #region Сундуки
    /// <summary>
    /// Crate view i shows crates_Data[i] while data remains, and the rest get null. With four views
    /// and two crates, views 2 and 3 get null.
    /// </summary>
    public void updateCrates()
    {
        for (int i = 0; i < crates.Length; i++)
        {
            if (i <= Service_PlayerData.instance.crates_Data.Count - 1)
            {
                crates[i].setup(Service_PlayerData.instance.crates_Data[i]);
            }
            else
            {
                crates[i].setup(null);
            }
        }
    }
    #endregion

    #region Рекомендация
    public bool checkRecommend()
    {
        List<string[]> availableCars = new List<string[]>();
        List<string[]> upCars = new List<string[]>();
        List<string[]> availableWeapons = new List<string[]>();
        List<string[]> upWeapons = new List<string[]>();

        // Машины
        for (int i = 0; i < Service_PlayerData.instance.cars.Count; i++)
        {
            // An item qualifies once craft reaches req_Craft. Uncrafted items are craft
            // suggestions and crafted ones are upgrades. The level field is the current level plus
            // one, so level 3 gives "4".
            if (Service_PlayerData.instance.cars[i].craft >= Service_PlayerData.instance.cars[i].req_Craft)
            {
                string[] itemView = new string[] { "-", Service_PlayerData.instance.cars[i].carID, Service_PlayerData.instance.cars[i].carItem.DisplayName, string.Empty + (Service_PlayerData.instance.cars[i].carLevel + 1) };
                if (!Service_PlayerData.instance.cars[i].isCrafted)
                {
                    availableCars.Add(itemView);
                }
                else
                {
                    upCars.Add(itemView);
                }
            }
        }

        // Оружие
        for (int i = 0; i < Service_PlayerData.instance.weapons.Count; i++)
        {
            if (Service_PlayerData.instance.weapons[i].craft >= Service_PlayerData.instance.weapons[i].req_Craft)
            {
                string[] itemView = new string[] { "-", Service_PlayerData.instance.weapons[i].weaponID, Service_PlayerData.instance.weapons[i].weaponItem.DisplayName, string.Empty + (Service_PlayerData.instance.weapons[i].weaponLevel + 1) };
                if (!Service_PlayerData.instance.weapons[i].isCrafted)
                {
                    availableWeapons.Add(itemView);
                }
                else
                {
                    upWeapons.Add(itemView);
                }
            }
        }

        // The first non-empty list wins, in the order: uncrafted cars, then crafted cars, then the
        // same for weapons. Random.Range with integers excludes its maximum, so three items give
        // index 0 to 2. The chosen array's "-" placeholder is then overwritten with its kind.
        if (availableCars.Count > 0)
        {
            recItemView = availableCars[Random.Range(0, availableCars.Count)];
            recItemView[0] = "car";

            return true;
        }
        else
        {
            if (upCars.Count > 0)
            {
                recItemView = upCars[Random.Range(0, upCars.Count)];
                recItemView[0] = "carCraft";

                return true;
            }
            else
            {
                if (availableWeapons.Count > 0)
                {
                    recItemView = availableWeapons[Random.Range(0, availableWeapons.Count)];
                    recItemView[0] = "weapon";

                    return true;
                }
                else
                {
                    if (upWeapons.Count > 0)
                    {
                        recItemView = upWeapons[Random.Range(0, upWeapons.Count)];
                        recItemView[0] = "weaponCraft";

                        return true;
                    }
                }
            }
        }

        // With nothing to suggest, recItemView keeps whatever it held before.
        return false;
    }
    #endregion
}
