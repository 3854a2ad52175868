/*
 * Holds crate definitions edited in the Unity inspector and exposes them through a static instance
 * that survives scene loads, with lookup by exact id. Only the first component to reach Start
 * registers itself; any later one destroys its own GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Service_Editor_Crates : MonoBehaviour
{
    public static Service_Editor_Crates instance;
    public List<Service_Editor_Crates_Item> items = new List<Service_Editor_Crates_Item>(1);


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
    /// Linear scan in list order, so with duplicate ids the first entry wins; returns null when
    /// nothing matches.
    /// </summary>
    public Service_Editor_Crates_Item getItem(string id)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].id == id)
            {
                return items[i];
            }
        }

        return null;
    }

    [Serializable]
    public class Service_Editor_Crates_Item
    {
        public string id;
        public string displayName;

        public int price_GC;

        public Texture2D skin;
		public Sprite icon;
        public float numValMax;
        public int numItems;
        public float timeOpen;

        public float chance_Normal;
        public float chance_Rare;
        public float chance_Legend;
        public float chance_Epic;

        public int garant_Normal;
        public int garant_Rare;
        public int garant_Legend;
        public int garant_Epic;

        public int SC_Min;
        public int SC_Max;

        public int GC_Min;
        public int GC_Max;

        public bool isAllNow;
    }
}
