using UnityEngine;

[System.Serializable]
/// <summary>
/// Орудие игрока: одна копия (weaponCount) оружия weaponID. Чертежи (крафт) общие для всех копий
/// и лежат в Service_PlayerData.craftsWeapons; craft держит их копию для рекомендаций.
/// </summary>
public class Weapon_Info
{
    public Service_Editor_Weapons.Service_Editor_Weapons_Item weaponItem;

    /// <summary>
    /// id орудия в каталоге
    /// </summary>
    public string weaponID;

    /// <summary>
    /// номер копии орудия, с 1
    /// </summary>
    public int weaponCount;

    /// <summary>
    /// машина и ячейка, где стоит орудие ("" и -1: на складе)
    /// </summary>
    public string carID = string.Empty;
    public int slot = -1;

    public int weaponLevel;

    /// <summary>
    /// кол-во чертежей (то же, что в craftsWeapons)
    /// </summary>
    public int craft;

    public int req_Craft;
    public int req_Craft_default;

    public bool isCrafted;

    /// <summary>
    /// выдает цену апгрейда
    /// </summary>
    public int PriceUpgrade
    {
        get
        {
            if (weaponItem == null)
            {
                weaponItem = Service_Editor_Weapons.instance.getWeaponByID(weaponID);
            }
            return Mathf.RoundToInt(weaponItem.price_SC + weaponItem.price_SC * Service_Balance.instance.improve_Price * weaponLevel);
        }
    }

    /// <summary>
    /// выдает урон орудия
    /// </summary>
    public int Damage
    {
        get
        {
            if (weaponItem == null)
            {
                weaponItem = Service_Editor_Weapons.instance.getWeaponByID(weaponID);
            }
            return Mathf.RoundToInt(weaponItem.damage + weaponItem.damage * Service_Balance.instance.improveWeapon_Damage * weaponLevel);
        }
    }

    /// <summary>
    /// Собирает орудие из общих чертежей. Новая копия приходит уже с isCrafted = true, поэтому он не проверяется.
    /// </summary>
    public bool crafted()
    {
        if (Service_PlayerData.instance.getWeaponCraft(weaponID) >= req_Craft)
        {
            useCraft(req_Craft);
            isCrafted = true;
            weaponLevel = 1;
            return true;
        }
        return false;
    }

    public bool addLevel()
    {
        //если достаточно крафта, увеличиваю лвл орудия
        if (Service_PlayerData.instance.getWeaponCraft(weaponID) >= req_Craft)
        {
            useCraft(req_Craft);
            weaponLevel += 1;
            req_Craft = req_Craft_default * weaponLevel;

            //уровень орудия на машине
            Car_Info car = Service_PlayerData.instance.getCarByID(carID);
            if (car != null && slot != -1)
            {
                car.weaponsLevel[slot] = weaponLevel.ToString();
            }

            Service_AccountManager.instance.savePlayerData(false, true, true);
            return true;
        }

        return false;
    }

    /// <summary>
    /// добавить чертежи (из ящика)
    /// </summary>
    public void addCraft(int num)
    {
        useCraft(-num);
        Service_AccountManager.instance.savePlayerData(true, false, true);
    }

    /// <summary>
    /// меняю общий запас чертежей и переписываю его во все копии орудия
    /// </summary>
    void useCraft(int num)
    {
        Service_PlayerData.instance.changeWeaponCraft(weaponID, -num);
        int stock = Service_PlayerData.instance.getWeaponCraft(weaponID);
        for (int i = 0; i < Service_PlayerData.instance.weapons.Count; i++)
        {
            if (Service_PlayerData.instance.weapons[i].weaponID == weaponID)
            {
                Service_PlayerData.instance.weapons[i].craft = stock;
            }
        }
        craft = stock;
    }
}
