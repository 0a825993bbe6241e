/// <summary>
/// What an item of the enemy bullet and bonus pools is: a shot that hurts the player, or a coin or
/// power-up the player picks up.
/// </summary>
public enum EnemyProyectileType
{
	StraightBullet,
	CurvedBullet,
	Coin,
	EliteCoin,
	BossCoin,
	WeaponLevelBonus,
	CriticalChanceBonus,
	HullRecoveryBonus,
	EnergyChargeBonus,
	CooldownBonus
}
