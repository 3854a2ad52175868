/// <summary>
/// Currency a daily quest pays (UI_Vis_Tasks.getReward turns it into "SC" or "GC").
/// </summary>
public enum RewardType
{
	SC,
	GC
}
