/// <summary>
/// Goal of a daily quest, counted in Service_PlayerData.saveQuestProgress.
/// </summary>
public enum QuestType
{
	Damage,
	Distance,
	Heal,
	OnePlace,
	Win,
	Kill
}
