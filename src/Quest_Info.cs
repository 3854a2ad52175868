[System.Serializable]
/// <summary>
/// Ежедневный квест игрока
/// </summary>
public class Quest_Info
{
    public Service_Editor_Quests.Service_Editor_Quests_Item questItem;

    /// <summary>
    /// сделано и нужно сделать
    /// </summary>
    public int count_Curr;
    public int count_CurrMax;

    public bool isWasRewarded;

    /// <summary>
    /// доля выполнения, 1 и больше - выполнен (цель 0 уже достигнута)
    /// </summary>
    public float progress
    {
        get
        {
            if (count_CurrMax <= 0)
            {
                return 1f;
            }
            return (float)count_Curr / (float)count_CurrMax;
        }
    }
}
