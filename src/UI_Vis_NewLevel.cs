/*
 * Builds the list of cars, weapons and skins tied to the player's current level each time setup is
 * called. setAvailableThings first destroys the entries from the previous call, then reads the
 * level and asks each editor service for its items. It spawns one entry per item under
 * scroll_itemParent. Skins are also added to the player's data right away; cars and weapons are
 * only shown. If nothing is found, it jumps straight to the main menu without saving; otherwise it
 * saves player data. Awake publishes the component as the static instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_Vis_NewLevel : MonoBehaviour, IVisWindow
{
    /// <summary>
    /// Assigned in Awake, so it refers to whichever instance awoke last.
    /// </summary>
    public static UI_Vis_NewLevel instance;

    //title
    public Text prevLevel;
    public Text nextLevel;
    public Text newLevel;

    //progress
    public Text money_SC;
    public Text money_GC;
    public Image progress;
    public GameObject go_ProgressLevel;

    public GameObject go_NewLevel;
    public GameObject go_GC;
    public GameObject go_things;

    public RectTransform scroll;
    public Transform scroll_itemParent;

    public GameObject[] btnsClose;

    /// <summary>
    /// Holds the entries created by the last setAvailableThings call so the next call can destroy
    /// them instead of stacking duplicates.
    /// </summary>
    public List<GameObject> things = new List<GameObject>();
    
    public int level; //уровень на старте
    /// <summary>
    /// Overwritten in setAvailableThings with getPlayerLevel(0), so it reflects the level at the
    /// most recent setup.
    /// </summary>
    public int level_new; //новый уровень
    public int exp; //конечный опыт
    public int exp_forAdd; //опыт для добавления, которого нет в exp. например если _start LP 2910 _final 5520 _plus 500, то exp = 5520 но добавить нужно еще 500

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

    public void setup()
    {
        Debug.Log("setup NewLevel");
        setAvailableThings();
    }

    void viewFinalExp()
    {
        

    }
   
    /// <summary>
    /// Cars come first, then weapons, then skins, because of the order of the three loops.
    /// </summary>
    void setAvailableThings()
    {
        for (int i = 0; i < things.Count; i++)
        {
            Destroy(things[i].gameObject);
        }
        // Destroy only takes effect at the end of the frame, so a fresh list is needed here for
        // the count check below to ignore the old entries.
        things = new List<GameObject>();


        level_new = Service_PlayerData.instance.getPlayerLevel(0);
        List<Service_Editor_Cars.Service_Editor_Cars_Item> currentCars = Service_Editor_Cars.instance.getAllCarsByLevel(level_new);
        List<Service_Editor_Weapons.Service_Editor_Weapons_Item> currentWeapons = Service_Editor_Weapons.instance.getAllWeaponsByLevel(level_new);
        List<Service_Editor_Skins.Service_Editor_Skins_Item> currentSkins = Service_Editor_Skins.instance.getAllSkinsByLevel(level_new);

        for (int i = 0; i < currentCars.Count; i++)
        {
            GameObject item = Instantiate(Service_DataPrefabs.instance.newLevel_Item);
            things.Add(item);
            item.transform.SetParent(scroll_itemParent);

            // SetParent keeps the world transform by default, which can change the local scale
            // under a scaled canvas, so the scale is reset to one.
            item.transform.localScale = Vector3.one;
            UI_Vis_NewLevel_Item item_comp = item.GetComponent<UI_Vis_NewLevel_Item>();
            item_comp.setup("Car", currentCars[i].ItemId, currentCars[i].DisplayName, currentCars[i].img_big);
        }

        for (int i = 0; i < currentWeapons.Count; i++)
        {
            GameObject item = Instantiate(Service_DataPrefabs.instance.newLevel_Item);
            things.Add(item);
            item.transform.SetParent(scroll_itemParent);

            item.transform.localScale = Vector3.one;
            UI_Vis_NewLevel_Item item_comp = item.GetComponent<UI_Vis_NewLevel_Item>();
            item_comp.setup("Weapon", currentWeapons[i].ItemId, currentWeapons[i].DisplayName, currentWeapons[i].img_big);
        }
        for (int i = 0; i < currentSkins.Count; i++)
        {
            GameObject item = Instantiate(Service_DataPrefabs.instance.newLevel_Item);
            things.Add(item);
            item.transform.SetParent(scroll_itemParent);

            item.transform.localScale = Vector3.one;
            UI_Vis_NewLevel_Item item_comp = item.GetComponent<UI_Vis_NewLevel_Item>();
            item_comp.setup("Skin", currentSkins[i].skinID, currentSkins[i].displayName, currentSkins[i].icon);
            // Only skins are granted here; cars and weapons are only listed.
            Service_PlayerData.instance.addSkin(currentSkins[i].skinID, false, false); //Игроку просто добавляем скины
        }

        //если НИЧЕГО нет автоматом нажимаем ПРОДОЛЖИТЬ
        if (things.Count == 0)
        {
            // The return skips the save below, so an empty level writes nothing.
            click_Continue();
            return;
        }

        Service_AccountManager.instance.savePlayerData(false, false, false,false, false, false, false, true, false, false);
    }
    
    /// <summary>
    /// Also called from setAvailableThings when the new level has no items.
    /// </summary>
    public void click_Continue()
    {
        UI_Func_Controller.instance.openWindow("MainMenu");
    }

   


}
