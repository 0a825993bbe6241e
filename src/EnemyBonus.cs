using UnityEngine;

/// <summary>
/// A coin or power-up an enemy drops, from the Bonus pool. Its slot in the pool, a
/// DataCache.BonusType, says what it is. Once Reset it falls towards the bottom of the screen, and
/// the player picks it up through the same collision grids as the enemy bullets.
/// </summary>
public class EnemyBonus : EnemyStraightBullet
{
	public override void Initialize(SwarmItemManager swarmItemManager, int prefabIndex, bool debugEvents)
	{
		base.Initialize(swarmItemManager, prefabIndex, debugEvents);
		EnemyItem = ItemFor((DataCache.BonusType)prefabIndex);
	}

	private static EnemyProyectileType ItemFor(DataCache.BonusType bonus)
	{
		switch (bonus)
		{
			case DataCache.BonusType.EliteCoin:		return EnemyProyectileType.EliteCoin;
			case DataCache.BonusType.BossCoin:		return EnemyProyectileType.BossCoin;
			case DataCache.BonusType.AmmoBoost:		return EnemyProyectileType.CriticalChanceBonus;
			case DataCache.BonusType.EngineBoost:	return EnemyProyectileType.HullRecoveryBonus;
			case DataCache.BonusType.OLBoost:		return EnemyProyectileType.EnergyChargeBonus;
			case DataCache.BonusType.ShootingBoost:	return EnemyProyectileType.CooldownBonus;
			case DataCache.BonusType.WeaponBoost:	return EnemyProyectileType.WeaponLevelBonus;
			default:								return EnemyProyectileType.Coin;
		}
	}

	/// <summary>
	/// Sets it falling from where the enemy died.
	/// </summary>
	public void Reset()
	{
		Clean();
		myTransform.LookAt(myTransform.position + Vector3.down, Vector3.forward);
	}

	public override void Collided()
	{
		if (State != SwarmItem.STATE.Active)
			return;

		EffectOneShoot effect = PanelData<DataCache>.i.Effects.ActivateItem((int)TookEffect()) as EffectOneShoot;
		effect.Reset(myTransform.position);
		base.Collided();
	}

	private DataCache.EffectType TookEffect()
	{
		switch (EnemyItem)
		{
			case EnemyProyectileType.Coin:		return DataCache.EffectType.TookCoin;
			case EnemyProyectileType.EliteCoin:	return DataCache.EffectType.TookCoinElite;
			case EnemyProyectileType.BossCoin:	return DataCache.EffectType.TookCoinBoss;
			default:							return DataCache.EffectType.TookBoost;
		}
	}
}
