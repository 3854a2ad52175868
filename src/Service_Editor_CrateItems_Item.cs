/*
 * Serializable inspector record for a crate reward: its id, name, level requirement, rarity,
 * reward type, image and count.
 */
using UnityEngine;

[System.Serializable]
public class Service_Editor_CrateItems_Item {
public string id;
public string displayName;
public int req_level;
public CrateItem_Rarity rarity;
public CrateItem_Type typeReward;

public Sprite img;
public int num;
}
