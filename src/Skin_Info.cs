[System.Serializable]
/// <summary>
/// Скин игрока: skinState 2 - получен, 3 - установлен на свою машину
/// </summary>
public class Skin_Info
{
    public Service_Editor_Skins.Service_Editor_Skins_Item skinItem;
    public string skinID;
    public int skinState;
}
