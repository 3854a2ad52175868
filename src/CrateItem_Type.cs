/// <summary>
/// What a crate reward gives: soft or hard currency, car blueprints, weapon blueprints, a car skin or an avatar.
/// </summary>
public enum CrateItem_Type
{
	SC,
	GC,
	Car,
	Craft_Weapon,
	Skin_Car,
	Avatar
}
