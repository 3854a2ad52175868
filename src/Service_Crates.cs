/*
 * Builds the reward list for opening a crate and stores new crates in the player's slots.
 * getCrateItems resets the shared crateItems and numItems fields, adds each rarity's guaranteed
 * items, rolls the remaining count at random, then adds SC and GC amounts. tryAddItemToList merges
 * repeats into one entry and counts down numItems for every item added, so these calls must not
 * interleave.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Service_Crates : MonoBehaviour
{
    public static Service_Crates instance;
    public string crateID_forOpen;
    public int crateNum_forOpen;
    public GameObject crateCamera;
    public GameObject crateResp;
    private int numItems;
    private float rand;
    private List<Service_Editor_CrateItems_Item> crateItems;

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            Destroy(this);
            return;
        }
        instance = this;
        DontDestroyOnLoad(crateCamera);
        DontDestroyOnLoad(crateResp);
    }

    void Start()
    {
    }

    void Update()
    {
    }

    void OnLevelWasLoaded(int level)
    {
    }

    public void addCrate(string crateID, bool isNeedSaveStat)
    {
        Service_Editor_Crates.Service_Editor_Crates_Item crateItem = Service_Editor_Crates.instance.getItem(crateID);
        int emptySlotIndex = -1;
        // Scans every slot and keeps the last empty index; with no empty slot the crate is not
        // stored, but the save below still runs.
        for (int i = 0; i < Service_PlayerData.instance.crates_Data.Count; i++)
        {
            if (Service_PlayerData.instance.crates_Data[i].crateItem == null)
            {
                emptySlotIndex = i;
            }
        }
        if (emptySlotIndex != -1)
        {
            Service_PlayerData.instance.crates_Data[emptySlotIndex].addCrate(crateItem);
        }
        Service_AccountManager.instance.savePlayerData(false, false, false, false, false, true, isNeedSaveStat, false, false, false);
    }

    public List<Service_Editor_CrateItems_Item> getCrateItems(string crateID)
    {
        crateItems = new List<Service_Editor_CrateItems_Item>();
        Service_Editor_Crates.Service_Editor_Crates_Item crate = Service_Editor_Crates.instance.getItem(crateID);
        numItems = crate.numItems;
        int level = Service_PlayerData.instance.getPlayerLevel(0);

        addGarantItem(crate.garant_Normal, CrateItem_Rarity.Normal, level);
        addGarantItem(crate.garant_Rare, CrateItem_Rarity.Rare, level);
        addGarantItem(crate.garant_Legend, CrateItem_Rarity.Legend, level);
        addGarantItem(crate.garant_Epic, CrateItem_Rarity.Epic, level);

        // numItems has already been reduced by each guaranteed item, so the random rolls fill only
        // what remains: a crate with numItems 5 and 2 guaranteed items gets 3 rolls.
        addNonGarantItem(crate, level);

        Service_Editor_CrateItems_Item newItem = Service_Editor_CrateItems.instance.getRandomMoney(crate.SC_Min, crate.SC_Max, CrateItem_Type.SC);
        // Currency is added only for a positive amount and comes after the rolls, so it does not
        // change their count.
        if (newItem.num > 0)
        {
            tryAddItemToList(newItem);
        }
        newItem = Service_Editor_CrateItems.instance.getRandomMoney(crate.GC_Min, crate.GC_Max, CrateItem_Type.GC);
        if (newItem.num > 0)
        {
            tryAddItemToList(newItem);
        }

        return crateItems;
    }

    private void tryAddItemToList(Service_Editor_CrateItems_Item item)
    {
        if (item == null)
        {
            return;
        }
        // A repeat item bumps num on the entry with the same id instead of adding a second entry;
        // both branches spend one of numItems.
        if (crateItems.Contains(item))
        {
            modifySimilarItem(item.id);
            numItems--;
        }
        else
        {
            // Non-currency items start at one piece; currency keeps its rolled amount in num.
            if (item.typeReward != CrateItem_Type.GC && item.typeReward != CrateItem_Type.SC)
            {
                item.num = 1;
            }
            crateItems.Add(item);
            numItems--;
        }
    }

    private void modifySimilarItem(string itemID)
    {
        for (int i = 0; i < crateItems.Count; i++)
        {
            if (crateItems[i].id == itemID)
            {
                crateItems[i].num++;
            }
        }
    }

    private void addGarantItem(int numGarantItem, CrateItem_Rarity rarity, int level)
    {
        for (int i = 0; i < numGarantItem; i++)
        {
            tryAddItemToList(Service_Editor_CrateItems.instance.getItemByRarity(rarity, level));
        }
    }

    private void addNonGarantItem(Service_Editor_Crates.Service_Editor_Crates_Item crate, int level)
    {
        // n copies numItems at loop start because each tryAddItemToList call decrements the field.
        for (int i = 0, n = numItems; i < n; i++)
        {
            // The roll covers 0 to 110, and each roll picks one rarity only when the thresholds
            // fall Normal > Rare > Legend > Epic. For example, thresholds 100, 40, 10 and 2 give
            // Rare for 25, Epic for 1, and nothing above 100.
            rand = UnityEngine.Random.Range(0f, 110f);
            if (rand <= crate.chance_Normal && rand > crate.chance_Rare)
            {
                tryAddItemToList(Service_Editor_CrateItems.instance.getItemByRarity(CrateItem_Rarity.Normal, level));
            }
            if (rand <= crate.chance_Rare && rand > crate.chance_Legend)
            {
                tryAddItemToList(Service_Editor_CrateItems.instance.getItemByRarity(CrateItem_Rarity.Rare, level));
            }
            if (rand <= crate.chance_Legend && rand > crate.chance_Epic)
            {
                tryAddItemToList(Service_Editor_CrateItems.instance.getItemByRarity(CrateItem_Rarity.Legend, level));
            }
            if (rand <= crate.chance_Epic)
            {
                tryAddItemToList(Service_Editor_CrateItems.instance.getItemByRarity(CrateItem_Rarity.Epic, level));
            }
        }
    }

    private float getRandom(float range)
    {
        return UnityEngine.Random.Range(0f, range);
    }
}
