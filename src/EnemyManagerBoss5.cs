/*
 * Drives the fifth boss through tiers A, B, C and S as its hull falls. BeenHit checks hull
 * thresholds and calls ChangeTier. ChangeTier sets every AI's tier, lowers the shared cooldown
 * scale, resets the hull, swaps the materials and replaces the looping effects held in
 * ActiveEffects. FrameUpdate keeps the mesh facing the player and, in tiers A and S, pulls the
 * player toward the boss. Tiers B and S answer physical hits with a rebound shot, and activation
 * restarts the boss at tier A.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyManagerBoss5 : EnemyManager
{
	public MeshRenderer RendererMain;
	public MeshRenderer[] RendererHalo;

	public Material[] MaterialMain;
	public Material[] MaterialHalo;

	/// <summary>
	/// Holds the current tier's looping effects; ClearEffects kills all of them before a new tier
	/// adds its own.
	/// </summary>
	List<EffectLoop> ActiveEffects = new List<EffectLoop>();

	int baseReprisalIteration = 2; // hit number to fire a reprisal
	/// <summary>
	/// This starts at 0, so the first physical hit in a reprisal tier fires at once. After that it
	/// resets to baseReprisalIteration, which gives a shot on every second physical hit.
	/// </summary>
	int currentReprisalIteration; // current hit in the process

	public float CooldownScalingOnStatusChange = 0.05f;
	
	public float atractionSpeedPerSecondOnHit = 10; // speed to pull the player
	

	private void AddEffect(DataCache.EffectType newEffect)
	{
		// Each effect is placed at this boss's transform and tracked, so it can be killed on the
		// next tier change or on deactivation.
		EffectLoop effect = PanelData<DataCache>.i.Effects.ActivateItem((int)newEffect) as EffectLoop;
		effect.Relocate(myT);

		ActiveEffects.Add(effect);
	}

	private void ClearEffects()
	{
		// The loop walks backward so that RemoveAt never shifts an entry that has not been visited
		// yet.
		for (int i = ActiveEffects.Count - 1; i >= 0; i--)
		{
			ActiveEffects[i].Kill();
			ActiveEffects.RemoveAt(i);
		}
	}


	#region StatusChange

	public override void BeenHit(float Damage, Vector3 impactPoint, bool physical)
	{
		base.BeenHit(Damage, impactPoint, physical);

		// The else-if chain moves at most one tier per hit. For example, a hit that leaves a 5A
		// boss at 0.3 filled hull moves it only to 5B; the next hit then checks 5B against 0.5.
		if (Data.FilledHull < 0.75f && AIs[0].EnemyTier == AIProxy.EnemyTierType.BOSS_5A)
		{
			ChangeTier(AIProxy.EnemyTierType.BOSS_5B);
		}
		else if (Data.FilledHull < 0.5f && AIs[0].EnemyTier == AIProxy.EnemyTierType.BOSS_5B)
		{
			ChangeTier(AIProxy.EnemyTierType.BOSS_5C);
		}
		else if (Data.FilledHull < 0.25f && AIs[0].EnemyTier == AIProxy.EnemyTierType.BOSS_5C)
		{
			ChangeTier(AIProxy.EnemyTierType.BOSS_5S);
		}


		//| Reprisal only apply for AIProxy on 5B and 5S

		if (AIs[0].EnemyTier == AIProxy.EnemyTierType.BOSS_5B || AIs[0].EnemyTier == AIProxy.EnemyTierType.BOSS_5S)
		{
			if (physical)
			{
				currentReprisalIteration--;
				if (currentReprisalIteration <= 0)
				{
					ReprisalShoot(impactPoint);
					currentReprisalIteration = baseReprisalIteration;
				}

			}
		}
	}

	private void ReprisalShoot(Vector3 impactPoint)
	{
		// Launch the parabola shoot
		HelperSkillAttack.CreateRebound(AIs[0], impactPoint, myT.position);
	}

	private void Atraction()
	{
		Vector3 playerPosition = DataPlayer.i.transform.position;
		Vector3 bossPosition = myT.position;

		// The direction points from the player to the boss, so the player is pulled inward. At
		// speed 10 with 0.1 s elapsed, the player moves 1 unit. If both positions are equal, the
		// normalized vector is zero and nothing moves.
		Vector3 direction = (bossPosition - playerPosition).normalized;
		DataPlayer.i.transform.position += (direction * atractionSpeedPerSecondOnHit * PanelData<DataStage>.i.ElapsedTime);
	}

	public void ChangeTier(AIProxy.EnemyTierType newTier)
	{
		for (int i = 0; i < AIs.Length; i++)
		{
			AIs[i].EnemyTier = newTier;
		}

		// Each tier change lowers the cooldown scale by 0.05. Activation calls this and then sets
		// the scale to 0.2, so reaching 5B, 5C and 5S leaves 0.15, 0.10 and 0.05.
		BossCooldownScale -= 0.05f;

		EffectOneShoot statusEffect = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.StatusChangeBoss) as EffectOneShoot;
		statusEffect.Reset(myT);

		ClearEffects();


		Material targetMaterialMain = null;
		Material targetMaterialAura = null;

		switch (newTier)
		{
			case AIProxy.EnemyTierType.BOSS_5A:
				// Each tier resets the hull to a share of HullBase: full for A and B, three
				// quarters for C, and half for S. MaterialMain and MaterialHalo need four entries,
				// one per tier.
				Data.Hull = Data.HullBase * 1;
				targetMaterialMain = MaterialMain[0];
				targetMaterialAura = MaterialHalo[0];
				AddEffect(DataCache.EffectType.PlayerShieldAtractor);
				break;
			case AIProxy.EnemyTierType.BOSS_5B:
				Data.Hull = Data.HullBase * 1;
				targetMaterialMain = MaterialMain[1];
				targetMaterialAura = MaterialHalo[1];AddEffect(DataCache.EffectType.PlayerShieldCounter);
				break;
			case AIProxy.EnemyTierType.BOSS_5C:
				Data.Hull = Data.HullBase * 0.75f;
				targetMaterialMain = MaterialMain[2];
				targetMaterialAura = MaterialHalo[2];
				break;
			case AIProxy.EnemyTierType.BOSS_5S:
				Data.Hull = Data.HullBase * 0.5f;
				targetMaterialMain = MaterialMain[3];
				targetMaterialAura = MaterialHalo[3];

				AddEffect(DataCache.EffectType.PlayerShieldAtractor);
				AddEffect(DataCache.EffectType.PlayerShieldCounter);
				break;
		}

		RendererMain.material = targetMaterialMain;

		// Both halo renderers share the tier's aura material, so RendererHalo needs at least two
		// entries.
		RendererHalo[0].material = targetMaterialAura;
		RendererHalo[1].material = targetMaterialAura;
	}

	#endregion

	public override void FrameUpdate()
	{
		base.FrameUpdate();

		// Until the low-level cache is built, the boss neither turns toward the player nor pulls
		// them.
		if (PanelData<DataGame>.i.HasBuiltLowLevelCache)
		{
			EnemyManager.MeshLook(myT.position, DataPlayer.i.transform, 180);

			// Debe aplicar para tanto A y S
			if (AIs[0].EnemyTier == AIProxy.EnemyTierType.BOSS_5A || AIs[0].EnemyTier == AIProxy.EnemyTierType.BOSS_5S)
			{
				//| Atraction only for 5A and S
				if (!DataPlayer.i.LaserOverLoad.IsFiring)
				{
					Atraction();
				}
			}
		}
	}

	protected override void OnStateChange()
	{
		// Returning here also skips base.OnStateChange while the cache is unbuilt.
		if (!PanelData<DataGame>.i.HasBuiltLowLevelCache)
		{
			return;
		}

		if (State == SwarmItem.STATE.Inactive)
		{
			// On deactivation, the mesh turns toward a point ten units above the player and the
			// tier's effects are removed.
			EnemyManager.MeshLook(DataPlayer.i.transform.position + (Vector3.up * 10), DataPlayer.i.transform, 180);

			ClearEffects();
		}
		else
		{
			// Activation restarts the boss at tier A.
			ChangeTier(AIProxy.EnemyTierType.BOSS_5A);

			//| Cooldown scalation
			BossCooldownScale = 0.2f;

			if (PanelData<DataStage>.i.CurrentGameType == DataStage.GameType.Campaign)
			{
				// The music changes only in campaign play.
				PanelData<DataMusic>.i.CrossfadeTrackC(DataMusic.MusicTrackFiles.Boss3, true, false);
			}
		}

		base.OnStateChange();
	}

	public void Move()
	{
		Vector3 center = DataPlayer.i.GameCenter;

		// The path is thirty random stage points followed by the game center as the final node, so
		// it always ends at the center.
		Vector3[] nodes = new Vector3[31];

		for (int index = 0; index < 30; index++)
		{
			nodes[index] = PanelData<DataStage>.i.GetRandomStagePoint(1);
		}

		nodes[30] = center;

		gameObject.MoveTo(nodes, 150, 0, EaseType.easeInOutSine);
	}
}
