/*
 * Serves weapon definitions from the inspector through a static instance kept across scenes. It
 * offers lookup by id, filtering by exact level, random choice by type within a level band, and
 * fixed display labels for rarity, weapon type and aiming mode. The surviving instance sorts its
 * list by req_Level in Start, so later list order, and the fallback in
 * getRandomWeaponByTypeAndLevel, depend on Start having run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[SerializeField]
public class Service_Editor_Weapons : MonoBehaviour
{
    public static Service_Editor_Weapons instance;
    public List<Service_Editor_Weapons_Item> items = new List<Service_Editor_Weapons_Item>(1);
    // Use this for initialization
    void Start()
    {
        if (instance != null)
        {
            Destroy(this.gameObject);
            Destroy(this);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);
        // Sort uses CompareTo below, giving ascending req_Level. List.Sort is not stable, so
        // weapons sharing a level may change their relative order.
        items.Sort();
    }

    public Service_Editor_Weapons_Item getWeaponByID(string weaponID)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].ItemId == weaponID)
            {
                return items[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Exact equality: level 4 returns only weapons with req_Level 4, not lower ones.
    /// </summary>
    public List<Service_Editor_Weapons_Item> getAllWeaponsByLevel(int level)
    {
        List<Service_Editor_Weapons_Item> lst = new List<Service_Editor_Weapons_Item>();
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].req_Level == level)
            {
                lst.Add(items[i]);
            }
        }
        return lst;
    }

    /// <summary>
    /// level is a two-element band, exclusive below and inclusive above: {5, 10} selects req_Level
    /// 6 through 10 of the given weaponType. If the rounded value from
    /// Service_AccountManager.GetRandom falls outside the match list, the first weapon of the whole
    /// list is returned instead. After the sort in Start that weapon has the lowest req_Level, and
    /// it need not match the type or the band.
    /// </summary>
    public Service_Editor_Weapons_Item getRandomWeaponByTypeAndLevel(int weaponType_, int[] level)
    {
        List<Service_Editor_Weapons_Item> itms = new List<Service_Editor_Weapons_Item>();

        for (int i = 0; i < items.Count; i++)
        {
            if ((items[i].weaponType == weaponType_) && (items[i].req_Level > level[0]) && (items[i].req_Level <= level[1]))
            {
                itms.Add(items[i]);
            }
        }

        int rand = Mathf.RoundToInt(Service_AccountManager.GetRandom(itms.Count - 1));

        if ((rand >= 0) && (rand <= itms.Count - 1))
        {
            return itms[rand];
        }
        return items[0];
    }

    /// <summary>
    /// Codes 0 to 3 map to fixed labels; any other value gets a separate fallback label, as in
    /// getStringWeaponType.
    /// </summary>
    public string getStringRarity(int rarity)
    {
        switch (rarity)
        {
            case 0:
                return "ОБЫЧНОЕ";

            case 1:
                return "РЕДКОЕ";

            case 2:
                return "ЛЕГЕНДА";

            case 3:

                return "ЭПИЧНОЕ";

        }

        return "НЕИЗВЕСТНОЕ";
    }

    public string getStringWeaponType(int weaponType)
    {
        switch (weaponType)
        {
            case 0:
                return "ЛЕГКОЕ";

            case 1:
                return "СРЕДНЕЕ";

            case 2:

                return "ТЯЖЕЛОЕ";
        }

        return "НЕИЗВЕСТНОЕ";
    }

    public string getStringWeaponAim(bool isAim)
    {
        if (isAim)
        {
            return "АВТО";
        }
        else
        {
            return "РУЧНОЕ";
        }
    }

    [Serializable]
    public class Service_Editor_Weapons_Item : IComparable
    {
        public int state;
        public string ItemId;
        public string ItemClass;

        public int damage;
        public float rateFire;
        public int distance;
        public float reload;

        public int isAim;
        public int rarity;

        public int weaponType;
        public WeaponType weaponTypeExtend;

        public int req_Level;
        public int req_Craft;

        public string DisplayName;
        public string Description;

        public float price_SC;
        public float price_GC;

        public Sprite img_big;
        public Sprite img_small;

        /// <summary>
        /// Orders by req_Level; a null argument counts as smaller, so nulls sort first, and any
        /// object of another type throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
                return 1;

            Service_Editor_Weapons_Item otherItem = obj as Service_Editor_Weapons_Item;

            if (otherItem != null)
                return this.req_Level.CompareTo(otherItem.req_Level);
            else
                throw new ArgumentException("Object is not Service_Editor_Weapons_Item");
        }
    }
}
