[System.Serializable]
/// <summary>
/// Аватарка игрока: avatarState 2 - получена, 3 - текущая (только одна)
/// </summary>
public class Avatar_Info
{
    public Service_Editor_Avatars.Service_Editor_Avatars_Item avatarItem;
    public string avatarID;
    public int avatarState;
}
