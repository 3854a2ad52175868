/// <summary>
/// Weapon class; sent over RPCs as int, so the values are fixed.
/// </summary>
public enum WeaponType
{
	MachineGun = 0,
	ShotGun = 1,
	Rocket = 2,
	Gaubica = 3,
	Ability = 4
}
