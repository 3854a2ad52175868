[System.Serializable]
/// <summary>
/// Слот ящика игрока. crateItem == null - пустой слот.
/// crateState: 1 закрыт, 2 можно открыть, 3 открывается (таймер), 4 бесплатный с таймером, 5 копится в боях (num из numValMax)
/// </summary>
public class Crate_Info
{
    public Service_Editor_Crates.Service_Editor_Crates_Item crateItem;
    public string crateID = string.Empty;
    public int crateState;

    /// <summary>
    /// когда кончится таймер (мс, как Service_AccountManager.timeCurrent)
    /// </summary>
    public long crateTime;

    public int num;

    /// <summary>
    /// начать открывать: таймер на timeOpen часов
    /// </summary>
    public void startOpen()
    {
        crateState = 3;
        crateTime = Service_AccountManager.timeCurrent + (long)(crateItem.timeOpen * 3600000.0);
    }

    /// <summary>
    /// положить ящик в пустой слот
    /// </summary>
    public void addCrate(Service_Editor_Crates.Service_Editor_Crates_Item item)
    {
        crateItem = item;
        crateID = item.id;
        crateTime = 0;
        num = 0;
        // ящик, который копится в боях, иначе закрытый
        crateState = item.numValMax > 0 ? 5 : 1;
    }

    /// <summary>
    /// освободить слот
    /// </summary>
    public void clear()
    {
        crateItem = null;
        crateID = string.Empty;
        crateState = 0;
        crateTime = 0;
        num = 0;
    }
}
