/*
 * Keeps the player's profile in memory as a singleton component: currencies, inventory, owned cars
 * and weapon copies, skins, avatars, quests, crates and the four garage slots. init() expects the
 * *_FromPlayfab lists, inventory, slots and skins_Data to be filled before it runs. It rebuilds
 * the working lists (weapons, car_slots and the cars it adds), marks owned ids as crafted, applies
 * installed skins, places cars in slots and picks the current car, passing false for every save so
 * nothing is written during the rebuild. Later mutations change the same lists and, by default,
 * call Service_AccountManager.savePlayerData with a flag pattern for the data they touched. Car
 * and weapon lookups search the working lists first and fall back to the loaded *_FromPlayfab
 * records; the level helpers turn experience into levels and rewards using the Service_Balance
 * tables.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;


/// <summary>
/// Scene component that owns the player's data; other classes reach it through the static instance,
/// including Car_Info further down this file.
/// </summary>
public class Service_PlayerData : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; later duplicates are destroyed before they can
    /// overwrite it.
    /// </summary>
    public static Service_PlayerData instance;




    [Space (20)]
    public float k_inputVert;
    public float k_inputHor;
    public float k_inputCamera;

    public string displayName;
    public string userName;
    public string playfabID;

    /// <summary>
    /// Recomputed on every read: getPlayerLevel with no argument reads experience from stat[3], so
    /// stat must be filled first.
    /// </summary>
    public int playerLevel
    {
        get
        {
            return getPlayerLevel();
        }
    }

    public int GC; //gamecrystals
    public int SC; //soft currency
    public int CC; //crafting currency

    /// <summary>
    /// Parallel to inventory_time: getLikeCar and getLikeWeapon read inventory[i] and
    /// inventory_time[i] as the same item, and init marks every car or weapon whose id appears here
    /// as crafted.
    /// </summary>
    public List<string> inventory;
    public List<int> inventory_time;
    /// <summary>
    /// A "-" entry marks an empty slot; init places each other entry into car_slots by index.
    /// </summary>
    public string[] slots; //номер машины слота=id
    public string[] crates; 
    public int slot_current; //current selected slot
    public long questsTime; //квесты обновлятся

    /// <summary>
    /// Loaded records used as a fallback by getCarByID and getCarCraft; Car_Info.addCraft(int)
    /// copies craft totals back into matching entries.
    /// </summary>
    public List<Car_Info> cars_FromPlayfab = new List<Car_Info>();
    public List<Weapon_Info> weapons_FromPlayfab = new List<Weapon_Info>();
    public List<Crate_Info> crates_Data = new List<Crate_Info>();
    public List<Skin_Info> skins_FromPlayfab = new List<Skin_Info>();

    /// <summary>
    /// skinState 3 is what addSkin sets for an installed skin and what init, updateSkinsOnCar and
    /// getCurrSkin look for; 2 is set otherwise.
    /// </summary>
    public List<Skin_Info> skins_Data = new List<Skin_Info>();
    /// <summary>
    /// avatarState follows the same 2 or 3 scheme as skins; changeAvatar sets 3 on the matching
    /// avatar and 2 on every other one.
    /// </summary>
    public List<Avatar_Info> avatars_Data = new List<Avatar_Info>();
    public List<Quest_Info> quests_Data = new List<Quest_Info>();

    public List<Car_Info> cars = new List<Car_Info>();
    /// <summary>
    /// Holds four entries, numbered 0 to 3, created in init.
    /// </summary>
    public List<Car_Slot> car_slots = new List<Car_Slot>();

    public List<Weapon_Info> weapons = new List<Weapon_Info>();

    /// <summary>
    /// One craft counter per weapon id, shared by every copy of that weapon; entries start at 0 and
    /// getWeaponCraft adds a missing key as a side effect of reading.
    /// </summary>
    public Dictionary<string, int> craftsWeapons = new Dictionary<string, int>();

    /// <summary>
    /// Id of the selected car; getCurrSkin matches skins against it.
    /// </summary>
    public string car_curr;

    /// <summary>
    /// Index 3 is read as the player's experience by getPlayerLevel.
    /// </summary>
    public int[] stat;
    /// <summary>
    /// Resolved from car_curr by addCarToCurrent; addWeaponToCurrentCar writes into it, so a car
    /// must be made current first.
    /// </summary>
    public Car_Info carInfoCurr;
    /// <summary>
    /// Set true only at the end of init, after slots and the current car are in place.
    /// </summary>
    public bool isInit;

    public Crate_Info crateClick;
    public UI_Vis_BoxItem crateBoxClick;

    void Awake()
    {

        //убираю дубликаты
        if (instance != null)
        {
            // The first component keeps instance; this duplicate's object is destroyed and the
            // return stops it from replacing the stored reference.
            Destroy(this.gameObject);
            Destroy(this);
            return;
        }

        //запоминаю 
        instance = this;



    }

    void Update()
    {
    }

    /// <summary>
    /// инициализирую данные
    /// </summary>
    public void init()
    {
        // weapons and car_slots are replaced with fresh lists here; the stored weapon copies and
        // slots are then re-added from the loaded data below.
        weapons = new List<Weapon_Info>();
        car_slots = new List<Car_Slot>();
        // addCarToSlot indexes car_slots by slot number, so every slot number read from slots must
        // be within 0 to 3.
        for (int i = 0; i < 4; i++)
        {
            Car_Slot slot = new Car_Slot();
            slot.numSlot = i;

            car_slots.Add(slot);
        }


        //запоминаю купленные пушки
        for (int i = 0; i < weapons_FromPlayfab.Count; i++)
        {
            // addWeapon must come first, because addSettingsToWeapon finds the copy by (weaponID,
            // weaponCount) only in weapons and returns without changes if it is not there.
            addWeapon(weapons_FromPlayfab[i].weaponID, false, false, weapons_FromPlayfab[i].weaponCount);
            addSettingsToWeapon(weapons_FromPlayfab[i].weaponID, weapons_FromPlayfab[i].weaponCount, weapons_FromPlayfab[i].carID, weapons_FromPlayfab[i].slot, weapons_FromPlayfab[i].weaponLevel, weapons_FromPlayfab[i].craft, false);
        }

        //запоминаю купленные машины
        for (int i = 0; i < cars_FromPlayfab.Count; i++)
        {
            // Runs after the weapon loop so that addWeaponsToCar can copy each weapon's saved car
            // and slot into car.weapons; cars not in inventory keep the default weapons addCar
            // took from the editor item.
            Service_Editor_Cars.Service_Editor_Cars_Item item = Service_Editor_Cars.instance.getCarByID(cars_FromPlayfab[i].carID);
            addCar(item.ItemId, false, false);
            if (inventory.Contains(cars_FromPlayfab[i].carID)) //несобранная машина держит орудия из каталога до сборки
                addWeaponsToCar(cars_FromPlayfab[i].carID, false);
            // The new entry in cars is found first by getCarByID, so level and craft go onto it
            // rather than onto the loaded record.
            addSettingsToCar(cars_FromPlayfab[i].carID, cars_FromPlayfab[i].carLevel, cars_FromPlayfab[i].craft, false);
        }     

        //инвентарь
        for (int i = 0; i < inventory.Count; i++)
        {
            //проверяю наличие элемента в нужном стобце
            //для машин и орудий
            for (int j = 0; j < cars.Count; j++)
            {
                // Every working car and every weapon copy whose id appears anywhere in inventory
                // is flagged as crafted; ids not in inventory keep the flag addCar or addWeapon
                // set, which is false here.
                if (cars[j].carID == inventory[i])
                {
                    cars[j].isCrafted = true;
                }
            }

            for (int j = 0; j < weapons.Count; j++)
            {
                if (weapons[j].weaponID == inventory[i])
                {
                    weapons[j].isCrafted = true;
                }
            }
        };
        
       




        //перехожу по всем машинам и ставлю для каждой скин, который на ней установлен
        for (int i = 0; i < skins_Data.Count; i++)
        {
            // Each state-3 skin sets carSkin on the car with the same carID; if two such skins
            // exist for one car, the one later in skins_Data wins.
            for (int j = 0; j < cars.Count; j++)
            {
                if (skins_Data[i].skinItem.carID == cars[j].carID)
                {
                    if (skins_Data[i].skinState == 3)
                    {
                        cars[j].carSkin = skins_Data[i].skinItem.skinID;
                    }
                      
                }
            }
        }


        //добавляю машины в слоты
        for (int i = 0; i < slots.Length; i++)
        {
            // The call writes slots[i] back with the same value, so only car_slots and the car's
            // slot field change here.
            if (slots[i] != "-")
            {
                addCarToSlot(slots[i], i, false);
            }
        }

        // slot_current must be a valid index into slots; if that slot holds "-", no car matches
        // and carInfoCurr ends up null.
        addCarToCurrent(slots[slot_current], false);




        isInit = true;
    }

    /// <summary>
    /// ставлю скин всем машинам, если есть информация о скиннах
    /// </summary>
    public void updateSkinsOnCar()
    {
        // Same pass as the skin step in init; a car with no state-3 skin keeps whatever carSkin it
        // already had, so this never clears a skin.
        for (int i = 0; i < skins_Data.Count; i++)
        {
            for (int j = 0; j < cars.Count; j++)
            {
                if (skins_Data[i].skinItem.carID == cars[j].carID)
                {
                    if (skins_Data[i].skinState == 3)
                    {
                        cars[j].carSkin = skins_Data[i].skinItem.skinID;
                    }

                }
            }
        }
    }

    /// <summary>
    /// взять крефт по машине
    /// </summary>
    /// <param name="carID"></param>
    /// <returns></returns>
    public int getCarCraft(string carID)
    {
        //если есть данные в cars
        for (int i = 0; i < cars.Count; i++)
        {
            // The first match in the working list wins; the loaded records are used only when cars
            // has no entry, and 0 is returned when neither list has the id.
            if (cars[i].carID == carID)
            {
               return cars[i].craft;
            }
            
    }

        //если нет - брать из playfab
        for (int i = 0; i < cars_FromPlayfab.Count; i++)
        {
            if (cars_FromPlayfab[i].carID == carID)
            {
                return cars_FromPlayfab[i].craft;
            }

        }

        return 0;
    }

    //=================================== ДЕЙСТВИЯ ВО ВРЕМЯ ИГРЫ
    /*это действия, которые нужны во время игры. Метод подразумевает, что машина будет добавлена и сразу сохранена в базу (playfab не будет сохранять сначала для каждого объекта, а потом сразу для всех объектов)*/
    public Car_Info addCar(string carID, bool isCrafted = false, bool isNeedSaveToDB = true)
    {
        // The editor item is dereferenced right away, so carID must exist in Service_Editor_Cars;
        // no check is made for a car already in cars, and getCarByID returns the first entry for
        // an id.
        Service_Editor_Cars.Service_Editor_Cars_Item carEditor = Service_Editor_Cars.instance.getCarByID(carID);

        Car_Info car = new Car_Info();
        car.slot = -1;
        car.carItem = carEditor;
        car.carID = carID;
        car.carLevel = 1;
        car.req_Craft = carEditor.req_Craft;
        car.req_Craft_default = carEditor.req_Craft;
        car.isCrafted = isCrafted;
        if (isCrafted)
            car.carLevel = 1;

        // Starts from the editor's four default weapons; weaponsLevel holds levels as strings, "0"
        // until addWeaponsToCar fills slots.
        car.weapons = new string[4] {
            carEditor.weapon_1,
            carEditor.weapon_2,
            carEditor.weapon_3,
            carEditor.weapon_4
        };
        car.weaponsLevel = new string[4] {
            "0",
            "0",
            "0",
            "0"
        };

        cars.Add(car);

        // The positional flags passed to savePlayerData differ by data kind: cars use the first
        // two, weapons the third, slots the fourth and fifth, skins the eighth, avatars the ninth
        // and quests the tenth.
        if (isNeedSaveToDB)
            Service_AccountManager.instance.savePlayerData(true, true);

        return car;
    }

    public Weapon_Info addWeapon(string weaponID, bool isCrafted = false, bool isNeedSaveToDB = true, int weaponCount = 0)
    {

        // Like addCar, this requires the id to exist in the editor, since the item's req_Craft is
        // read without a null check.
        Service_Editor_Weapons.Service_Editor_Weapons_Item weaponEditor = Service_Editor_Weapons.instance.getWeaponByID(weaponID);
        Weapon_Info weapon = new Weapon_Info();
        weapon.weaponItem = weaponEditor;
        weapon.weaponID = weaponID;
        // weaponCount acts as the copy number that getWeapon uses to tell copies of one id apart;
        // 0 means "next number", for example two existing copies of an id give the new one 3.
        if (weaponCount == 0)
            weapon.weaponCount = getCountWeaponByID(weaponID) + 1;
        else
            weapon.weaponCount = weaponCount;
        weapon.req_Craft = weaponEditor.req_Craft;
        weapon.req_Craft_default = weaponEditor.req_Craft;
        weapon.isCrafted = isCrafted;
        // New copies start at level 1 when Weapon_Info leaves the level at 0.
        if (weapon.weaponLevel == 0)
        {
            weapon.weaponLevel = 1;
        }

        // Creates the shared craft counter once per id; an existing count is left as it is.
        if (!craftsWeapons.ContainsKey(weaponID))
        {
            craftsWeapons.Add(weaponID, 0);
        }

        weapons.Add(weapon);

        if (isNeedSaveToDB)
            Service_AccountManager.instance.savePlayerData(true);

        return weapon;
    }

    public Skin_Info addSkin(string skinID, bool isNeedSaveToDB = true, bool isSetuped = false)
    {
        // The stored skinID comes from the editor item, not from the argument; other skins of the
        // same car keep their state, so installing one does not uninstall another.
        Service_Editor_Skins.Service_Editor_Skins_Item skinEditor = Service_Editor_Skins.instance.getItem(skinID);

        Skin_Info skin = new Skin_Info();
        skin.skinItem = skinEditor;
        skin.skinID = skinEditor.skinID;
        if (!isSetuped)
            skin.skinState = 2;
        else
            skin.skinState = 3;

        skins_Data.Add(skin);

        if (isNeedSaveToDB)
            Service_AccountManager.instance.savePlayerData(false, false, false, false, false, false, false, true);

        return skin;
    }

    public Avatar_Info addAvatar(string avatarID, bool isNeedSaveToDB = true, bool isSetuped = false)
    {
        // The new avatar becomes state 3 when isSetuped is true, but other avatars keep their
        // state; changeAvatar is what sets all the others to 2.
        Service_Editor_Avatars.Service_Editor_Avatars_Item avatarEditor = Service_Editor_Avatars.instance.getItem(avatarID);

        Avatar_Info avatar = new Avatar_Info();
        avatar.avatarItem = avatarEditor;
        avatar.avatarID = avatarEditor.id;
        if (!isSetuped)
            avatar.avatarState = 2;
        else
            avatar.avatarState = 3;

        avatars_Data.Add(avatar);

        if (isNeedSaveToDB)
            Service_AccountManager.instance.savePlayerData(false, false, false, false, false, false, false, false, true);

        return avatar;
    }

    public bool isHasAvatar(string id)
    {
        for (int i = 0; i < avatars_Data.Count; i++)
        {
            if (avatars_Data[i].avatarID == id)
            {
                return true;
            }

        }

        return false;
    }

    public void changeAvatar(string id, bool isNeedSaveToDB = true)
    {
        // If no avatar has this id, every avatar ends in state 2 and getCurrAvatar then returns
        // null.
        for (int i = 0; i < avatars_Data.Count; i++)
        {
            if (avatars_Data[i].avatarID == id)
            {
                avatars_Data[i].avatarState = 3;
            }
            else
            {
                avatars_Data[i].avatarState = 2;
            }

        }

        if (isNeedSaveToDB)
            Service_AccountManager.instance.savePlayerData(false, false, false, false, false, false, false, false, true);
    }

    public Quest_Info addQuest(string id, bool isNeedSaveToDB = true)
    {

        //выбираю item в editor
        Service_Editor_Quests.Service_Editor_Quests_Item questEditor = Service_Editor_Quests.instance.getItem(id);

        // Only questItem is set; count and reward fields stay as Quest_Info initializes them,
        // unlike generateQuests, which also sets count_CurrMax and isWasRewarded.
        Quest_Info quest = new Quest_Info();
        quest.questItem = questEditor;

        quests_Data.Add(quest);

        if (isNeedSaveToDB)
            Service_AccountManager.instance.savePlayerData(false, false, false, false, false, false, false, false, false, true);

        return quest;
    }


    public void removeQuest(string id, bool isNeedSaveToDB = true)
    {
        for (int i = 0; i < quests_Data.Count; i++)
        {
            if (quests_Data[i].questItem.id == id)
            {
               quests_Data.Remove(quests_Data[i]);
            }

        }

        if (isNeedSaveToDB)
            Service_AccountManager.instance.savePlayerData(false, false, false, false, false, false, false, false, false, true);
    }

    public void changeQuest(string id, int count, bool isNeedSaveToDB = true)
    {
        for (int i = 0; i < quests_Data.Count; i++)
        {
            if (quests_Data[i].questItem.id == id)
            {
                // Adds count to every quest with this id; a negative count lowers progress.
                quests_Data[i].count_Curr += count;
            }

        }

        if (isNeedSaveToDB)
            Service_AccountManager.instance.savePlayerData(false, false, false, false, false, false, false, false, false, true);
    }

    /// <summary>
    /// получаю квесты
    /// </summary>
    public string generateQuests(bool isCanReplaceQuestsData, bool isSaveToDB = false)
    {

        // Three distinct quests are picked by rerolling duplicates, so with fewer than three
        // editor items the loop below could never finish; null is returned instead and questsTime
        // is left unchanged.
        if (Service_Editor_Quests.instance.items.Count < 3)
        {
            Debug.LogError("Должно быть как минимум 3 квеста!");
            return null;
        }

        // 86400000 is 24 × 60 × 60 × 1000, so timeCurrent is taken to be in milliseconds.
        questsTime = Service_AccountManager.timeCurrent + 86400000; //+24 часа

        // Builds ">" + time + "/" followed by "id&count_Curr&count_CurrMax&isWasRewarded/" for
        // each of the three quests and a closing "<"; the bool is written as True or False.
        string questStr = ">" + questsTime + "/";
        List<Service_Editor_Quests.Service_Editor_Quests_Item> pickedQuests = new List<Service_Editor_Quests.Service_Editor_Quests_Item>(); //квесты, которые выбраны (чтобы не повторялись)
        List<Quest_Info> quests = new List<Quest_Info>();
        for (int i = 0; i < 3; i++)
        {
            //выбираю item из editor
            Service_Editor_Quests.Service_Editor_Quests_Item item = Service_Editor_Quests.instance.getRandomItem();
            // Relies on the three-item guard above; getRandomItem is called again until it returns
            // a quest not yet picked.
            while (pickedQuests.Contains(item))
            {
                //если повторка - выбираю еще раз
                item = Service_Editor_Quests.instance.getRandomItem();
            }
            pickedQuests.Add(item); //запоминаем квест, чтобы не выпал в других квестах

            //узнаю кол-во квеста
            int count = Random.Range(item.count_Min, item.count_Max + 1);


            //добавляю квесты в дату
            Quest_Info quest_Current = new Quest_Info();
            quest_Current.questItem = item;
            quest_Current.count_CurrMax = count;
            quest_Current.isWasRewarded = false;
            quests.Add(quest_Current);


            //сохраянем данные квестов в playfab
            questStr = questStr + quest_Current.questItem.id + "&" + quest_Current.count_Curr + "&" + quest_Current.count_CurrMax + "&" + quest_Current.isWasRewarded + "/";
        }

        //конец стрингового представления квеста
        questStr += "<";



        // When false, quests_Data is kept, yet questsTime has already moved forward and the string
        // for the new quests is still returned.
        if (isCanReplaceQuestsData)
        {
            quests_Data = quests;
        }

        // Runs after the optional replacement, so a save writes the new quests only when
        // isCanReplaceQuestsData is also true.
        if (isSaveToDB)
            Service_AccountManager.instance.savePlayerData(false, false, false, false, false, false, false, false, false, true);
        return questStr;
    }


    /// <summary>
    /// сохраняю прогресс квестов
    /// </summary>
    public void saveQuestProgress()
    {
        for (int i = 0; i < quests_Data.Count; i++)
        {
            // Each call adds the current ModeController totals again, so calling it twice for one
            // match counts that match twice; distance and heal are floats rounded to the nearest
            // whole number.
            switch (quests_Data[i].questItem.questType)
            {
                case QuestType.Damage: //наносишь урон орудием
                    quests_Data[i].count_Curr += ModeController.instance.myStatDamage;
                    break;
                case QuestType.Distance: //пробеги N километров за матч
                    quests_Data[i].count_Curr += Mathf.RoundToInt(ModeController.instance.myStatDistance);
                    break;
                case QuestType.Heal: //отремонтируй свой боевой корабль на N HP и дольше
                    quests_Data[i].count_Curr += Mathf.RoundToInt(ModeController.instance.myStatHeal);
                    break;          
                case QuestType.OnePlace: //нужно сыграть любой матч  и занять любое из мест в топ-3
                    quests_Data[i].count_Curr += ModeController.instance.myStatOnePlace;
                    break;
                case QuestType.Win: //нужно выиграть в многопользовательском бою (победить) N раз
                    quests_Data[i].count_Curr += ModeController.instance.myStatWin;
                    break;
                case QuestType.Kill: //убить N противников
                    //отдельной статы убийств для каждого орудия нет. Поэтому считаем по отдельности для каждого орудия
                    if (quests_Data[i].questItem.weaponType == WeaponType.Ability)
                    {
                        quests_Data[i].count_Curr += ModeController.instance.myStatKill_Ability;
                    }
                    if (quests_Data[i].questItem.weaponType == WeaponType.Gaubica)
                    {
                        quests_Data[i].count_Curr += ModeController.instance.myStatKill_Gaubica;
                    }
                    if (quests_Data[i].questItem.weaponType == WeaponType.MachineGun)
                    {
                        quests_Data[i].count_Curr += ModeController.instance.myStatKill_MachineGun;
                    }
                    if (quests_Data[i].questItem.weaponType == WeaponType.Rocket)
                    {
                        quests_Data[i].count_Curr += ModeController.instance.myStatKill_Rocket;
                    }
                    if (quests_Data[i].questItem.weaponType == WeaponType.ShotGun)
                    {
                        quests_Data[i].count_Curr += ModeController.instance.myStatKill_ShotGun;
                    }

                 
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// есть ли выполненные квесты 
    /// </summary>
    /// <returns></returns>
    public bool isHasCompleteQuests()
    {
        for (int i = 0; i < quests_Data.Count; i++)
        {
         // A quest counts only when progress is at least 1 and its reward is not yet taken; the
         // first such quest ends the search.
         if (quests_Data[i].progress >= 1f && !quests_Data[i].isWasRewarded)
         {
              return true;
         }

        }

        return false;
    }

    //=================================== ДЕЙСТВИЯ ПЕРЕД ИГРОЙ 
    /*это действия, которые требуют обновления сразу в базу. Например, установка орудия на машину. Метод подразумевает, что орудие будет добавлено и потом сразу сохранено в базу*/



    /// <summary>
    /// добавить машине орудия на каждую клетку
    /// </summary>
    /// <param name="carID"></param>
    /// <param name="isNeedSaveToDB"></param>
    public void addWeaponsToCar(string carID, bool isNeedSaveToDB = true)
    {
        //узнаю машину
        Car_Info car = getCarByID(carID);

        // An unknown car id leaves everything unchanged and skips the save.
        if (car == null)
        {
            return;
        }

        //чищу инфу об орудиях для машины
        for (int i = 0; i < car.weapons.Length; i++)
        {
            // Every filled entry, including the editor defaults, becomes "-"; empty entries and
            // the literal "null" are kept, and weaponsLevel is not cleared here.
            if (car.weapons[i] != string.Empty && car.weapons[i] != "null")
            {
                car.weapons[i] = "-";
            }
        }

        //заполняю инфу об орудиях по слоту
        for (int i = 0; i < weapons.Count; i++)
        {
            if (weapons[i].carID == carID)
            {
                // A weapon copy assigned to this car must hold a slot within car.weapons, which
                // has four entries; the weapon id and its level are written at that index.
                car.weapons[weapons[i].slot] = weapons[i].weaponID;
                car.weaponsLevel[weapons[i].slot] = weapons[i].weaponLevel.ToString();
            }
        }

        if (isNeedSaveToDB)
            Service_AccountManager.instance.savePlayerData(false, true);
    }

    /// <summary>
    /// добавить данные машины
    /// </summary>
    /// <param name="carID"></param>
    /// <param name="level_"></param>
    public void addSettingsToCar(string carID, int level_, int craft = 0, bool isNeedSaveToDB = true)
    {
        //узнаю машину
        Car_Info car = getCarByID(carID);

        //добавляю данные
        if (car == null)
        {
            return;
        }

        // The cost to craft the next level scales with level: a default of 10 at level 3 gives
        // req_Craft 30.
        car.carLevel = level_;
        car.req_Craft = car.req_Craft_default * car.carLevel;

        //если есть данные кол-ва крафта - сохраняю
        if (craft != 0)
        {
            // A craft of 0 is read as "no data", so the existing craft value is kept and this
            // method cannot set craft to 0.
            car.craft = craft;
        }


        if (isNeedSaveToDB)
            Service_AccountManager.instance.savePlayerData(false, true);
    }

    /// <summary>
    /// установить орудие
    /// </summary>
    /// <param name="weaponID"></param>
    /// <param name="weaponCount"></param>
    /// <param name="slot"></param>
    public void addWeaponToCurrentCar(string weaponID, int weaponCount, int slot, bool isNeedSaveToDB = true)
    {
        //обновляю car
        carInfoCurr.weapons[slot] = weaponID;

        //обновляю weapons
        Weapon_Info weapon = getWeapon(weaponID, weaponCount);
        if (weapon != null)
        {
            // The car id comes from carInfoCurr.carItem.ItemId, and the copy is found by id and
            // copy number; if none matches, only the car's weapons array changes.
            weapon.carID = carInfoCurr.carItem.ItemId;
            weapon.slot = slot;
        }

        // The garage's current car setup is refreshed so the new weapon shows, and
        // temp_numSlot_Weapon is set back to -1.
        Service_Garage.instance.carCurrSetup.setup_Weapons();
        Service_Garage.instance.temp_numSlot_Weapon = -1;



        if (isNeedSaveToDB)
            Service_AccountManager.instance.savePlayerData(false, true, true);
    }

    /// <summary>
    /// добавить машину в слот 
    /// </summary>
    /// <param name="carID"></param>
    /// <param name="slot"></param>
    public void addCarToSlot(string carID, int slot, bool isNeedSaveToDB = true)
    {
        //запоминаю машину в слоте
        slots[slot] = carID;

        //у прежней машины слота убираю слот
        if (car_slots[slot].carID.Length > 1)
        {
            Car_Info previousCar = getCarByID(car_slots[slot].carID);
            previousCar.slot = -1;
        }

        car_slots[slot].carID = carID;

        //находим машину и записываем ей слот
        Car_Info carInfo = getCarByID(carID);
        // An id with no matching car still goes into slots and car_slots; only the car's own slot
        // field is skipped.
        if (carInfo != null)
        {
            carInfo.slot = slot;
        }

        Service_Garage.instance.temp_numSlot_Car = -1;

        if (isNeedSaveToDB)
            Service_AccountManager.instance.savePlayerData(false, false, false, true); //save slots
    }

    /// <summary>
    /// сделать машину текущей
    /// </summary>
    /// <param name="carID"></param>
    public void addCarToCurrent(string carID, bool isNeedSaveToDB = true)
    {
        // carInfoCurr becomes null when the id matches no car in either list.
        car_curr = carID;
        carInfoCurr = getCarByID(car_curr);

        //запоминаю слот
        for (int i = 0; i < slots.Length; i++)
        {
            // If the car sits in several slots, the last index wins; if it is in none,
            // slot_current keeps its old value.
            if (slots[i] == carID)
            {
                slot_current = i;
            }
        }

        if (isNeedSaveToDB)
            Service_AccountManager.instance.savePlayerData(false, false, false, true, true); //save slots | slot_current
    }

    /// <summary>
    /// добавить данные оружию
    /// </summary>
    /// <param name="weaponID"></param>
    /// <param name="carID"></param>
    /// <param name="slot_"></param>
    public void addSettingsToWeapon(string weaponID, int weaponCount, string carID, int slot_, int level_, int craft = 0, bool isNeedSaveToDB = true)
    {
        //обьявим стату на крефт
        craftsWeapons[weaponID] = craft;

        //узнаю орудие
        Weapon_Info weapon = getWeapon(weaponID, weaponCount);

        //добавляю данные
        if (weapon == null)
        {
            return;
        }

        weapon.weaponCount = weaponCount;
        weapon.carID = carID;
        weapon.slot = slot_;
        weapon.weaponLevel = level_;
        // Same level rule as cars: req_Craft is req_Craft_default times weaponLevel.
        weapon.req_Craft = weapon.req_Craft_default * weapon.weaponLevel;

        //если есть данные кол-ва крафта - сохраняю
        if (craft != 0)
        {
            weapon.craft = craft;
        }


        if (isNeedSaveToDB)
            Service_AccountManager.instance.savePlayerData(false, false, true);
    }


    //=================================== БАЗОВЫЕ СЛУЖЕБНЫЕ ДЕЙСТВИЯ В PLAYERDATA

    public Car_Info getCarByID(string carID)
    {
        //если есть в массиве cars
        for (int i = 0; i < cars.Count; i++)
        {
            // Returns the first working car with this id, else the first loaded record, else null;
            // the record returned is the list's own object, so edits to it change that list.
            if (cars[i].carID == carID)
            {
                return cars[i];
            }
        }

        //если нет, то ищем в playfab_cars
        for (int i = 0; i < cars_FromPlayfab.Count; i++)
        {
            if (cars_FromPlayfab[i].carID == carID)
            {
                return cars_FromPlayfab[i];
            }
        }

        return null;
    }

    public Weapon_Info getWeaponByID(string weaponID)
    {
        for (int i = 0; i < weapons.Count; i++)
        {
            // Returns the first copy with this id whatever its copy number; use getWeapon(id,
            // count) to reach a particular copy.
            if (weapons[i].weaponID == weaponID)
            {
                return weapons[i];
            }
        }

        for (int i = 0; i < weapons_FromPlayfab.Count; i++)
        {
            if (weapons_FromPlayfab[i].weaponID == weaponID)
            {
                return weapons_FromPlayfab[i];
            }
        }

        return null;
    }

    public Skin_Info getSkinByID(string skinID)
    {
        for (int i = 0; i < skins_Data.Count; i++)
        {
            if (skins_Data[i].skinID == skinID)
            {
                return skins_Data[i];
            }
        }

        return null;
    }

    public Avatar_Info getAvatarByID(string avatarID)
    {
        for (int i = 0; i < avatars_Data.Count; i++)
        {
            if (avatars_Data[i].avatarID == avatarID)
            {
                return avatars_Data[i];
            }
        }

        return null;
    }

    public Skin_Info getCurrSkin()
    {
        for (int i = 0; i < skins_Data.Count; i++)
        {
            // First skin in state 3 that belongs to the current car, or null when that car has
            // none installed.
            if (skins_Data[i].skinItem.carID == car_curr && skins_Data[i].skinState == 3)
            {
                return skins_Data[i];
            }
        }

        return null;
    }

    public Avatar_Info getCurrAvatar()
    {
        for (int i = 0; i < avatars_Data.Count; i++)
        {
            // First avatar in state 3, or null when none is set.
            if (avatars_Data[i].avatarState == 3)
            {
                return avatars_Data[i];
            }
        }

        return null;
    }

    public Quest_Info getQuestByID(string questID)
    {
        for (int i = 0; i < quests_Data.Count; i++)
        {
            if (quests_Data[i].questItem.id == questID)
            {
                return quests_Data[i];
            }
        }

        return null;
    }

    /// <summary>
    /// взять орудие по ид - пропускаю то, что выбрано
    /// </summary>
    /// <param name="weaponID"></param>
    /// <returns></returns>
    public Weapon_Info getWeaponByIDExceptSettings(string weaponID, int weaponCount)
    {
        for (int i = 0; i < weapons.Count; i++)
        {
            // Returns some other copy of the same weapon, the first whose copy number differs from
            // weaponCount, searching the working list before the loaded records.
            if (weapons[i].weaponID == weaponID && weapons[i].weaponCount != weaponCount)
            {
                return weapons[i];
            }
        }

        for (int i = 0; i < weapons_FromPlayfab.Count; i++)
        {
            if (weapons_FromPlayfab[i].weaponID == weaponID && weapons_FromPlayfab[i].weaponCount != weaponCount)
            {
                return weapons_FromPlayfab[i];
            }
        }

        return null;
    }

    public Weapon_Info getWeapon(string weaponID, string carID, int slot)
    {
        for (int i = 0; i < weapons.Count; i++)
        {
            // Finds the copy mounted on a given car at a given weapon index;
            // Car_Info.getDamageSummary uses it for each of its weapons.
            if (weapons[i].weaponID == weaponID && weapons[i].carID == carID && weapons[i].slot == slot)
            {
                return weapons[i];
            }
        }

        for (int i = 0; i < weapons_FromPlayfab.Count; i++)
        {
            if (weapons_FromPlayfab[i].weaponID == weaponID && weapons_FromPlayfab[i].carID == carID && weapons_FromPlayfab[i].slot == slot)
            {
                return weapons_FromPlayfab[i];
            }
        }

        return null;
    }

    public bool isSelectedCarByID(string carID)
    {
        for (int i = 0; i < cars.Count; i++)
        {
            // A car counts as selected while it sits in a garage slot; only the working list is
            // checked.
            if (cars[i].carID == carID && cars[i].slot != -1)
            {
                return true;
            }
        }
        return false;
    }

    public Weapon_Info getWeapon(string weaponID, int weaponCount)
    {
        for (int i = 0; i < weapons.Count; i++)
        {
            // Unlike the other weapon lookups, this one never falls back to weapons_FromPlayfab,
            // so during init it finds only copies already added by addWeapon.
            if (weapons[i].weaponID == weaponID && weapons[i].weaponCount == weaponCount)
            {
                return weapons[i];
            }
        }
        return null;
    }

    public int getWeaponCraft(string weaponID)
    {
        // Reading an unknown id adds it with 0, so this getter also changes craftsWeapons.
        if (!craftsWeapons.ContainsKey(weaponID))
        {
            craftsWeapons.Add(weaponID, 0);
        }
        return craftsWeapons[weaponID];
    }

    public bool isSelectedWeaponByID(string weaponID, int weaponCount)
    {
        for (int i = 0; i < weapons.Count; i++)
        {
            // A copy is selected when its slot is not -1, meaning it is mounted on some car.
            if (weapons[i].weaponID == weaponID && weapons[i].slot != -1 && weapons[i].weaponCount == weaponCount)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// взять кол-во орудий по ид
    /// </summary>
    /// <param name="weaponID"></param>
    /// <returns></returns>
    public int getCountWeaponByID(string weaponID)
    {
        int count = 0;

        // Counts copies in the working list only; addWeapon uses this count + 1 as the next copy
        // number.
        for (int i = 0; i < weapons.Count; i++)
        {
            if (weapons[i].weaponID == weaponID)
            {
                count++;
            }
        }
        return count;
    }

    //=================================== РЕДАКТИРОВАНИЕ ДАННЫХ

    public void changeWeaponCraft(string weaponID, int num)
    {
        // num may be negative; an unknown id starts from 0 before num is added.
        if (craftsWeapons.ContainsKey(weaponID))
        {
            craftsWeapons[weaponID] += num;
        }
        else
        {
            craftsWeapons.Add(weaponID, 0);
            craftsWeapons[weaponID] += num;
        }
    }

   
    //========cитема раскачки уровня
    public int getPlayerLevel(int exp = 0)
    {
        //определить уровень по входящему екпы
        if (exp == 0)
        {
            // An argument of 0 means "use the stored experience", so 0 cannot be passed as an
            // actual amount.
            exp = instance.stat[3];  //текущий
        }

        int result = 1; //игрок начинает с 1 уровня

        int currExp = exp;
      
        // Each table entry is the experience one level costs and is compared with a strict >; with
        // table [100, 200, 300], exp 100 stays level 1, while exp 250 leaves 150 after the first
        // entry and ends at level 2.
        for (int i = 0; i < Service_Balance.instance.levels_Exp.Length; i++)
        {
            if (currExp > Service_Balance.instance.levels_Exp[i])
            {
                currExp -= Service_Balance.instance.levels_Exp[i];
                result++;
            }
        }

        //остаток считаю по последнему уровню
        if (currExp > Service_Balance.instance.levels_Exp[Service_Balance.instance.levels_Exp.Length - 1])
        {
            do
            {
                currExp -= Service_Balance.instance.levels_Exp[Service_Balance.instance.levels_Exp.Length - 1];
                result += 1;
            } while (currExp > Service_Balance.instance.levels_Exp[Service_Balance.instance.levels_Exp.Length - 1]);
        }


        return result;
    }

    public int getLevelExp(int level)
    {
        // Level 1 or below costs 0; levels from 2 to table length - 2 read entry level - 2, and
        // any higher level reads the last entry, so with 5 entries level 3 gets entry 1 and level
        // 4 gets entry 4.
        if (level <= 1) return 0;

        int result = 0;
        if (level > Service_Balance.instance.levels_Exp.Length - 2)
        {
            result = Service_Balance.instance.levels_Exp[Service_Balance.instance.levels_Exp.Length - 1];
        }
        else
        {
            result = Service_Balance.instance.levels_Exp[level - 2];
        }

        return result;
    }

    /// <summary>
    /// Because getPlayerLevel compares with a strict &gt;, experience exactly equal to this sum
    /// still reads as the level below; with [100, 200], level 3 needs 300, but getPlayerLevel(300)
    /// gives 2 and 301 gives 3.
    /// </summary>
    public int getLevelAllExp(int level)
    {
        //1 уровень выдает 0 сумму
        if (level <= 1) return 0;
        level -= 1; //опыт всех уровней до этого

        int currEl = 0;
        int summEl = 0;
        // Sums the first min(level - 1, table length) entries, the exp of each level before this one.
        for (int i = 0; i < Service_Balance.instance.levels_Exp.Length; i++)
        {
            if (level > i)
            {
                currEl++;
                summEl += Service_Balance.instance.levels_Exp[i];
            }
        }

        // Levels above the table length are filled in by repeating the last entry. Example with
        // table [100, 200] and level 4: 100 + 200 from the table, then 200 more, for a total
        // of 500.
        if (currEl < level)
        {
            do
            {
                summEl += Service_Balance.instance.levels_Exp[Service_Balance.instance.levels_Exp.Length - 1];
                currEl++;
            } while (currEl < level);
        }

        return summEl;

    }

    public int getLevelSC(int level)
    {
        // The soft-currency reward reads entry level - 2 up to level table length - 2 and the
        // second-to-last entry above that; with 5 entries, level 3 gets entry 1 and level 4 or
        // higher gets entry 3, so the table needs at least two entries.
        if (level <= 1) return 0;

        int result = 0;

        if (level > Service_Balance.instance.levels_SC.Length - 2)
        {
            result = Service_Balance.instance.levels_SC[Service_Balance.instance.levels_SC.Length - 2];
        }
        else
        {
            result = Service_Balance.instance.levels_SC[level - 2];
        }

        return result;
    }

    public int getLevelGC(int level)
    {
        // Same mapping as getLevelSC, applied to the levels_GC table.
        if (level <= 1) return 0;

        int result = 0;

        if (level > Service_Balance.instance.levels_GC.Length - 2)
        {
            result = Service_Balance.instance.levels_GC[Service_Balance.instance.levels_GC.Length - 2];
        }
        else
        {
            result = Service_Balance.instance.levels_GC[level - 2];
        }

        return result;
    }

    /// <summary>
    /// проверяем, открывается ли уже какой-либо ящик
    /// </summary>
    /// <returns></returns>
    public bool isCrateOpenNowExcept(Crate_Info crateInfo)
    {
        for (int i = 0; i < crates_Data.Count; i++)
        {
            // crateState 3 marks a crate being opened; the passed crate is skipped by reference,
            // so only another entry in that state returns true.
            if (crates_Data[i].crateState == 3 && crates_Data[i] != crateInfo) //просмотр другого ящика
            {
                Debug.Log("другой ящик открывается " + crates_Data[i].crateState + ", "+ crateInfo.crateState + ", " + crates_Data[i].crateTime);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// добавляю num к кол-ву ящиков на складе
    /// </summary>
    /// <param name="crateID"></param>
    /// <param name="num"></param>
    public void addNumToCrate(string crateID, int num)
    {
        for (int i = 0; i < crates_Data.Count; i++)
        {
            if (crates_Data[i].crateID == crateID)
            {
                // Adds num to every entry with this id; an id with no entry is ignored and nothing
                // new is created.
                crates_Data[i].num += num;
            }
        }
    }

    public int getIDFromInventory(string itemID)
    {
        for (int i = 0; i < inventory.Count; i++)
        {
            // Index of the first match, or -1; the same index is valid in inventory_time.
            if (inventory[i] == itemID)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// получить самый последний предмет, который взяли
    /// то есть у которого наибольший inventory_time
    /// выдает просто любимое
    /// </summary>
    /// <returns></returns>
    public string getLikeCar()
    {
        // Only inventory entries that the car editor knows are candidates; the strict > keeps the
        // earlier index on equal times, and a time of -1 or less is never picked.
        int latestTime = -1; //начальное глобальное значение для сравнения
        int latestIndex = 0; //номер предмета с наибольшим inventory_time

        //если в истории есть предметы, ищем новый актив
        for (int i = 0; i < inventory_time.Count; i++)
        {
          
            // The loop runs over inventory_time but indexes inventory, so inventory must be at
            // least as long.
            if (Service_Editor_Cars.instance.getCarByID(inventory[i]) != null)
            {
                if (inventory_time[i] > latestTime)
                {
                    latestTime = inventory_time[i];
                    latestIndex = i;
                }
            }
        }

        if (latestTime == -1) return string.Empty; //в истории нет машин
        return Service_Editor_Cars.instance.getCarByID(inventory[latestIndex]).DisplayName;
    }

    public string getLikeWeapon()
    {
        // Same search as getLikeCar, with the weapon editor deciding which entries count.
        int latestTime = -1; //начальное глобальное значение для сравнения
        int latestIndex = 0; //номер предмета с наибольшим inventory_time

        //если в истории есть предметы, ищем новый актив
        for (int i = 0; i < inventory_time.Count; i++)
        {

            if (Service_Editor_Weapons.instance.getWeaponByID(inventory[i]) != null)
            {
                if (inventory_time[i] > latestTime)
                {
                    latestTime = inventory_time[i];
                    latestIndex = i;
                }
            }
        }

        if (latestTime == -1) return string.Empty; //в истории нет орудий
        return Service_Editor_Weapons.instance.getWeaponByID(inventory[latestIndex]).DisplayName;
    }
}

/// <summary>
/// One owned car as stored in both cars and cars_FromPlayfab; the stat properties read the editor
/// item and Service_Balance each time they are read.
/// </summary>
[System.Serializable]
/// <summary>
/// Вошедшая в игру машина
/// </summary>
public class Car_Info
{
    /// <summary>
    /// Refilled from Service_Editor_Cars by PriceUpgrade, Speed and Armor whenever it is null.
    /// </summary>
    public Service_Editor_Cars.Service_Editor_Cars_Item carItem;

    /// <summary>
    /// id машины, базируюсь на ней
    /// </summary>
    public string carID;

    /// <summary>
    /// id машины, которую показывает игроку
    /// </summary>
    public string viewID;

    /// <summary>
    /// номер текущего скина
    /// </summary>
    public string carSkin;

    /// <summary>
    /// установленные орудия
    /// </summary>
    public string[] weapons;
    /// <summary>
    /// Matches weapons by index and holds levels as strings, "0" for a slot that addWeaponsToCar
    /// has not filled.
    /// </summary>
    public string[] weaponsLevel;

    /// <summary>
    /// сколько необходимо крафта, чтобы собрать
    /// </summary>
    public int req_Craft;

    /// <summary>
    /// Base cost copied from the editor item; req_Craft is rebuilt as this value times carLevel.
    /// </summary>
    public int req_Craft_default;
    
    /// <summary>
    /// кол-во крафта
    /// </summary>
    public int craft;

    public bool isCrafted;

    public int carLevel = 1;

    /// <summary>
    /// -1 means the car is in no garage slot; addCarToSlot sets and clears it.
    /// </summary>
    public int slot = -1;

    /// <summary>
    /// выдает цену апгрейда
    /// </summary>
    public int PriceUpgrade
    {
        get
        {
            if (carItem == null)
            {
                carItem = Service_Editor_Cars.instance.getCarByID(carID);
            }
            // Base price times (1 + improve_Price × level), rounded; for example price 1000,
            // improve_Price 0.1 and level 2 give 1200.
            priceUpgrade = Mathf.RoundToInt(carItem.price_SC + carItem.price_SC * Service_Balance.instance.improve_Price * carLevel);
            return priceUpgrade;
        }
    }
    /// <summary>
    /// выдает скорость машины
    /// </summary>
    public float Speed
    {
        get
        {
            if (carItem == null)
            {
                carItem = Service_Editor_Cars.instance.getCarByID(carID);
            }
            // Same growth rule as the price, with improveCar_Speed and no rounding.
            speed = carItem.speed + carItem.speed * Service_Balance.instance.improveCar_Speed * carLevel;
            return speed;
        }
    }
    /// <summary>
    /// выдает здоровье машины
    /// </summary>
    public float Armor
    {
        get
        {
            if (carItem == null)
            {
                carItem = Service_Editor_Cars.instance.getCarByID(carID);
            }
            // Rounded to a whole number like the price, but returned as a float.
            armor = Mathf.RoundToInt(carItem.armor + carItem.armor * Service_Balance.instance.improveCar_Armor * carLevel);
            return armor;
        }
    }

    public string displayName;
    /// <summary>
    /// These only hold the last value computed by the matching property.
    /// </summary>
    private float speed;
    private float armor;
    private int priceUpgrade;

    public bool crafted()
    {
        //если для машины достаточно крафта, то сразу открываю машину
        if (!isCrafted && craft >= req_Craft)
        {
            craft -= req_Craft;
            isCrafted = true;
            carLevel = 1;

            return true;
        }
        else
        {
            return false;
        }
    }

    //добавить крафт на машину
    public bool addCraft()
    {
        // Changes only this object, with no save, and returns true in every case.
        craft += 1;
        return true;
    }

    public void addCraft(int num)
    {
        // The new total is also copied into every loaded record with this car id, so lookups that
        // fall back to cars_FromPlayfab see it, and then the car data is saved.
        craft += num;

        //обновляем в playfab car
        for (int i = 0; i < Service_PlayerData.instance.cars_FromPlayfab.Count; i++)
        {
            if (Service_PlayerData.instance.cars_FromPlayfab[i].carID == this.carID)
            {
                Service_PlayerData.instance.cars_FromPlayfab[i].craft = this.craft;
            }          
        }

        //обновляем в playFab car data
        Service_AccountManager.instance.savePlayerData(true, true);
    }

    public bool addLevel()
    {
        //если достаточно крафта, увеличиваю лвл машины
        if (craft >= req_Craft)
        {
            craft -= req_Craft;
            carLevel += 1;
            req_Craft = req_Craft_default * carLevel;
            Service_AccountManager.instance.savePlayerData(false, true);
            return true;
        }

        return false;
    }

    /// <summary>
    /// показывает, можно ли улучшить машину
    /// </summary>
    /// <returns></returns>
    public bool canUpgrade()
    {
        // Same test addLevel uses, without spending craft.
        return (craft >= req_Craft);
    }

    /// <summary>
    /// узнать урон всех орудий
    /// </summary>
    /// <returns></returns>
    public int getDamageSummary()
    {
        int damage = 0;
        for (int i = 0; i < weapons.Length; i++)
        {
            // Finds the copy mounted on this car at index i; a slot holding "-" or an id with no
            // matching copy adds nothing.
            Weapon_Info weaponInfo = Service_PlayerData.instance.getWeapon(weapons[i], carID, i);
            if (weaponInfo != null)
            {
                damage += weaponInfo.Damage;
            }
            
        }
        return damage;
    }

}

/// <summary>
/// One garage slot; init creates four, numbered 0 to 3.
/// </summary>
[System.Serializable]
/// <summary>
/// Слот машины игрока
/// </summary>
public class Car_Slot
{
    /// <summary>
    /// номер слота
    /// </summary>
    public int numSlot;

    /// <summary>
    /// Empty until a car is placed; addCarToSlot treats an id of one character or fewer as empty.
    /// </summary>
    public string carID = string.Empty;

}
