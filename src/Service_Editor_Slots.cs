/*
 * Holds inspector-configured slot entries behind a static instance kept across scene loads, and
 * resolves a slot by its position among the entries of one item class.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[SerializeField]
public class Service_Editor_Slots : MonoBehaviour
{
    public static Service_Editor_Slots instance;
    public List<Service_Editor_Slots_Item> items = new List<Service_Editor_Slots_Item>(1);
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
    /// numSlot counts only entries whose ItemClass matches, in list order: with classes A, B, A,
    /// numSlot 1 for A returns the third entry. It must be below the number of matches.
    /// </summary>
    public Service_Editor_Slots_Item getSlot(int numSlot, string itemClass)
    {
        List<Service_Editor_Slots_Item> itms = new List<Service_Editor_Slots_Item>();

        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].ItemClass == itemClass)
            {
                itms.Add(items[i]);
            }
        }

        return itms[numSlot];
    }

    [Serializable]
    public class Service_Editor_Slots_Item
    {
        public int state;
        public string ItemId;
        public string ItemClass;
        public int req_Level;
        public int price_SC;
        public int price_GC;
    }
}
