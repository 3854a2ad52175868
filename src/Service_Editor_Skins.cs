/*
 * Stores car skin definitions from the inspector behind a static instance kept across scenes. It
 * answers three queries: by skin id, a random skin for one car, and all skins whose required level
 * equals a given value. Only the first instance to start keeps itself; later ones destroy their
 * GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Service_Editor_Skins : MonoBehaviour
{
    public static Service_Editor_Skins instance;
    public List<Service_Editor_Skins_Item> items = new List<Service_Editor_Skins_Item>(1);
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
    }

    /// <summary>
    /// Compares the argument against skinID, not carID; the first match wins, and null is returned
    /// if none match.
    /// </summary>
    public Service_Editor_Skins_Item getItem(string id)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].skinID == id)
            {
                return items[i];
            }
        }

        return null;
    }

    /// <summary>
    /// level is not used; skins are filtered by carID only.
    /// </summary>
    public Service_Editor_Skins_Item getRandSkinByCar(string carID, int level)
    {
        List<Service_Editor_Skins_Item> itms = new List<Service_Editor_Skins_Item>();

        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].carID == carID)
            {
                itms.Add(items[i]);
            }
        }

        // The value from Service_AccountManager.GetRandom is rounded to an index. Anything outside
        // 0 to Count - 1 falls through to the first matching skin, so at least one skin must exist
        // for carID.
        int rand_ = Mathf.RoundToInt(Service_AccountManager.GetRandom(itms.Count - 1));

        if ((rand_ >= 0) && (rand_ <= itms.Count - 1))
        {
            return itms[rand_];
        }

        return itms[0];
    }

    public List<Service_Editor_Skins_Item> getAllSkinsByLevel(int level)
    {
        List<Service_Editor_Skins_Item> lst = new List<Service_Editor_Skins_Item>();

        for (int i = 0; i < items.Count; i++)
        {
            // Exact match: level 3 returns only skins with req_level 3, not lower ones.
            if (items[i].req_level == level)
            {
                lst.Add(items[i]);
            }
        }

        return lst;
    }

    [Serializable]
    public class Service_Editor_Skins_Item
    {
        public string skinID;
        public string carID;
        public string displayName;
        public int req_level;

        public Texture2D skin;
        public Sprite icon;
        public float hp;
        public float damage;
        public float speed;
    }
}
