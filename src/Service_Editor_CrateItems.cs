/*
 * Builds a crate-reward catalogue at startup by copying every entry of the avatar service's list
 * into new item objects. It then serves lookups from that copy: by exact id, by rarity under a
 * level ceiling, or by reward type for currency amounts. The component keeps itself as a single
 * static instance that survives scene loads. Its Start reads Service_Editor_Avatars.instance, so
 * that instance must already be assigned when Start runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Service_Editor_CrateItems : MonoBehaviour
{
    public static Service_Editor_CrateItems instance;
    public List<Service_Editor_CrateItems_Item> items = new List<Service_Editor_CrateItems_Item>(1);



    void Start()
    {
        // A second copy destroys its own GameObject and returns before the copy loop, so the
        // catalogue is built only once, by the first instance.
        if (instance != null)
        {
            Destroy(this.gameObject);
            Destroy(this);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);

        // Copying field by field creates separate objects, so writing num later (see
        // getRandomMoney) leaves the avatar entries untouched.
        for (int i = 0; i < Service_Editor_Avatars.instance.items.Count; i++)
        {
            Service_Editor_CrateItems_Item item = new Service_Editor_CrateItems_Item();
            item.id = Service_Editor_Avatars.instance.items[i].id;
            item.displayName = Service_Editor_Avatars.instance.items[i].displayName;
            item.req_level = Service_Editor_Avatars.instance.items[i].req_level;
            item.rarity = Service_Editor_Avatars.instance.items[i].rarity;
            item.typeReward = Service_Editor_Avatars.instance.items[i].typeReward;
            item.img = Service_Editor_Avatars.instance.items[i].img;
            item.num = Service_Editor_Avatars.instance.items[i].num;

            items.Add(item);

        }
    }

    public Service_Editor_CrateItems_Item getItem(string id)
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

    /// <summary>
    /// Picks uniformly among items with exactly this rarity and req_level at or below level. With
    /// no match, Random.Range(0, 0) yields 0, the index check against Count - 1 (that is, -1)
    /// fails, and null is returned.
    /// </summary>
    public Service_Editor_CrateItems_Item getItemByRarity(CrateItem_Rarity rarity_, int level)
    {
        List<Service_Editor_CrateItems_Item> lst = new List<Service_Editor_CrateItems_Item>();

        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].rarity == rarity_ && items[i].req_level <= level)
            {
                lst.Add(items[i]);
            }
        }

        int rnd = UnityEngine.Random.Range(0, lst.Count);

        if (rnd >= 0 && rnd <= lst.Count - 1)
        {
            return lst[rnd];
        }
        else
        {
            if (lst.Count > 0)
                return lst[0];
        }

        return null;
    }

    /// <summary>
    /// Returns the last item whose typeReward matches and overwrites that stored item's num with a
    /// fresh amount. Every holder of that shared entry sees the newest value. Returns null if
    /// nothing matches.
    /// </summary>
    public Service_Editor_CrateItems_Item getRandomMoney(float min, float max, CrateItem_Type typeReward)
    {
        Service_Editor_CrateItems_Item moneyItem = null;
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].typeReward == typeReward)
            {
                moneyItem = items[i];
                moneyItem.num = getRandom(min, max);
            }
        }

        return moneyItem;
    }

    /// <summary>
    /// The float draw is rounded to the nearest whole number: with min 5 and max 10, a draw of 7.6
    /// gives 8.
    /// </summary>
    int getRandom(float min, float max)
    {
        int num = Mathf.RoundToInt(UnityEngine.Random.Range(min, max));

        if (num < min)
        {
            num = Mathf.RoundToInt(min);
        }

        return num;
    }

}
