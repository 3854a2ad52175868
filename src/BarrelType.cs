/// <summary>
/// Weapon_Barrel: an explosive barrel, or a gas barrel that poisons the cars around it.
/// </summary>
public enum BarrelType
{
	Barrel,
	Gas
}
