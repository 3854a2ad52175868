/*
 * Keeps the signed-in player's account as an Account record, stored as JSON in PlayerPrefs, and
 * moves it between that record and Service_PlayerData. login reads or creates the record and
 * writes it at once. If any catalog singleton is still missing, Update keeps checking each frame
 * and runs loadPlayerData once isReady holds, so stored IDs are resolved only when the catalogs
 * exist. Saving goes the other way: savePlayerData always copies SC and GC and, per flag, rebuilds
 * record lists from Service_PlayerData before write. timeCurrent is the shared millisecond clock
 * that crate timers and getTimeText compare against.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Аккаунт игрока: вход, деньги, сохранение данных, время.
/// Сервера аккаунтов нет: аккаунты хранятся локально в PlayerPrefs и заменяют его
/// (ключ "account_" + имя, значение - запись Account в JSON, с паролем).
/// Новый аккаунт - копия newAccount, которую сцена заполняет из data/new_account.json.
/// </summary>
public class Service_AccountManager : MonoBehaviour
{
    /// <summary>
    /// Singleton that survives scene loads; Awake keeps the first instance and destroys any later
    /// copy.
    /// </summary>
    public static Service_AccountManager instance;

    public string currVersion = "1.0";
    public bool isIgnoreVersion;
    public bool isInit;
    public bool isNewLevel;

    //награды боя, которые еще не добавлены
    public int forAdd_exp;
    /// <summary>
    /// Paired with forAdd_exp: saveBattleStat_ForAdd adds these on top of the battle's own numbers
    /// and then sets all three back to 0.
    /// </summary>
    public int forAdd_SC;
    public int forAdd_GC;

    /// <summary>
    /// данные нового аккаунта
    /// </summary>
    public Account newAccount = new Account();

    /// <summary>
    /// Null until login succeeds; savePlayerData returns without doing anything while it is null.
    /// </summary>
    private Account account; //вошедший аккаунт
    /// <summary>
    /// Key of the signed-in record, "account_" + username; write stores the record under it.
    /// </summary>
    private string accountKey;
    /// <summary>
    /// True when login has accepted an account but the catalogs were not ready yet; Update then
    /// finishes the load.
    /// </summary>
    private bool isWaitInit;

    /// <summary>
    /// Время в мс. Игровое время движка идет кадрами: это реальное время на старте плюс игровое время.
    /// Если часы движка начались заново (новый запуск сцен), время продолжается с того места, где было.
    /// </summary>
    public static long timeCurrent
    {
        // The getter changes static state: every read stores the engine time it saw in
        // timeLastGame.
        get
        {
            double game = Time.time * 1000.0;
            // A smaller engine time than the last read means the engine clock restarted. Example:
            // timeStart T, last read at Time.time 120 s (game 120000), then a read at 0.5 s:
            // timeStart becomes T + 120000 and the result is T + 120500, so time keeps increasing.
            if (game < timeLastGame)
            {
                timeStart += (long)timeLastGame;
            }
            timeLastGame = game;
            return timeStart + (long)game;
        }
    }
    /// <summary>
    /// Real Unix time in ms, taken once when the statics are set up; after that the value advances
    /// by engine time, not by the system clock.
    /// </summary>
    private static long timeStart = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    private static double timeLastGame;

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            Destroy(this);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        //каталоги ставят instance в Start: данные игрока заполняю, когда они готовы
        if (isWaitInit && isReady())
        {
            // Cleared before loading so the load runs only once.
            isWaitInit = false;
            loadPlayerData();
        }
    }

    /// <summary>
    /// A newly loaded scene can contain the login panel again; once signed in, it is hidden in
    /// every scene.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (isInit)
        {
            hideLogin();
        }
    }

    //=================================== ВХОД

    /// <summary>
    /// Первый вход с именем создает аккаунт и запоминает пароль, следующий - проверяет пароль.
    /// </summary>
    public void login(string username, string password)
    {
        // A second login while one is finished or waiting for the catalogs is ignored.
        if (isInit || isWaitInit)
        {
            return;
        }
        if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
        {
            UI_Func_Controller.instance.viewAlert("Введите имя и пароль!", 3f);
            return;
        }

        // Each username has its own PlayerPrefs entry, so the first login with a name always
        // creates a new account.
        string key = "account_" + username;
        Account acc;
        if (PlayerPrefs.HasKey(key))
        {
            // The stored record replaces everything; the password is compared as a plain string
            // and a mismatch stops the login without changing account.
            acc = JsonUtility.FromJson<Account>(PlayerPrefs.GetString(key));
            if (acc.password != password)
            {
                UI_Func_Controller.instance.viewAlert("Неверный пароль!", 3f);
                return;
            }
        }
        else
        {
            // A JSON round trip makes a deep copy, so the new account shares no lists or arrays
            // with the newAccount template used for later accounts.
            acc = JsonUtility.FromJson<Account>(JsonUtility.ToJson(newAccount));
            acc.password = password;
            // 16 random characters from a-z and 0-9.
            acc.playfabID = RandomString(16);
            acc.displayName = username;
        }

        account = acc;
        accountKey = key;
        Service_PlayerData.instance.userName = username;
        // Written before the data is loaded, so a new account exists in PlayerPrefs even if the
        // catalogs are not ready yet.
        write();

        if (isReady())
        {
            loadPlayerData();
        }
        else
        {
            isWaitInit = true;
        }
    }

    bool isReady()
    {
        // True only when all eleven singletons are set.
        return Service_PlayerData.instance && Service_Balance.instance && Service_Garage.instance
            && Service_Editor_Cars.instance && Service_Editor_Weapons.instance && Service_Editor_Skins.instance
            && Service_Editor_Avatars.instance && Service_Editor_Quests.instance && Service_Editor_Crates.instance
            && Service_Editor_CrateItems.instance && Service_Editor_Slots.instance;
    }

    /// <summary>
    /// переношу аккаунт в Service_PlayerData и инициализирую
    /// </summary>
    void loadPlayerData()
    {
        Service_PlayerData pd = Service_PlayerData.instance;
        pd.playfabID = account.playfabID;
        pd.displayName = account.displayName;
        pd.GC = account.GC;
        pd.SC = account.SC;
        pd.CC = account.CC;
        // Arrays are cloned and lists copied, so changes in Service_PlayerData reach the record
        // only through savePlayerData.
        pd.stat = (int[])account.stat.Clone();

        pd.inventory = new List<string>(account.inventory);
        pd.inventory_time = new List<int>(account.inventory_time);
        pd.slots = (string[])account.slots.Clone();
        pd.slot_current = account.slot_current;

        // cars and craftsWeapons start empty here; the stored cars and weapons go to the
        // _FromPlayfab lists, and pd.init runs after all lists are filled.
        pd.cars = new List<Car_Info>();
        pd.craftsWeapons = new Dictionary<string, int>();
        pd.cars_FromPlayfab = new List<Car_Info>();
        for (int i = 0; i < account.cars_FromPlayfab.Count; i++)
        {
            CarRec r = account.cars_FromPlayfab[i];
            Service_Editor_Cars.Service_Editor_Cars_Item item = Service_Editor_Cars.instance.getCarByID(r.carID);
            // A record whose ID the catalog does not know is dropped and does not reach
            // Service_PlayerData; the same applies to weapons, skins, avatars and quests below.
            if (item != null)
            {
                Car_Info car = new Car_Info();
                car.carItem = item;
                car.carID = r.carID;
                car.carLevel = r.carLevel;
                car.craft = r.craft;
                pd.cars_FromPlayfab.Add(car);
            }
        }

        pd.weapons_FromPlayfab = new List<Weapon_Info>();
        for (int i = 0; i < account.weapons_FromPlayfab.Count; i++)
        {
            WeaponRec r = account.weapons_FromPlayfab[i];
            Service_Editor_Weapons.Service_Editor_Weapons_Item item = Service_Editor_Weapons.instance.getWeaponByID(r.weaponID);
            if (item != null)
            {
                Weapon_Info weapon = new Weapon_Info();
                weapon.weaponItem = item;
                weapon.weaponID = r.weaponID;
                weapon.weaponCount = r.weaponCount;
                weapon.carID = r.carID;
                weapon.slot = r.slot;
                weapon.weaponLevel = r.weaponLevel;
                weapon.craft = r.craft;
                pd.weapons_FromPlayfab.Add(weapon);
            }
        }

        pd.skins_Data = new List<Skin_Info>();
        for (int i = 0; i < account.skins_Data.Count; i++)
        {
            Service_Editor_Skins.Service_Editor_Skins_Item item = Service_Editor_Skins.instance.getItem(account.skins_Data[i].id);
            if (item != null)
            {
                Skin_Info skin = new Skin_Info();
                skin.skinItem = item;
                // The skin ID is taken from the catalog item, not from the record.
                skin.skinID = item.skinID;
                skin.skinState = account.skins_Data[i].state;
                pd.skins_Data.Add(skin);
            }
        }

        pd.avatars_Data = new List<Avatar_Info>();
        for (int i = 0; i < account.avatars_Data.Count; i++)
        {
            Service_Editor_Avatars.Service_Editor_Avatars_Item item = Service_Editor_Avatars.instance.getItem(account.avatars_Data[i].id);
            if (item != null)
            {
                Avatar_Info avatar = new Avatar_Info();
                avatar.avatarItem = item;
                avatar.avatarID = item.id;
                avatar.avatarState = account.avatars_Data[i].state;
                pd.avatars_Data.Add(avatar);
            }
        }

        pd.questsTime = account.questsTime;
        pd.quests_Data = new List<Quest_Info>();
        for (int i = 0; i < account.quests_Data.Count; i++)
        {
            QuestRec r = account.quests_Data[i];
            Service_Editor_Quests.Service_Editor_Quests_Item item = Service_Editor_Quests.instance.getItem(r.id);
            if (item != null)
            {
                Quest_Info quest = new Quest_Info();
                quest.questItem = item;
                quest.count_Curr = r.count_Curr;
                quest.count_CurrMax = r.count_CurrMax;
                quest.isWasRewarded = r.isWasRewarded;
                pd.quests_Data.Add(quest);
            }
        }

        pd.crates_Data = new List<Crate_Info>();
        for (int i = 0; i < account.crates_Data.Count; i++)
        {
            CrateRec r = account.crates_Data[i];
            // Unlike the other lists, every crate record makes a slot: an empty or unknown ID
            // leaves a blank Crate_Info (crateItem null, state 0), so the number and order of
            // slots are kept.
            Crate_Info crate = new Crate_Info();
            crate.crateItem = Service_Editor_Crates.instance.getItem(r.crateID);
            if (crate.crateItem != null)
            {
                crate.crateID = r.crateID;
                crate.crateState = r.crateState;
                crate.crateTime = r.crateTime;
                crate.num = r.num;
            }
            pd.crates_Data.Add(crate);
        }

        pd.init();

        // A new account, or one whose stored quests are all unknown to the catalog, gets a fresh
        // set of quests.
        if (pd.quests_Data.Count == 0)
        {
            pd.generateQuests(true, true);
        }

        // Set before hiding the login, so OnLevelWasLoaded also hides it in later scenes.
        isInit = true;
        hideLogin();
        updateHeader();
    }

    void hideLogin()
    {
        UI_Vis_Login loginPanel = FindObjectOfType<UI_Vis_Login>();
        if (loginPanel)
        {
            loginPanel.gameObject.SetActive(false);
        }
    }

    void updateHeader()
    {
        if (UI_Vis_Header.instance)
        {
            UI_Vis_Header.instance.updateInfo();
        }
    }

    void write()
    {
        // The whole record is serialized again on every write, and PlayerPrefs.Save flushes it to
        // storage.
        PlayerPrefs.SetString(accountKey, JsonUtility.ToJson(account));
        PlayerPrefs.Save();
    }

    //=================================== СОХРАНЕНИЕ

    /// <summary>
    /// Сохраняет деньги и отмеченные части данных игрока: инвентарь, машины, орудия, слоты, текущий слот,
    /// ящики, статистика (и имя), скины, аватарки, квесты.
    /// </summary>
    public void savePlayerData(bool isInventory = false, bool isCars = false, bool isWeapons = false, bool isSlots = false, bool isSlotCurrent = false,
        bool isCrates = false, bool isStat = false, bool isSkins = false, bool isAvatars = false, bool isQuests = false)
    {
        if (account == null)
        {
            return;
        }
        Service_PlayerData pd = Service_PlayerData.instance;
        // Money is copied on every save, whatever flags are passed.
        account.SC = pd.SC;
        account.GC = pd.GC;

        if (isInventory)
        {
            //собранные машины и орудия попадают в инвентарь (по нему init восстанавливает isCrafted)
            for (int i = 0; i < pd.cars.Count; i++)
            {
                if (pd.cars[i].isCrafted)
                {
                    addToInventory(pd.cars[i].carID);
                }
            }
            for (int i = 0; i < pd.weapons.Count; i++)
            {
                if (pd.weapons[i].isCrafted)
                {
                    addToInventory(pd.weapons[i].weaponID);
                }
            }
            // Both lists are copied together so the inventory and its time list stay the same
            // length.
            account.inventory = new List<string>(pd.inventory);
            account.inventory_time = new List<int>(pd.inventory_time);
        }

        if (isCars)
        {
            account.cars_FromPlayfab = new List<CarRec>();
            for (int i = 0; i < pd.cars.Count; i++)
            {
                CarRec r = new CarRec();
                r.carID = pd.cars[i].carID;
                r.carLevel = pd.cars[i].carLevel;
                r.craft = pd.cars[i].craft;
                account.cars_FromPlayfab.Add(r);
            }
        }

        if (isWeapons)
        {
            account.weapons_FromPlayfab = new List<WeaponRec>();
            for (int i = 0; i < pd.weapons.Count; i++)
            {
                WeaponRec r = new WeaponRec();
                r.weaponID = pd.weapons[i].weaponID;
                r.weaponCount = pd.weapons[i].weaponCount;
                r.carID = pd.weapons[i].carID;
                r.slot = pd.weapons[i].slot;
                r.weaponLevel = pd.weapons[i].weaponLevel;
                r.craft = pd.getWeaponCraft(r.weaponID); //общие чертежи в каждой копии
                account.weapons_FromPlayfab.Add(r);
            }
        }

        if (isSlots)
        {
            account.slots = (string[])pd.slots.Clone();
        }

        if (isSlotCurrent)
        {
            account.slot_current = pd.slot_current;
        }

        if (isCrates)
        {
            account.crates_Data = new List<CrateRec>();
            for (int i = 0; i < pd.crates_Data.Count; i++)
            {
                CrateRec r = new CrateRec();
                // An empty slot is saved with ID "", which loadPlayerData turns back into an empty
                // slot in the same place.
                r.crateID = pd.crates_Data[i].crateItem != null ? pd.crates_Data[i].crateID : string.Empty;
                r.crateState = pd.crates_Data[i].crateState;
                r.crateTime = pd.crates_Data[i].crateTime;
                r.num = pd.crates_Data[i].num;
                account.crates_Data.Add(r);
            }
        }

        if (isStat)
        {
            account.stat = (int[])pd.stat.Clone();
            // The display name is saved together with the stats.
            account.displayName = pd.displayName;
        }

        if (isSkins)
        {
            account.skins_Data = new List<ItemRec>();
            for (int i = 0; i < pd.skins_Data.Count; i++)
            {
                account.skins_Data.Add(new ItemRec(pd.skins_Data[i].skinID, pd.skins_Data[i].skinState));
            }
        }

        if (isAvatars)
        {
            account.avatars_Data = new List<ItemRec>();
            for (int i = 0; i < pd.avatars_Data.Count; i++)
            {
                account.avatars_Data.Add(new ItemRec(pd.avatars_Data[i].avatarID, pd.avatars_Data[i].avatarState));
            }
        }

        if (isQuests)
        {
            account.questsTime = pd.questsTime;
            account.quests_Data = new List<QuestRec>();
            for (int i = 0; i < pd.quests_Data.Count; i++)
            {
                QuestRec r = new QuestRec();
                r.id = pd.quests_Data[i].questItem.id;
                r.count_Curr = pd.quests_Data[i].count_Curr;
                r.count_CurrMax = pd.quests_Data[i].count_CurrMax;
                r.isWasRewarded = pd.quests_Data[i].isWasRewarded;
                account.quests_Data.Add(r);
            }
        }

        write();
    }

    void addToInventory(string itemID)
    {
        // An ID is added once, with a time of 0, so inventory and inventory_time grow together and
        // an item's index is the same in both.
        if (Service_PlayerData.instance.getIDFromInventory(itemID) == -1)
        {
            Service_PlayerData.instance.inventory.Add(itemID);
            Service_PlayerData.instance.inventory_time.Add(0);
        }
    }

    /// <summary>
    /// Итоги боя: деньги (и награда за уровень), опыт (и очки боя forAdd_exp), время, убийства, смерти, время использования
    /// предметов (номер в inventory, секунды), прогресс квестов, +1 боевым ящикам (numValMax > 0).
    /// isWin (0 поражение, 1 победа, 2 ничья): победа кладет случайный ящик каталога в пустой слот (addCrate сохраняет ящики и статистику).
    /// </summary>
    public void saveBattleStat_ForAdd(int isWin, int money, int exp, int time, int kills, int deads, List<KeyValuePair<int, int>> inventoryTime)
    {
        Service_PlayerData pd = Service_PlayerData.instance;
        pd.SC += money + forAdd_SC;
        pd.GC += forAdd_GC;
        // stat[3] to stat[6] hold exp, battle time, kills and deaths.
        pd.stat[3] += exp + forAdd_exp;
        pd.stat[4] += time;
        pd.stat[5] += kills;
        pd.stat[6] += deads;
        for (int i = 0; i < inventoryTime.Count; i++)
        {
            // Indices outside inventory_time are skipped.
            if (inventoryTime[i].Key >= 0 && inventoryTime[i].Key < pd.inventory_time.Count)
            {
                pd.inventory_time[inventoryTime[i].Key] += inventoryTime[i].Value;
            }
        }

        forAdd_exp = 0;
        forAdd_SC = 0;
        forAdd_GC = 0;

        // Every crate that collects battles (numValMax > 0) gets +1 after each battle, whatever
        // the result.
        List<Service_Editor_Crates.Service_Editor_Crates_Item> crates = Service_Editor_Crates.instance.items;
        for (int i = 0; i < crates.Count; i++)
        {
            if (crates[i].numValMax > 0)
            {
                pd.addNumToCrate(crates[i].id, 1);
            }
        }
        if (isWin == 1)
        {
            // The crate is chosen evenly from the whole catalog, battle crates included; the int
            // Random.Range excludes its upper bound, so the index stays below crates.Count.
            Service_Crates.instance.addCrate(crates[UnityEngine.Random.Range(0, crates.Count)].id, true);
        }

        // Inventory and quests are always saved here; crates and stats only on a loss or draw,
        // since on a win addCrate saves them.
        savePlayerData(true, false, false, false, false, isWin != 1, isWin != 1, false, false, true);
        updateHeader();
    }

    //=================================== ДЕНЬГИ

    /// <summary>
    /// потратить amount валюты "SC" или "GC"; false и ничего не меняется, если не хватает
    /// </summary>
    public bool subVC(int amount, string type)
    {
        Service_PlayerData pd = Service_PlayerData.instance;
        // Any type other than "SC" or "GC" returns false without spending anything.
        if (type == "SC" && pd.SC >= amount)
        {
            pd.SC -= amount;
        }
        else if (type == "GC" && pd.GC >= amount)
        {
            pd.GC -= amount;
        }
        else
        {
            return false;
        }
        saveMoney();
        return true;
    }

    public void addVC(int amount, string type)
    {
        // Unknown types are ignored by add, but the save still runs.
        add(amount, type);
        saveMoney();
    }

    public void addVCs(int amount1, string type1, int amount2, string type2)
    {
        add(amount1, type1);
        add(amount2, type2);
        saveMoney();
    }

    /// <summary>
    /// другие типы награды ("") не добавляются
    /// </summary>
    void add(int amount, string type)
    {
        if (type == "SC")
        {
            Service_PlayerData.instance.SC += amount;
        }
        if (type == "GC")
        {
            Service_PlayerData.instance.GC += amount;
        }
    }

    void saveMoney()
    {
        // With every flag false, only SC and GC are copied into the record before it is written.
        savePlayerData();
        updateHeader();
    }

    public void changeDisplayName(string name)
    {
        Service_PlayerData.instance.displayName = name;
        // Written straight into the record, so only the name changes; other data in
        // Service_PlayerData is not copied here.
        account.displayName = name;
        write();
        UI_Vis_Profile.instance.afterChangedName();
    }

    //=================================== СЛУЖЕБНОЕ

    /// <summary>
    /// оставшееся время до time (мс) текстом, "-" если уже прошло. Второй аргумент у всех вызовов false и не меняет текст.
    /// </summary>
    public static string getTimeText(long time, bool b)
    {
        // Example: 3725400 ms left gives sec = (3725400 + 999) / 1000 = 3726, so h 1, m 2, s 6 and
        // the text "1ч. 2м."; seconds round up, so 1 ms left shows "1с.".
        long left = time - timeCurrent;
        if (left <= 0)
        {
            return "-";
        }
        long sec = (left + 999) / 1000;
        long h = sec / 3600;
        long m = sec % 3600 / 60;
        long s = sec % 60;
        if (h > 0)
        {
            return h + "ч. " + m + "м.";
        }
        if (m > 0)
        {
            return m + "м. " + s + "с.";
        }
        return s + "с.";
    }

    /// <summary>
    /// случайное число от 0 до max (включительно)
    /// </summary>
    public static float GetRandom(float max)
    {
        return UnityEngine.Random.Range(0f, max);
    }

    public string RandomString(int length)
    {
        const string chars = "abcdefghijklmnopqrstuvwxyz0123456789";
        char[] result = new char[length];
        for (int i = 0; i < length; i++)
        {
            // The int Random.Range excludes chars.Length, so every index is a valid character.
            result[i] = chars[UnityEngine.Random.Range(0, chars.Length)];
        }
        return new string(result);
    }

    //=================================== ЗАПИСЬ АККАУНТА

    /// <summary>
    /// Аккаунт как он хранится (и формат data/new_account.json). Имена полей - как в Service_PlayerData.
    /// </summary>
    [Serializable]
    public class Account
    {
        public string password;
        public string playfabID;
        public string displayName;
        public int GC;
        public int SC;
        public int CC;
        /// <summary>
        /// Eight counters; saveBattleStat_ForAdd adds to indices 3 to 6.
        /// </summary>
        public int[] stat = new int[8];
        public List<string> inventory = new List<string>();
        public List<int> inventory_time = new List<int>();
        /// <summary>
        /// Four slots, each starting as "-".
        /// </summary>
        public string[] slots = new string[] { "-", "-", "-", "-" };
        public int slot_current;
        public List<CarRec> cars_FromPlayfab = new List<CarRec>();
        public List<WeaponRec> weapons_FromPlayfab = new List<WeaponRec>();
        public List<ItemRec> skins_Data = new List<ItemRec>();
        public List<ItemRec> avatars_Data = new List<ItemRec>();
        public long questsTime;
        public List<QuestRec> quests_Data = new List<QuestRec>();
        /// <summary>
        /// One record per crate slot, empty slots included.
        /// </summary>
        public List<CrateRec> crates_Data = new List<CrateRec>();
    }

    [Serializable]
    public class CarRec
    {
        public string carID;
        public int carLevel = 1;
        public int craft;
    }

    [Serializable]
    public class WeaponRec
    {
        public string weaponID;
        public int weaponCount = 1;
        public string carID = string.Empty;
        public int slot = -1;
        public int weaponLevel = 1;
        public int craft;
    }

    /// <summary>
    /// скин или аватарка: id и состояние (2 получен, 3 установлен)
    /// </summary>
    [Serializable]
    public class ItemRec
    {
        public string id;
        public int state;

        /// <summary>
        /// Declaring the two-argument constructor removes the implicit default one, so it is
        /// written out to keep new ItemRec() available.
        /// </summary>
        public ItemRec() { }

        public ItemRec(string id_, int state_)
        {
            id = id_;
            state = state_;
        }
    }

    [Serializable]
    public class QuestRec
    {
        public string id;
        public int count_Curr;
        public int count_CurrMax;
        public bool isWasRewarded;
    }

    /// <summary>
    /// слот ящика; crateID "" - пустой слот
    /// </summary>
    [Serializable]
    public class CrateRec
    {
        public string crateID = string.Empty;
        public int crateState;
        public long crateTime;
        public int num;
    }
}
