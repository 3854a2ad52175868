/// <summary>
/// Rarity of a crate reward, in the order of Service_Editor_Weapons.getStringRarity (0..3).
/// </summary>
public enum CrateItem_Rarity
{
	Normal,
	Rare,
	Legend,
	Epic
}
