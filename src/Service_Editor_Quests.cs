/*
 * Keeps quest definitions set in the inspector behind a static instance kept across scenes,
 * offering lookup by id and a uniform random pick. It registers in Awake rather than Start, so the
 * instance is already set when other components' Start methods run in the same scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Service_Editor_Quests : MonoBehaviour
{
    public static Service_Editor_Quests instance;
    public List<Service_Editor_Quests_Item> items = new List<Service_Editor_Quests_Item>(1);
    // Use this for initialization
    void Awake()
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

    public Service_Editor_Quests_Item getItem(string id)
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
    /// The integer Random.Range excludes its upper bound, so the index runs from 0 to Count - 1;
    /// the list must hold at least one quest.
    /// </summary>
    public Service_Editor_Quests_Item getRandomItem()
    {
        return items[UnityEngine.Random.Range(0, items.Count)];
    }

    [Serializable]
    public class Service_Editor_Quests_Item
    {
        public string id;
        public string displayName;
        public string description;
        public QuestType questType;
        public WeaponType weaponType;
        public int count_Min;
        public int count_Max;
        public RewardType rewardType;
        public int reward;

        public Sprite icon;
    }
}
