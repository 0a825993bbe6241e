/*
 * Runs a timed beam attack with optional shields for a player or enemy owner. Reset reads the
 * owner's upgrade tiers, which come from hangar data for a player. From them it picks the shoot
 * points, beam scale, damage, lifetime and which of pierce, disrupt, chain and shield behaviours
 * apply. Enable then pulls pooled effects and starts UpdateRoutine, which each frame capsule-casts
 * from every shoot point, damages what it hits and resizes the beam, hit and chain effects until
 * the lifetime runs out or Disable sets HasToStop, after which Clear returns everything. Reset
 * must run before Enable, since the per-point arrays are allocated there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HelperLaser : MonoBehaviour
{
	private const float SCALE_BASE = 1f;
	/// <summary>
	/// For a player's extra-shield run the routine multiplies its lifetime by this instead of by
	/// filled energy, so a 6 s duration gives 3.96 s.
	/// </summary>
	private const float EXTRA_LIFE_RATIO = 0.66f;
    public LayerMask Layer;
    /// <summary>
    /// BeamLength is the cast distance and BeamRadius the capsule radius; the cast uses the radius
    /// unscaled, only the debug rays scale it by LaserLerpScale.
    /// </summary>
    public float BeamLength = 300;
    public float BeamRadius = 5;
    public float ScaleMinSize = 0.1f;
	/// <summary>
	/// Seconds of charge-up before lifetime, energy drain and damage start counting; while it is
	/// zero the charge lerp is never reached, so it is never divided by.
	/// </summary>
	public float ScaleChargeTime;
	public float LaserTime = 5;
	/// <summary>
	/// Once the remaining lifetime drops to this many seconds the beam shrinks toward ScaleMinSize.
	/// </summary>
	public float ScaleReductionAtTime = 2;
    public Transform ShieldRoot;
    public Transform Target;
    public RaycastCollisionManager GridManager;
	/// <summary>
	/// Each offensive laser tier that counts adds ScaleSkillBonus to LaserScale and multiplies
	/// LaserDamage by LaserDamageBonusRatio: with all three tiers offensive, scale is 1 + 3 × 0.5 =
	/// 2.5 and damage 25 × 1.25³ ≈ 48.8.
	/// </summary>
	public float ScaleSkillBonus = 0.5f;
	public float LaserDamageMultipler = 25;
	public float LaserDamageBonusRatio = 1.25f;
	public float ShieldBonusScale = 1.5f;
	public HelperHitEntity Owner;
    public bool ApplyDamage = true;
    public bool IsFiring;
    public bool IsExtra;
	public float DisruptionTime = 1f;
	public float SlowdownTime = 0.3f;
	/// <summary>
	/// Base flight time of a counter bullet, scaled by distance over CounterDistanceForTime: an
	/// enemy 200 units away gives 0.2 × 200 / 100 = 0.4 s.
	/// </summary>
	public float CounterTime = 0.2f;
	public float CounterDistanceForTime = 100f;
	/// <summary>
	/// Sideways offset of the counter path's middle point, plus a random extra of up to
	/// CounterStepRandomDistance.
	/// </summary>
	public float CounterStepDistance = 12f;
	public float CounterStepRandomDistance = 5f;
	public float ShieldHealTimePenalty = 0.7f;
	/// <summary>
	/// Multiplies the player's lifetime once for an offensive shield tier 1 and again if tier 2 is
	/// also offensive.
	/// </summary>
	public float ShieldTimeBonus = 1.25f;
	/// <summary>
	/// Subtracted from an enemy beam's length and hit distances while the player's LaserOverLoad
	/// shield is up, so the enemy beam ends short of the player's position.
	/// </summary>
	public float ShieldRoundedRadius =10f;
	/// <summary>
	/// For a player, Reset overwrites all six tiers from hangar data; an enemy keeps its inspector
	/// values.
	/// </summary>
	public EnhancementType LaserLvl1;
	public EnhancementType LaserLvl2;
	public EnhancementType LaserLvl3;
	public EnhancementType ShieldLvl1;
	public EnhancementType ShieldLvl2;
	public EnhancementType ShieldLvl3;
	/// <summary>
	/// ShootPoints and the arrays below are indexed in parallel by shoot point; each ChainHits
	/// entry is a two-slot array holding the link ray and link hit effects.
	/// </summary>
	private Transform[] ShootPoints;
	private EffectLoop[] ShootingOrigins;
	private EffectLoop[] ShootingRays;
	private List<EffectLoop>[]ShootingHits;
	private EffectLoop[][] ChainHits;
	private List<EffectLoop>Shields;
	private float DamagePerSecond;
	private float LaserLifeTime;
	/// <summary>
	/// Energy drained per second so that a full-length run spends the owner's whole EnergyBase.
	/// </summary>
	private float EneryPerSecond;
	/// <summary>
	/// Current visual scale, which equals LaserScale at full strength and is lerped down during
	/// charge-up and fade-out.
	/// </summary>
	private float LaserLerpScale;
	private float LaserDamage;
	private bool LaserPierces;
	private bool LaserMakesChain;
	private bool LaserDisrupts;
	private bool LaserHasShield;
	private bool LaserIsEnabled;
	private bool ShieldIsEnabled;
	/// <summary>
	/// Set by Disable and read once per routine frame; Clear resets it so a later run is not
	/// stopped at once.
	/// </summary>
	private bool HasToStop;
	public  Vector3 LaserOriginSize = new Vector3(1,1,1);
	public  Vector3 LaserRaySize = new Vector3(1,1,1);
	public  Vector3 LaserHitSize = new Vector3(1,1,1);
	/// <summary>
	/// Scale written back to ShieldRoot when a player's run is cleared.
	/// </summary>
	public  Vector3 GridSize = new Vector3(1,1,1);
	public  Vector3 ShieldSize = new Vector3(6,6,6);
	private float ShieldScale = 1;
	private float LaserScale = 1;
	private bool LaserStopsShooting = true;
	
	public void Reset(Transform origin, HelperHitEntity owner)
	{
		Reset(new Transform[]{origin}, owner);
	}
	
	/// <summary>
	/// Static and flipped on every counter, so successive counter bullets from any instance curve
	/// alternately to each side.
	/// </summary>
	private static float laserDirection = - 1f;

	/// <summary>
	/// Starts with no shoot points; a player's tier switch replaces them, while an enemy reset this
	/// way fires no beams.
	/// </summary>
	public void Reset(HelperHitEntity owner)
	{
		Reset(new Transform[0],owner);
	}

	public void Reset(Transform[] laserShootingPositions, HelperHitEntity owner)
	{
		Reset (laserShootingPositions, owner, 0);
	}

	/// <summary>
	/// A lifeOverride of 0 keeps the computed lifetime; any other value replaces it after every
	/// other setting is worked out.
	/// </summary>
	public void Reset(Transform[] laserShootingPositions, HelperHitEntity owner, float lifeOverride)
	{
		Owner = owner;
		HasToStop = false;
        // An enemy keeps LaserLifeTime and the pierce, disrupt, chain and shield flags from
        // earlier state unless lifeOverride supplies a lifetime.
        if (owner.Data.IsPlayer)
        {
			DataPlayer player = owner as DataPlayer;

			LaserLvl1 = (EnhancementType)PanelData<DataHangar>.i.WeaponT1;
			LaserLvl2 = (EnhancementType)PanelData<DataHangar>.i.WeaponT2;
			LaserLvl3 = (EnhancementType)PanelData<DataHangar>.i.WeaponT3;

			ShieldLvl1 = (EnhancementType)PanelData<DataHangar>.i.EngineT1;
			ShieldLvl2 = (EnhancementType)PanelData<DataHangar>.i.EngineT2;
			ShieldLvl3 = (EnhancementType)PanelData<DataHangar>.i.EngineT3;

			// Offensive tier 1 makes every hit along the beam count, defensive tier 2 disrupts
			// targets, defensive tier 3 chains to a second enemy, and offensive tier 3 keeps
			// normal shooting running.
			LaserHasShield = ShieldLvl1 != EnhancementType.None;
			LaserPierces = LaserLvl1 == EnhancementType.Ofensive;
			LaserDisrupts = LaserLvl2 == EnhancementType.Defensive;
			LaserMakesChain = LaserLvl3 == EnhancementType.Defensive;
			LaserStopsShooting = LaserLvl3 != EnhancementType.Ofensive;

        	LaserLifeTime = Stats.GetValue(Stats.StatType.SpecialDuration, PanelData<DataHangar>.i.SpecialDurationEffectiveLevel);
			
			// With both shield tiers offensive a 6 s duration becomes 6 × 1.25 × 1.25 = 9.375 s.
			if(ShieldLvl1 == EnhancementType.Ofensive)
			{
				LaserLifeTime *= ShieldTimeBonus;
				if(ShieldLvl2 == EnhancementType.Ofensive)
					LaserLifeTime *= ShieldTimeBonus;
			}
			// The rate uses the lifetime before lifeOverride is applied, so an override does not
			// change the drain rate.
			EneryPerSecond = Owner.Data.EnergyBase/LaserLifeTime;

			// A player's passed-in positions are discarded: None or offensive fires from the gun
			// alone, while defensive fires from both helpers and also from the gun if tier 2 is
			// offensive.
			switch(LaserLvl1)
			{
				
			case EnhancementType.None:
			case EnhancementType.Ofensive:
				laserShootingPositions = new Transform[] {player.GunPosition};
				break;
			case EnhancementType.Defensive:
				if(LaserLvl2 == EnhancementType.Ofensive)
				{
					laserShootingPositions = new Transform[] {player.GunPosition, player.myLeftHelper, player.myRightHelper};
				}
				else
				{
					laserShootingPositions = new Transform[] {player.myLeftHelper, player.myRightHelper};
				}
				break;
			}
			
			// Resetting to 1 each call keeps the bonuses from stacking over repeated Resets.
			LaserScale = 1;
			ShieldScale = 1;
			LaserDamage = LaserDamageMultipler;
			
			// The tier 2 bonus only applies when tier 1 is also offensive; tier 3 counts on its
			// own.
			if(LaserLvl1 == EnhancementType.Ofensive)
			{
				LaserScale += ScaleSkillBonus;
				LaserDamage *= LaserDamageBonusRatio;
				if(LaserLvl2 == EnhancementType.Ofensive)
				{
					LaserScale += ScaleSkillBonus;
					LaserDamage *= LaserDamageBonusRatio;
				}
			}

			if(LaserLvl3 == EnhancementType.Ofensive)
			{
				LaserScale += ScaleSkillBonus;
				LaserDamage *= LaserDamageBonusRatio;
			}

			if(ShieldLvl2 == EnhancementType.Ofensive)
			{
				ShieldScale *= ShieldBonusScale;
			}
			
			
		}

		else
		{
			LaserDamage = LaserDamageMultipler ;
		}

		if(lifeOverride != 0)
			LaserLifeTime = lifeOverride;

		// Hit lists and chain pairs are created on first use in UpdateLaserEffects and MakeChain.
		ShootPoints = laserShootingPositions;
		ShootingHits = new List<EffectLoop>[ShootPoints.Length];
		ChainHits = new EffectLoop[ShootPoints.Length][];
        
    }

    public void Enable()
    {
        Enable(false);
    }

	public void Enable(bool extraShield)
	{
		// A second Enable while firing is ignored, so effects are never loaded twice.
		if (IsFiring)
			return;

		IsFiring = true;
		HasToStop = false;
		IsExtra = extraShield;
		LaserLerpScale = LaserScale;

		if (Owner.Data.IsPlayer)
		{
			PanelData<DataStage>.i.SwitchToSpecialBackground();
			// An extra run marks the safe shield used and leaves shooting alone; a normal run
			// pauses shooting unless offensive tier 3 cleared LaserStopsShooting.
			if(IsExtra)
			{
		        Owner.Data.HasUsedSafeShield = true;
			}
			else if(LaserStopsShooting)
			{
				(Owner as DataPlayer).PauseShooting();
			}
		}

		// An extra run draws no beam; shields appear only if tier 1 is set, and LoadShields also
		// checks LaserHasShield.
		LaserIsEnabled = !IsExtra;
		ShieldIsEnabled = ShieldLvl1 != EnhancementType.None;

		if (LaserIsEnabled)
		{
			LoadEffects();
		}
        if (ShieldIsEnabled)
		{
			LoadShields();
		}
		StartCoroutine(UpdateRoutine(LaserLifeTime));
	}

    /// <summary>
    /// Only requests a stop; the routine notices it on its next frame and then calls Clear.
    /// </summary>
    public void Disable()
    {
        HasToStop = true;
    }

	private IEnumerator UpdateRoutine(float lifeTime)
	{
		float maxlifeTime = lifeTime;

		// maxlifeTime keeps the unscaled time, so with 9 s and FilledEnergy 0.5 the run lasts 4.5
		// s and the energy bar starts at 0.5.
		if(Owner.Data.IsPlayer)
		{
			if(IsExtra)
			{
				lifeTime *= EXTRA_LIFE_RATIO;
			}
			else
			{
				lifeTime *= Owner.Data.FilledEnergy;
			}
		}

		// During charge-up only the charge timer counts down; lifetime, energy drain and damage
		// wait until it reaches zero.
		float laserChargeTime = ScaleChargeTime;
		while (lifeTime > 0 && !HasToStop)
		{
			if(laserChargeTime > 0)
			{
				laserChargeTime -= PanelData<DataStage>.i.ElapsedTime;
			}
			else
			{
				lifeTime -= PanelData<DataStage>.i.ElapsedTime;

				if(Owner.Data.IsPlayer)
				{
					if(!IsExtra)
					{
						Owner.Data.Energy -= EneryPerSecond*PanelData<DataStage>.i.ElapsedTime;
					}
					
					PanelUI<UIStage>.UI.SetEnergy(lifeTime /maxlifeTime);
				}
			}

			// With ScaleChargeTime 1, 0.25 s left and default sizes, t is 0.75 and the scale is
			// 0.1 + 0.9 × 0.75 = 0.775.
			if(laserChargeTime > 0)
				LaserLerpScale = Mathf.Lerp( ScaleMinSize , LaserScale, 1-(laserChargeTime/ScaleChargeTime));

			// Checked after the charge lerp, so a lifetime already under ScaleReductionAtTime
			// overrides the charge scale; 1 s left with a threshold of 2 gives the midpoint.
			if(lifeTime <= ScaleReductionAtTime)
				LaserLerpScale = Mathf.Lerp( LaserScale, ScaleMinSize , 1-(lifeTime/ScaleReductionAtTime));

			bool laserIsCharging = (laserChargeTime > 0);

			if(LaserIsEnabled)
			{
				for(int i=0; i<ShootPoints.Length; i++)
				{					
					RaycastHit[] laserHits = CheckForHits(true, ShootPoints[i]);
					RaycastHit[] closeLaserHit = null;
					
					if(laserHits.Length > 0)
					{
						// The nearest hit is needed both when the beam stops at its first target
						// and when a chain starts from it.
						if(!LaserPierces || LaserMakesChain)
						{
							closeLaserHit = ClosestSingleHit(ShootPoints[i].position, laserHits);
						}
					}

					// Piercing beams, or beams with no hits, use the full list; otherwise only the
					// nearest hit is damaged and drawn, and during charge the effects update with
					// the ray hidden.
					if(LaserPierces || (laserHits.Length == 0 && !LaserPierces))
					{
						if(!laserIsCharging)	ApplyLaserDamage(laserHits);
						UpdateLaserEffects(i, laserHits, !laserIsCharging);
					}
					else
					{
						if(!laserIsCharging)	ApplyLaserDamage(closeLaserHit);
						UpdateLaserEffects(i, closeLaserHit, !laserIsCharging);
					}
					
					// Chains only form after charge-up and when something was hit; any other frame
					// removes the link.
					if(laserHits.Length > 0 && LaserMakesChain && !laserIsCharging)
					{
						MakeChain(i, closeLaserHit);
					}
					else
					{
						ClearChain(i);
					}
				}
			}
			
			if(LaserHasShield && ShieldIsEnabled)
			{
				UpdateShields();
			}
			
			// One iteration per frame, which is why every amount is scaled by ElapsedTime.
			yield return new WaitForEndOfFrame();
		}

		
		Clear();
	}

	/// <summary>
	/// Takes one origin and one ray effect per shoot point from the player or enemy pool, sizes
	/// them at the current scale and aligns the ray with the shoot point's rotation.
	/// </summary>
	private void LoadEffects()
	{
		ShootingOrigins = new EffectLoop[ShootPoints.Length];
		ShootingRays = new EffectLoop[ShootPoints.Length];

		for(int i=0; i < ShootPoints.Length; i++)
		{
			if(Owner.Data.IsPlayer)
			{
				ShootingOrigins[i] = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.PlayerLaserShootPoint) as EffectLoop;

			}
			else
			{		
				ShootingOrigins[i] = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.EnemyLaserShootPoint) as EffectLoop;
			}
			
			ShootingOrigins[i].ScaleTo(LaserOriginSize * LaserLerpScale);
			
			ShootingOrigins[i].Relocate(ShootPoints[i]);
			
			
			if(Owner.Data.IsPlayer)
			{
				ShootingRays[i] = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.PlayerLaserRay) as EffectLoop;
			}
			else
			{                
				ShootingRays[i] = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.EnemyLaserRay) as EffectLoop;
			}
			
			ShootingRays[i].ScaleTo(LaserRaySize  * LaserLerpScale);
			
			ShootingRays[i].Relocate(ShootPoints[i]);
			
			ShootingRays[i].Rotate( ShootPoints[i].rotation.eulerAngles);
		}
	}

	/// <summary>
	/// An extra run gets only the extra shield; otherwise tier 1 picks the base or heal shield and
	/// tier 3 adds the counter or attractor one, so up to two effects load.
	/// </summary>
	private void LoadShields()
	{
	    if (LaserHasShield)
		{
			Shields = new List<EffectLoop>();
			if(IsExtra)
			{
				Shields.Add( PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.PlayerShieldExtra)  as EffectLoop);
			}
			else
			{
				if(ShieldLvl1 == EnhancementType.Ofensive)
					Shields.Add( PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.PlayerShield)  as EffectLoop);
				else if(ShieldLvl1 == EnhancementType.Defensive)
					Shields.Add( PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.PlayerShieldHeal)  as EffectLoop);
					
				if(ShieldLvl3 == EnhancementType.Ofensive)
					Shields.Add( PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.PlayerShieldCounter)  as EffectLoop);
				else if(ShieldLvl3 == EnhancementType.Defensive)
					Shields.Add( PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.PlayerShieldAtractor)  as EffectLoop);
			}
			
			for(int i=0; i<Shields.Count; i++)
			{
				Shields[i].Relocate(ShieldRoot);
			}

			// While shields are up the grid's disabled names become HULL and SHIELD_BIG; Clear
			// writes SHIELD and SHIELD_BIG back and rebuilds again.
			GridManager.Data.DisabledGridNames[0] = "HULL";
			GridManager.Data.DisabledGridNames[1] = "SHIELD_BIG";
			GridManager.ResetGrid();
		}
	}

	/// <summary>
	/// Releases every pooled effect and restores the player's grid, shooting and background. The
	/// hit and chain arrays are kept, so Clear can run again.
	/// </summary>
	private void Clear()
	{
        HasToStop = false;
		

		if(	ShootingOrigins != null)
			for(int i=0; i<ShootingOrigins.Length; i++)
			{
				ShootingOrigins[i].Kill();
			}
		if(	ShootingHits != null)
			for(int i=0; i<ShootingHits.Length; i++)
				if(ShootingHits[i] != null)
				{
					for(int j=0; j<ShootingHits[i].Count; j++)
					{
						ShootingHits[i][j].Kill();
					}
					ShootingHits[i].Clear();
				}
		if(	ShootingRays != null)
			for(int i=0; i<ShootingRays.Length; i++)
			{
				ShootingRays[i].Kill();
			}
		// An extra-shield run loads no beams, so its Clear must not kill these again.
		ShootingOrigins = null;
		ShootingRays = null;
		
		
		// Each chain pair is killed and its slot nulled, so MakeChain builds a fresh pair next
		// run.
		if(ChainHits != null)
			for (int i=0; i<ChainHits.Length; i++)
			{
				if (ChainHits[i] != null)
				{
					if (ChainHits[i][0] != null)
					{
						ChainHits[i][0].Kill();
						ChainHits[i][1].Kill();
						ChainHits[i][0]= null;
						ChainHits[i][1]= null;
					}
					ChainHits[i] = null;
				}
			}

		if(Shields != null)
		{
			for(int i=0; i<Shields.Count; i++)
			{
				Shields[i].Kill();
			}
			Shields = null;

			// Attractor or extra-shield runs end with a one-shot effect and an AtractBullets call
			// with the direction inverted.
			if(ShieldLvl3 == EnhancementType.Defensive || IsExtra)
			{
				(PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.PlayerShieldAtractorEnd) as EffectOneShoot).Reset(ShieldRoot);
				AtractBullets(true);
			}
		}

        IsFiring = false;
		IsExtra = false;

       

		// if owner is null, don't use
     	if(Owner != null && Owner.Data.IsPlayer)
		{
			// Restores ShieldRoot's scale and, for the player, the grid, shooting and normal
			// background.
			ShieldRoot.localScale = GridSize;
			

			GridManager.Data.DisabledGridNames[0] = "SHIELD";
			GridManager.Data.DisabledGridNames[1] = "SHIELD_BIG";
			GridManager.ResetGrid();

			(Owner as DataPlayer).ResumeShooting();

			PanelData<DataStage>.i.SwitchToNormalBackground();
		}
    }

	/// <summary>
	/// Both capsule ends sit at the start, so this sweeps a sphere of BeamRadius along forward; the
	/// debug rays mark the centre and two edges for 0.05 s.
	/// </summary>
	private RaycastHit[] CheckForHits(bool showDebug, Transform shootPoint)
	{
		Vector3 start = shootPoint.position;
		Vector3 direction = shootPoint.forward;
		
		if(showDebug)
		{
			Debug.DrawRay(start, direction * BeamLength, Color.red, 0.05f);
			Debug.DrawRay(start + shootPoint.right * BeamRadius * 0.5f * LaserLerpScale, direction * BeamLength, Color.red, 0.05f);
			Debug.DrawRay(start - shootPoint.right * BeamRadius * 0.5f * LaserLerpScale, direction * BeamLength, Color.red, 0.05f);
		}
		
		RaycastHit[] Hits = Physics.CapsuleCastAll(start, start, BeamRadius, direction, BeamLength, Layer.value);
		
		List<RaycastHit> filteredHits= new List<RaycastHit>();
		
		for(int i=0; i<Hits.Length; i++)
		{
			// Entries without a collider are dropped, so callers can count the array as real hits.
			if(Hits[i].collider != null)
			{
				filteredHits.Add(Hits[i]);
			}
		}
		
		Hits = filteredHits.ToArray();
		
		return Hits;
	}

	private void ApplyLaserDamage(RaycastHit[] laserHits)
	{
		// Damage is owner damage × LaserDamage × ElapsedTime, so damage 10, LaserDamage 25 and a
		// 0.02 frame give 5 per frame.
		if(laserHits == null)			return;

		for(int i=0; i<laserHits.Length; i++)
		{
			// The default RaycastHit that ClosestSingleHit can return has no collider and is
			// skipped here.
			if(laserHits[i].collider == null)				continue;
			
			HelperHitEntity hit = GetTargetFromHit(laserHits[i]);

			hit.BeenHit(Owner.Data.Damage*LaserDamage*PanelData<DataStage>.i.ElapsedTime,
			            laserHits[i].point, false);
			
			if(LaserDisrupts && Owner.Data.IsPlayer)
			{
				(hit as EnemyManager).BeenDisrupted(DisruptionTime);
			}
		}
	}
	
	/// <summary>
	/// Looks for the entity on the collider's object, then through an AIProxy's myOwner, then on
	/// the parent object; the result can still be null.
	/// </summary>
	private HelperHitEntity GetTargetFromHit(RaycastHit hit)
	{
		HelperHitEntity targetEnemy = hit.collider.gameObject.GetComponent<HelperHitEntity>();
		
		if(targetEnemy==null)
		{
			AIProxy proxy = hit.collider.gameObject.GetComponent<AIProxy>();

			if(proxy != null)
			{
				targetEnemy = proxy.myOwner;
			}
			else
			{
				targetEnemy = hit.collider.gameObject.transform.parent.gameObject.GetComponent<HelperHitEntity>();
			}
		}

		return targetEnemy;
	}

	/// <summary>
	/// Keeps one pooled hit effect per drawn hit, killing surplus from the end and adding missing
	/// ones; a hidden ray means zero, which clears them all.
	/// </summary>
	private void UpdateLaserEffects(int RayIndex, RaycastHit[] laserHits, bool showLaserRay)
	{
		int laserCount = 0;
		
		if(showLaserRay && laserHits != null)
		laserCount = laserHits.Length;
		
		Vector3 shootingPosition = ShootPoints[RayIndex].position;
	    
		EffectLoop shootingOrigin = ShootingOrigins[RayIndex];
		EffectLoop shootingRay = ShootingRays[RayIndex];
		
		if(ShootingHits[RayIndex] == null)
		{
			ShootingHits[RayIndex] = new List<EffectLoop>();
		}
		
		// Vector3.zero here means no hit was measured, which later selects the full-length ray.
		Vector3 maxDistanceToHit = Vector3.zero;
		float maxDistance = 0;

		while(laserCount < ShootingHits[RayIndex].Count)
		{
			ShootingHits[RayIndex][ShootingHits[RayIndex].Count - 1].Kill();
			ShootingHits[RayIndex].RemoveAt(ShootingHits[RayIndex].Count - 1);
		}

		while(ShootingHits[RayIndex].Count < laserCount)
		{
			if(Owner.Data.IsPlayer)		ShootingHits[RayIndex].Add((PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.PlayerLaserHitPoint)) as EffectLoop);
			else ShootingHits[RayIndex].Add((PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.EnemyLaserHitPoint)) as EffectLoop);
		}
		

		for(int i= 0; i<laserCount; i++)
		{			


			float distance = (laserHits[i].point-shootingPosition).magnitude;

			if(distance > maxDistance)
			{
				maxDistance = distance;
				maxDistanceToHit = laserHits[i].point;
			}

			// Hit markers go along the player's up axis or the enemy AI gun's forward at each
			// hit's distance, so enemy shoot points must follow the order of AIs.
			Vector3 normal = Owner.Data.IsPlayer? Owner.myT.up : (Owner as EnemyManager).AIs[RayIndex].GunPosition.forward;

			
			if(!Owner.Data.IsPlayer && DataPlayer.i.LaserOverLoad.IsFiring && DataPlayer.i.LaserOverLoad.ShieldIsEnabled)
			{
				distance -= ShieldRoundedRadius;
			}

			Vector3  hitPosition = shootingPosition+normal*distance;

			ShootingHits[RayIndex][i].Relocate(hitPosition);
			
			ShootingHits[RayIndex][i].ScaleTo(LaserHitSize * LaserLerpScale);
		}

		shootingOrigin.ScaleTo(LaserOriginSize * LaserLerpScale);
		
		Vector3 laserSize;
		
		// A hidden ray gets zero size; a non-piercing ray ends at its hit, so a hit 80 units away
		// with the player's shield up gives length 70; otherwise LaserRaySize.z is kept.
		if(!showLaserRay)
			laserSize = new Vector3(0,0,0);
		else if(maxDistanceToHit != Vector3.zero && !LaserPierces)
		{
			float hitRegulation = 0;

			if(!Owner.Data.IsPlayer && DataPlayer.i.LaserOverLoad.IsFiring && DataPlayer.i.LaserOverLoad.ShieldIsEnabled)
			{
				hitRegulation = ShieldRoundedRadius;
			}

			laserSize = new Vector3(	LaserRaySize.x * LaserLerpScale,
			                        LaserRaySize.y * LaserLerpScale,
			                        (maxDistanceToHit- shootingPosition).magnitude - hitRegulation);
		}
		else
			laserSize = new Vector3(	LaserRaySize.x * LaserLerpScale,
			                        LaserRaySize.y * LaserLerpScale,
			                        LaserRaySize.z);
		
		shootingRay.ScaleTo(laserSize);
	}

	private void UpdateShields()
	{
		// Only a normal run with defensive tier 3 calls AtractBullets each frame, without
		// inverting.
		if(!IsExtra && ShieldLvl3 == EnhancementType.Defensive)
		{
			AtractBullets(false);
		}
	}

	private void AtractBullets(bool invertDirection)
	{

		Vector3 position = transform.position;
		

		// Walks the enemy bullet list from last to first, calling RotateAndSpeedUp with this
		// object's position.
		for(int i = PanelData<DataStage>.i.EnemyBullets.Count -1; i >=0; i--)
		{
			PanelData<DataStage>.i.EnemyBullets[i].RotateAndSpeedUp(position, invertDirection);
		}

	}
	
	/// <summary>
	/// Picks the hit nearest origin by squared distance; the starting bound of 1000000 means hits
	/// 1000 or more units away leave the default RaycastHit.
	/// </summary>
	private static RaycastHit[] ClosestSingleHit(Vector3 origin, RaycastHit[] laserHits)
	{
		float minSqrDistance = 1000000;
		RaycastHit singleHit = new RaycastHit();

		for (int i=0; i<laserHits.Length; i++)
		{
			float sqrDistance = (laserHits[i].point - origin).sqrMagnitude;

			if (sqrDistance < minSqrDistance)
			{
				minSqrDistance = sqrDistance;
				singleHit = laserHits[i];
			}
		}

		return new RaycastHit[1]{ singleHit };
	}
	
	private void MakeChain(int RayIndex, RaycastHit[] closeLaserHit)
	{
		if(ChainHits[RayIndex] == null)
		{
			ChainHits[RayIndex] = new EffectLoop[2];
		}
		
		// A zero point is treated as the default hit from ClosestSingleHit and clears the link.
		if(closeLaserHit.Length > 0 && closeLaserHit[0].point != Vector3.zero)
		{
			RaycastHit hit = closeLaserHit[0];
			
			Vector3 nearestEnemy = PanelData<DataStage>.i.GetClosest(hit.point, GetTargetFromHit(hit));
			
			if(nearestEnemy != Vector3.zero)
			{
				// GetClosest gives the direction to the closest other enemy; the first result in
				// the array is used as the next link.
				RaycastHit[] nextSingleHit = Physics.CapsuleCastAll(hit.point, hit.point, BeamRadius, nearestEnemy, BeamLength, Layer.value);
				
				if(nextSingleHit.Length > 0)
				{
					RaycastHit nextHit = nextSingleHit[0];
					
					float linkDistance = (nextHit.point - hit.point).magnitude;
					
					if(ChainHits[RayIndex][0] == null)
					{
						ChainHits[RayIndex][0] = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.PlayerLaserRay) as EffectLoop;;
						
						ChainHits[RayIndex][1] = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.PlayerLaserHitPoint) as EffectLoop;;
					}
					
					// The link starts at the shoot point's x with the hit's y and z, and is
					// stretched to the distance to the next hit.
					Vector3 relativePosition = new Vector3(ShootPoints[RayIndex].position.x, hit.point.y, hit.point.z);
					
					ChainHits[RayIndex][0].Relocate(relativePosition);
					
					ChainHits[RayIndex][1].Relocate(nextHit.point);
					
					ChainHits[RayIndex][0].ScaleTo(new Vector3(	LaserRaySize.x * LaserLerpScale,
					                                           	LaserRaySize.y * LaserLerpScale,
					                                           	linkDistance));
					
					
					ChainHits[RayIndex][1].ScaleTo(LaserHitSize * LaserLerpScale);

					ChainHits[RayIndex][0].LoopTransform.position = relativePosition;
					// The loop transform faces the next hit with Vector3.back as its up, and the
					// effect copies that rotation.
					ChainHits[RayIndex][0].LoopTransform.LookAt(nextHit.point, Vector3.back);
					ChainHits[RayIndex][0].EffectTransform.rotation = Quaternion.Euler(ChainHits[RayIndex][0].LoopTransform.rotation.eulerAngles) ;

					// The chained target takes the same per-frame damage as a beam hit.
					ApplyLaserDamage(new RaycastHit[1]{nextHit});
				}
			}
			
		}
		else
		{
			ClearChain(RayIndex);
		}
	}
	
	/// <summary>
	/// Does nothing unless a pair exists and keeps the two-slot array for reuse.
	/// </summary>
	private void ClearChain(int RayIndex)
	{
		if(	ChainHits != null
		   && ChainHits[RayIndex] != null
		   && ChainHits[RayIndex][0] != null)
		{
			ChainHits[RayIndex][0].Kill();
			
			ChainHits[RayIndex][1].Kill();

			ChainHits[RayIndex][0]= null;
			ChainHits[RayIndex][1]= null;
		}
		
	}



	/// <summary>
	/// Each call starts its own coroutine, so several counter bullets can fly at once.
	/// </summary>
	public void MakeCounter()
	{
		StartCoroutine(MakeDeferedCounter());
	}
	
	/// <summary>
	/// Flies a pooled homing bullet along a three-point path from ShieldRoot through a sideways
	/// point to a random enemy, whose position is re-read every frame so the path follows it.
	/// </summary>
	public IEnumerator MakeDeferedCounter()
    {
		
		EnemyManager targetEnemy =  PanelData<DataStage>.i.GetRandomEnemy();
		
		if(targetEnemy == null)
		{
			yield break;
		}
		
		Vector3 startPosition =  ShieldRoot.position;
		Vector3 middlePosition = Vector3.zero;
		laserDirection = - laserDirection;
		middlePosition = startPosition  + (Owner.myT.right * (CounterStepDistance + Random.Range(0, CounterStepRandomDistance)) * laserDirection);
		
		float proportionalCounterTime = CounterTime * ((targetEnemy.myT.position - Owner.myT.position).magnitude/CounterDistanceForTime);

		float lifeLeft = proportionalCounterTime;
		PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFireAuto);
		
		SwarmItem counterBullet = PanelData<DataCache>.i.PlayerBullets.ActivateItem((int)DataCache.PlayerBulletType.Counter);
		PlayerHomingBullet bullet = counterBullet as PlayerHomingBullet;

		bullet.myTransform.position = startPosition;
		bullet.myTransform.rotation = (Owner as DataPlayer).GunPosition.rotation;
		bullet.myTrail.SetActiveRecursively(true);
		Vector3 newPosition = Vector3.zero;

		while(lifeLeft >0 && targetEnemy.Data.Hull > 0)
		{
			lifeLeft -= PanelData<DataStage>.i.ElapsedTime;
			// Progress runs from 0 to 1 as lifeLeft falls; on the final frame lifeLeft can drop
			// below zero, pushing progress slightly past 1.
			newPosition = iTween.PointOnPath(new Vector3[]{startPosition, middlePosition, targetEnemy.myT.position}, 1- (lifeLeft/proportionalCounterTime));
			bullet.myTransform.position = newPosition;
			yield return new WaitForEndOfFrame();
		}
		
		// Damage lands only if the enemy survived the flight; otherwise AutoShootTimeLeft is
		// zeroed.
		if(targetEnemy.Data.Hull > 0)
		{
			targetEnemy.BeenHit(Owner.Data.Damage, bullet.myTransform.position, false);
			
			EffectSprite effect = (PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.BulletImpact)) as EffectSprite;
			
			effect.Reset(targetEnemy.myT.position);
		}
		else
		{
			DataPlayer.i.AutoShootTimeLeft = 0;
		}
		
		
		// The bullet stays two more seconds before its trail is turned off and it returns to the
		// pool.
		yield return new WaitForSeconds(2);
		
		bullet.myTrail.SetActiveRecursively(false);
		counterBullet.Kill();
	}
	
	
	/// <summary>
	/// Values are 0, 1 and 2 in order, which the integer casts from hangar data in Reset rely on.
	/// </summary>
	public enum EnhancementType
	{
		None,
		Ofensive,
		Defensive
	}
}
