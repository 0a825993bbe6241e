/*
 * Runs pooled enemy ships from spawn to removal. On activation, OnStateChange registers the ship
 * with the shared DataStage counters and may queue boss henchmen. Reset then scales its stats by
 * difficulty and class, EnterStage flies it in, and AIManager runs one AIThread per AIProxy until
 * their actions run out, after which ExitStage moves it off screen. Hits go through BeenHit, which
 * applies damage reductions, updates the life or boss bar, may start one synced boss special and
 * calls PlayerKill at zero hull. Destroyed awards score and drops, Die releases stage counters and
 * calls Kill a frame later. EnemyManagerBoss2 swaps between offense, defense and special forms,
 * and EnemyManagerBoss3 splits off its second and third AIs at hull thresholds.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;


public class EnemyManager : HelperHitEntity
{

    /// <summary>
    /// Each entry drives one part of the ship. The Ai* helpers below OR a flag across all entries,
    /// so one flagged entry marks the whole enemy. AiLevel reads only entry 0, and Reset indexes
    /// entries 0 to 2 for the multi-gun laser bosses, so those prefabs need that many entries.
    /// </summary>
    public AIProxy[] AIs;

    /// <summary>
    /// Indexed by (int)Difficulty in Destroyed, so it needs one entry per difficulty mode. Elites
    /// multiply the chance by 1.5; for example .085 becomes .1275.
    /// </summary>
    public float[] BonusChance = new float[] { .085f, .085f, .050f, .015f };
    public DataCache.EnemyType EnemyType;
    /// <summary>
    /// Replaced with a fresh GUID string in Awake and again each time the enemy is deactivated, so
    /// each activation carries its own key.
    /// </summary>
    public string myKey = string.Empty;


    /// <summary>
    /// Applied first to every hit in BeenHit; 1 leaves damage unchanged and 0.5 halves it.
    /// </summary>
    public float DamageReduction =1;
    /// <summary>
    /// Multiplies only a boss's CooldownBase in Reset, after Data.Reset has produced it.
    /// </summary>
    public float BossCooldownScale =1;

    /// <summary>
    /// Difficulty multiplies these stat scales in Reset before they go to Data.Reset. On Hard, for
    /// example, 0.18 becomes 0.198 and the elite scale 2 becomes 2.2. The elite damage scale is not
    /// adjusted by difficulty.
    /// </summary>
    private const float BASE_STATS_SCALE = 0.18f;
    private const float BASE_STATS_SCALE_ELITE = 2f;
    private const float BASE_STATS_SCALEDAMAGE_ELITE = 0.09f;


    /// <summary>
    /// Multiplies a boss's base hull after Data.Reset; Easy turns 20 into 15 and Insane into 25.
    /// </summary>
    private const float BASE_BOSS_LIFE_SCALE = 20f;
    /// <summary>
    /// Delay before CreateHenchManCR spawns a henchman, waited through AIProxy.WaitForTime.
    /// </summary>
    private const float BASE_HENCHMAN_SPAWN_TIME = 10f;

    /// <summary>
    /// A henchman takes a quarter of the damage left after DamageReduction.
    /// </summary>
    private const float BASE_HENCHMAN_DAMAGE_REDUCTION = .25f;
    private const float BASE_HENCHMAN_REDIRECTED_DAMAGE = .25f;

    /// <summary>
    /// Tick interval of AIManager and AIThread, one fifteenth of a second.
    /// </summary>
    private const float BASE_AI_PER_SECOND = 0.06666667f;
    private const float BASE_DISRUPTION_WHEN_HIT = .2f;
    private const float BASE_AI_PAUSE_TIME = .1f;

    /// <summary>
    /// With these values EnterStage sets ImActive after 1.5 × 0.3 = 0.45 s of the 1.5 s glide and
    /// then waits out the remaining 1.05 s. The point limit is passed to GetRandomStagePoint.
    /// </summary>
    private const float BASE_ENTER_TIME = 1.5f;
    private const float BASE_ACTIVE_TIME_RATIO = .3f;
    private const float BASE_ENTER_POINT_LIMIT = .33f;
    private const float BASE_MOVE_POINT_LIMIT = .7f;

    /// <summary>
    /// ExitStage drops the ship to 10 units below the bottom of GameBounds over 1.5 s, then runs
    /// Die.
    /// </summary>
    private const float BASE_EXIT_TIME = 1.5f;
    private const float BASE_EXIT_DISPLACEMENT = 10f;
  

    /// <summary>
    /// Turn rate in degrees per unit of ElapsedTime for RotateMesh. RotateMesh uses 20 instead
    /// while chasing or while the laser fires.
    /// </summary>
    private const float BASE_MAX_ANGLE_ROTATION = 90f;

    /// <summary>
    /// While above zero, AIThread skips picking new actions and drains it each tick. BeenDisrupted
    /// overwrites it rather than adding to it.
    /// </summary>
    public float DisruptionLeft = 0;

    public HelperLaser Laser;
    public Transform myMesh;
    public UISlider LifeBar;
    /// <summary>
    /// The life bar of a non-boss stays hidden until its first accepted hit. Reset clears this
    /// flag.
    /// </summary>
    bool LifeEnabled = false;

    public GameObject[] EliteComponents;

    public bool ImDead;
    /// <summary>
    /// BeenHit ignores hits while false, and AIThread only acts while true. EnterStage sets it, and
    /// Reset and Die clear it.
    /// </summary>
    public bool ImActive;
    public int ScoreValue;

    /// <summary>
    /// Cumulative thresholds for one roll in [0,1): below .26 gives ammo, .26 to .42 engine, .42 to
    /// .63 OL, .63 to .84 shooting, and the rest a weapon boost. The weapon boost is only given
    /// while the player's base weapon level is under the maximum.
    /// </summary>
    private const float BASE_BONUS_AMMO = .26f;
    private const float BASE_BONUS_ENGINE = .42f;
    private const float BASE_BONUS_OL = .63f;
    private const float BASE_BONUS_SHOOTING = .84f;
    private const float BASE_BONUS_WEAPON = 1f;

    /// <summary>
    /// Reset sets it to 1 for the six BOSS types listed there. BeenHit spends it only when
    /// SetSyncedAttack accepts the special, so the special fires at most once per activation.
    /// </summary>
    public int SpecialCount = 0;

    /// <summary>
    /// Killed and replaced on every Reset, then moved onto myT. Bosses get the boss trail, elites
    /// the elite trail, and others none.
    /// </summary>
    public EffectLoop Trail;



    /// <summary>
    /// Each Ai* query below returns true as soon as one AI has the flag, and false when AIs is
    /// empty. This one decides whether EnterStage glides the ship in or activates it where it
    /// stands.
    /// </summary>
    private bool AiCanMove()
    {
        for (int i = 0; i < this.AIs.Length; i++)
        {
            if (this.AIs[i].CanEvade)
            {
                return true;
            }
        }
        return false;
    }

    private bool AiIsTargetting()
    {
        for (int i = 0; i < this.AIs.Length; i++)
        {
            if (this.AIs[i].IsTargetting)
            {
                return true;
            }
        }
        return false;
    }

    private bool AiIsChasing()
    {
        for (int i = 0; i < this.AIs.Length; i++)
        {
            if (this.AIs[i].IsChasing)
            {
                return true;
            }
        }
        return false;
    }

    private bool AiIsFiringLaser()
    {
        for (int i = 0; i < this.AIs.Length; i++)
        {
            if (this.AIs[i].IsFiringLaser)
            {
                return true;
            }
        }
        return false;
    }


    private bool AiIsIndependent()
    {
        for (int i = 0; i < this.AIs.Length; i++)
        {
            if (this.AIs[i].IsIndependent)
            {
                return true;
            }
        }
        return false;
    }

    private bool AiIsElite()
    {
        for (int i = 0; i < this.AIs.Length; i++)
        {
            if (this.AIs[i].IsElite)
            {
                return true;
            }
        }
        return false;
    }

    private bool AiIsHenchman()
    {
        for (int i = 0; i < this.AIs.Length; i++)
        {
            if (this.AIs[i].IsHenchman)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Also true when any AI is a super boss. That check runs inside the loop, so an empty AIs
    /// array still returns false.
    /// </summary>
    private bool AiIsBoss()
    {
        for (int i = 0; i < this.AIs.Length; i++)
        {
            if (this.AIs[i].IsBoss || AiIsSuperBoss())
            {
                return true;
            }
        }
        return false;
    }

    private bool AiIsSuperBoss()
    {
        for (int i = 0; i < this.AIs.Length; i++)
        {
            if (this.AIs[i].IsSuperBoss)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True while some AI has a sync attack assigned but has not yet switched SyncOn.
    /// SetSyncedAttack refuses new attacks during that time.
    /// </summary>
    public bool AiIsWaitingSync()
    {
        for (int i = 0; i < this.AIs.Length; i++)
        {
            if (!this.AIs[i].SyncOn && this.AIs[i].SyncAttack != HelperSkillAttack.AttackType.None)
            {
                return true;
            }
        }
        return false;
    }



    /// <summary>
    /// True only when every AI has SyncOn set; an empty array gives true.
    /// </summary>
    public bool AiIsSynced()
    {

        for (int i = 0; i < this.AIs.Length; i++)
        {
            if (!this.AIs[i].SyncOn)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Gives every AI the same attack and raises the static AIProxy.CanExecuteSync. It returns
    /// false with nothing changed while an earlier sync is pending, so BeenHit keeps SpecialCount
    /// and tries again on a later hit.
    /// </summary>
    public bool SetSyncedAttack(HelperSkillAttack.AttackType attack)
    {
        if (AiIsWaitingSync())
        {
            return false;
        }

        for (int i = 0; i < this.AIs.Length; i++)
        {
            this.AIs[i].SyncAttack = attack;
        }


        AIProxy.CanExecuteSync = true;

        return true;
    }

    public void UnsyncAi()
    {
        for (int i = 0; i < this.AIs.Length; i++)
        {
            this.AIs[i].SyncOn= false;
        }
    }

    /// <summary>
    /// Each AI receives its own array position as its index.
    /// </summary>
    private void AiReset()
    {
        for (int i = 0; i < this.AIs.Length; i++)
        {
            this.AIs[i].Reset(i);
        }
    }


    /// <summary>
    /// Score multiplies by this level, which is taken from the first AI only.
    /// </summary>
    private int AiLevel()
    {
        return this.AIs[0].Level;
    }

    /// <summary>
    /// Sum over all AIs; AIManager keeps the ship on stage while it is above zero.
    /// </summary>
    private float AiActionsLeft()
    {
        float total = 0f;
        for (int i = 0; i < this.AIs.Length; i++)
        {
            total += this.AIs[i].ActionsLeft;
        }
        return total;
    }

    void Awake()
    {


        myKey = Guid.NewGuid().ToString();
    }



    /// <summary>
    /// A targeting AI turns the mesh toward the player. Otherwise the mesh turns toward
    /// Vector3.down, unless an AI is chasing or firing its laser; in that case this method leaves
    /// the rotation alone.
    /// </summary>
    public override void FrameUpdate()
    {
        base.FrameUpdate();

        if (myMesh != null)
        { 
            Vector3 lookDirection = Vector3.zero;
            if (AiIsTargetting())
            {
                lookDirection = DataPlayer.i.myT.position - myMesh.position;
                RotateMesh(lookDirection);
            }
            else if (!AiIsChasing() && !AiIsFiringLaser())
            {
                lookDirection = Vector3.down;
                RotateMesh(lookDirection);
            }
        }
    }




    /// <summary>
    /// Turns the mesh about z in a single step, so that its -up axis points at the position. The
    /// offset is added before the side sign is applied, so it flips with the side. For example,
    /// with -up along (0,-1) and the target along (1,0), the angle is 90 and Cross(...).z = 1,
    /// giving +90.
    /// </summary>
    public static void MeshLook(Vector3 lookPosition, Transform mesh, float angleOffset)
    {
        Vector3 direction = lookPosition - mesh.position;
        float angle = Vector3.Angle(-mesh.up, direction) + angleOffset;
        angle *= Mathf.Sign(Vector3.Cross(-mesh.up, direction).z);
        mesh.transform.Rotate(new Vector3(0f, 0f, angle));
    }

    public void MeshLook(Vector3 lookPosition)
    {
        if (myMesh != null)
        {
            MeshLook(lookPosition, myMesh, 0f);
        }
    }

    public void RotateMesh(Vector3 lookDirection)
    {
        if (myMesh != null)
        {
            // The step is capped at the remaining angle to avoid overshoot. For example, 90 × 0.02
            // elapsed gives 1.8 degrees, but only 1 degree is turned when 1 degree is left. The
            // sign of the cross product's z picks the direction.
            float step = ((AiIsChasing() || (Laser != null && Laser.IsFiring)) ? 20f : BASE_MAX_ANGLE_ROTATION) * PanelData<DataStage>.i.ElapsedTime;
            float angle = Vector3.Angle(-myMesh.up, lookDirection);
            if (step > angle)
            {
                step = angle;
            }
            step *= Mathf.Sign(Vector3.Cross(-myMesh.up, lookDirection).z);
            if (angle != 0)
            {
                myMesh.transform.Rotate(new Vector3(0f, 0f, step));
            }
        }

    }
 

    protected override void OnStateChange()
    {
        // Until DataGame reports the low-level cache built, state changes are ignored completely,
        // including the base handler and the stage counters.
        if (!PanelData<DataGame>.i.HasBuiltLowLevelCache)
        {
            return;
        }

        base.OnStateChange();

        if (State == SwarmItem.STATE.Active)
        {
            PanelData<DataStage>.i.EnemyList.Add(myT);
            PanelData<DataStage>.i.CurrentEnemyCount++;
            PanelData<DataStage>.i.SpawnedEnemyCount++;
            // Expected coins are counted per class and match the drops in Destroyed: 1 for a
            // normal enemy, 100 for a boss and 5 for an elite. The boss test wins over elite.
            if (AiIsElite() == false && !AiIsBoss())
            {
                PanelData<DataStage>.i.MaxCoin++;
            }
            else if (AiIsBoss())
            {
                PanelData<DataStage>.i.CurrentBoss = this;
                PanelData<DataStage>.i.MaxCoin += 100;
            }
            else
            {
                PanelData<DataStage>.i.MaxCoin += 5;
            }

            // Boss levels 9, 10, 19, 20, 29 and 30 queue one or two henchmen. CreateHenchMan only
            // acts on Hard or Insane.
            if (AiIsBoss() || AiIsSuperBoss())
            {
                switch (PanelData<DataStage>.i.CurrentLevel)
                {
                    case 9:
                        {
                            CreateHenchMan( DataCache.EnemyType.Tier1C);
                            break;
                        }
                    case 10:
                        {
                            CreateHenchMan( DataCache.EnemyType.Tier1C);
                            CreateHenchMan( DataCache.EnemyType.Tier2C);
                            break;
                        }
                    case 19:
                        {
                            CreateHenchMan( DataCache.EnemyType.Tier3C);
                            break;
                        }
                    case 20:
                        {
                            CreateHenchMan(DataCache.EnemyType.Tier3C);
                            CreateHenchMan(DataCache.EnemyType.Tier4C);
                            break;
                        }
                    case 29:
                        {
                            CreateHenchMan(DataCache.EnemyType.Tier5C);
                            break;
                        }
                    case 30:
                        {
                            CreateHenchMan(DataCache.EnemyType.Tier5C);
                            CreateHenchMan(DataCache.EnemyType.Tier6C);
                            break;
                        }
                }
            }

            // Stats and the AI loop are set before EnterStage runs, so the ship is ready when
            // ImActive turns on.
            Reset();
            StartCoroutine(EnterStage());
        }
        else
        {
            this.Awake();//reset random key

            PanelData<DataStage>.i.EnemyList.Remove(myT);
            PanelData<DataStage>.i.CurrentEnemyCount--;

            // CurrentBoss is only cleared if it still points at this instance, so a second boss
            // stays registered.
            if (AiIsBoss() && PanelData<DataStage>.i.CurrentBoss == this)
            {
                PanelData<DataStage>.i.CurrentBoss = null;
            }

            // The pooled instance comes back as a normal enemy; CreateHenchManCR sets this flag
            // again when it needs a henchman.
            for (int i = 0; i < this.AIs.Length; i++)
            {
                this.AIs[i].IsHenchman = false;
            }
        }
    }


	/// <summary>
	/// Rebuilds a freshly activated enemy. It clears its flags, resets the AIs, applies the elite
	/// cap, builds Data for the current level and scales it by class, then replaces the trail,
	/// rearms the laser and restarts the AI loop. For example, on Insane an elite gets stat scale
	/// 2.5, and a boss with base hull 100 after Data.Reset ends with 2500.
	/// </summary>
	public void Reset()
	{

        int realLevel = PanelData<DataStage>.i.CurrentLevel;


        float Stats_Scale = BASE_STATS_SCALE;
        float Stats_Scale_Elite = BASE_STATS_SCALE_ELITE;
        float BossLifeScale = BASE_BOSS_LIFE_SCALE;



        switch (PanelData<DataStage>.i.Difficulty)
        { 
            case DataStage.DifficultyMode.Easy:
                Stats_Scale *= .75f;
                Stats_Scale_Elite *= .75f;
                BossLifeScale *= .75f;
                break;
            case DataStage.DifficultyMode.Normal:
                Stats_Scale *= 1f;
                Stats_Scale_Elite *= 1f;
                BossLifeScale *= 1f;
                break;
            case DataStage.DifficultyMode.Hard:
                Stats_Scale *= 1.1f;
                Stats_Scale_Elite *= 1.1f;
                BossLifeScale *= 1.1f;
                break;
            case DataStage.DifficultyMode.Insane:
                Stats_Scale *= 1.25f;
                Stats_Scale_Elite *= 1.25f;
                BossLifeScale *= 1.25f;
                break;
         
        }






		this.LifeEnabled = false;
		this.ImActive = false;
		this.ImDead = false;

		switch (this.EnemyType)
		{
			case DataCache.EnemyType.BOSS_1C:
			case DataCache.EnemyType.BOSS_1S:
            case DataCache.EnemyType.BOSS_2C:
            case DataCache.EnemyType.BOSS_2S:
            case DataCache.EnemyType.BOSS_3C:
            case DataCache.EnemyType.BOSS_3S:
                SpecialCount = 1;
				break;
		}

		this.AiReset();



		if (!this.AiIsBoss() && !this.AiIsHenchman() && this.AiIsElite())
		{
			// Over the stage's elite cap, only the first AI loses its elite flag. Otherwise the
			// slot is counted here, and Die gives it back.
			if (PanelData<DataStage>.i.CurrentElite >= PanelData<DataStage>.i.MaxElite)
			{
				this.AIs[0].IsElite = false;
			}
			else
			{
				PanelData<DataStage>.i.CurrentElite++;
			}
		} 

		this.Data = PanelData<DataHangar>.i.GetStageData(realLevel, realLevel, realLevel, this);

		if (this.AiIsElite())
		{
			this.Data.Reset(false, Stats_Scale_Elite, BASE_STATS_SCALEDAMAGE_ELITE);
		}
		else
		{
			this.Data.Reset(false, Stats_Scale, 1f);
		}

		// The boss multiplier stacks on the difficulty-scaled stats from Data.Reset. Hull is
		// refilled to the new base so the boss starts full.
		if (this.AiIsBoss())
		{
			this.Data.HullBase *= BossLifeScale;
			this.Data.Hull = this.Data.HullBase;

			this.Data.CooldownBase *= BossCooldownScale;
			this.Data.Cooldown = this.Data.CooldownBase;
		}


		if (this.Trail != null)
		{
			this.Trail.Kill();
			this.Trail = null;
		}

		if (this.AiIsBoss())
		{
			this.Trail = (PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.TrailBoss) as EffectLoop);
		}
		else if (this.AiIsElite())
		{
			this.Trail = (PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.TrailElite) as EffectLoop);
		}

		if (this.Trail != null)
		{
			this.Trail.Relocate(this.myT);
		}

		// The listed types fire the laser from one, two or three gun transforms, taken from AIs 0,
		// 1 and 2. Types not listed leave the laser's guns unchanged.
		if (this.Laser != null)
		{
			switch (this.EnemyType)
			{
				case DataCache.EnemyType.Tier1A:
				case DataCache.EnemyType.Tier1B:
				case DataCache.EnemyType.Tier1C:
				case DataCache.EnemyType.Tier2A:
				case DataCache.EnemyType.Tier2B:
                case DataCache.EnemyType.Tier2C:
                case DataCache.EnemyType.Tier3A:
                case DataCache.EnemyType.Tier3B:
                case DataCache.EnemyType.Tier3C:
                case DataCache.EnemyType.Tier4A:
                case DataCache.EnemyType.Tier4B:
                case DataCache.EnemyType.Tier4C:
                case DataCache.EnemyType.Tier5A:
                case DataCache.EnemyType.Tier5B:
                case DataCache.EnemyType.Tier5C:
                case DataCache.EnemyType.Tier6A:
                case DataCache.EnemyType.Tier6B:
                case DataCache.EnemyType.Tier6C:
                case DataCache.EnemyType.Tier7A:
                case DataCache.EnemyType.Tier7B:
                case DataCache.EnemyType.Tier7C:
                case DataCache.EnemyType.Tier8A:
                case DataCache.EnemyType.Tier8B:
                case DataCache.EnemyType.Tier8C:

                case DataCache.EnemyType.BOSS_1A:


                case DataCache.EnemyType.BOSS_2A:
				case DataCache.EnemyType.BOSS_2B:
				case DataCache.EnemyType.BOSS_2C:
				case DataCache.EnemyType.BOSS_2S:

                case DataCache.EnemyType.BOSS_3A:
                case DataCache.EnemyType.BOSS_3B:

                case DataCache.EnemyType.BOSS_4A:
                case DataCache.EnemyType.BOSS_4S:


                case DataCache.EnemyType.BOSS_5:
					this.Laser.Reset( new Transform[] { this.AIs[0].GunPosition }, this, this.Laser.LaserTime);
					break;
                case DataCache.EnemyType.BOSS_1B:
                case DataCache.EnemyType.BOSS_1C:
				case DataCache.EnemyType.BOSS_4B:
                case DataCache.EnemyType.BOSS_4C:
                    this.Laser.Reset( new Transform[] { this.AIs[0].GunPosition, this.AIs[1].GunPosition }, this, this.Laser.LaserTime);
					break;
                case DataCache.EnemyType.BOSS_1S:
                case DataCache.EnemyType.BOSS_3C:
                case DataCache.EnemyType.BOSS_3S:
					this.Laser.Reset( new Transform[] { this.AIs[0].GunPosition, this.AIs[1].GunPosition, this.AIs[2].GunPosition }, this, this.Laser.LaserTime);
					break;
			}
		}

		// ResetGraphics hides the life bar until the first hit. UpdateUI then pushes the refilled
		// hull to the boss bar or the life bar.
		this.ResetGraphics();
		this.UpdateUI();
		// Started by name, so that a second Reset of a live enemy (a henchman's, after its
		// activation) replaces the AI loop instead of running another beside it.
		base.StopCoroutine("AIThread");
		base.StopCoroutine("AIManager");
		base.StartCoroutine("AIManager");
	}



    /// <summary>
    /// Elite parts are shown only while an AI is elite. The life bar is hidden until BeenHit
    /// enables it.
    /// </summary>
    public void ResetGraphics()
    {
        for (int i = 0; i < EliteComponents.Length; i++)
        {
            EliteComponents[i].SetActiveRecursively(AiIsElite());
        }

        if (LifeBar != null)
        {
            LifeBar.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Moving enemies glide to a random stage point and can be hit and act after 0.45 s, before the
    /// glide ends. Enemies that cannot move are activated at once.
    /// </summary>
    private IEnumerator EnterStage()
    {
        if (AiCanMove())
        {
            Vector3 entryPoint = PanelData<DataStage>.i.GetRandomStagePoint(BASE_ENTER_POINT_LIMIT);
            iTween.MoveTo(base.gameObject, entryPoint, BASE_ENTER_TIME, 0f, EaseType.easeOutQuad);
            yield return new WaitForSeconds(BASE_ENTER_TIME*BASE_ACTIVE_TIME_RATIO);
            ImActive = true;
            yield return new WaitForSeconds(BASE_ENTER_TIME*(1f-BASE_ACTIVE_TIME_RATIO));
        }
        else
        {
            ImActive = true;
        }
    }

    /// <summary>
    /// Keeps x and sinks below the play area, then runs Die without Destroyed, so an escaping enemy
    /// gives no score or drops.
    /// </summary>
    private IEnumerator ExitStage()
    {
        Vector3 exitPoint = base.gameObject.transform.position;
        exitPoint.y = DataPlayer.i.GameBounds.yMin - BASE_EXIT_DISPLACEMENT;
        iTween.MoveTo(base.gameObject, exitPoint, BASE_EXIT_TIME, 0f, EaseType.easeInQuad);
        yield return new WaitForSeconds(BASE_EXIT_TIME);
        StartCoroutine(this.Die());
    }


    public override void BeenHit(float Damage, Vector3 impactPoint, bool physical)
    {
        // Reductions stack before the active check. For example, 40 damage with DamageReduction
        // 0.5 becomes 20, and 5 on a henchman.
        Damage *= DamageReduction;
        if (AiIsHenchman())
        {
            Damage *= BASE_HENCHMAN_DAMAGE_REDUCTION;
        }
        if (!ImActive)
        {
            return;
        }
        if (!LifeEnabled && !AiIsBoss())
        {
            LifeEnabled = true;
            LifeBar.gameObject.SetActiveRecursively(true);
        }
        Data.Hull -= Damage;
        UpdateUI();


        if (AiIsBoss() || AiIsSuperBoss())
        {
            // Below a quarter of hull, a boss with SpecialCount 1 requests its synced special. The
            // 2C and 2S bosses also switch EnemyManagerBoss2 into its special form, so that
            // component must exist on them.
            if (SpecialCount == 1 && Data.FilledHull < 0.25f)
            {
                switch (EnemyType)
                {
                    case DataCache.EnemyType.BOSS_1C:
                        {
                            if (SetSyncedAttack(HelperSkillAttack.AttackType.BOSS_1C_SpeedMayhem)) { SpecialCount--; }
                            break;
                        }
                    case DataCache.EnemyType.BOSS_1S:
                        {
                            if (SetSyncedAttack(HelperSkillAttack.AttackType.BOSS_1S_SpeedMayhemElite)) { SpecialCount--; }
                            break;
                        }
                    case DataCache.EnemyType.BOSS_2C:
                        {
                            if (SetSyncedAttack(HelperSkillAttack.AttackType.BOSS_2C_MissileRain)) { SpecialCount--; gameObject.GetComponent<EnemyManagerBoss2>().ChangeStatus(EnemyManagerBoss2.StatusType.special); }
                            break;
                        }
                    case DataCache.EnemyType.BOSS_2S:
                        {
                            if (SetSyncedAttack(HelperSkillAttack.AttackType.BOSS_2S_MissileRainElite)) { SpecialCount--; gameObject.GetComponent<EnemyManagerBoss2>().ChangeStatus(EnemyManagerBoss2.StatusType.special); }
                            break;
                        }
                    case DataCache.EnemyType.BOSS_3C:
                        {
                            if (SetSyncedAttack(HelperSkillAttack.AttackType.BOSS_3C_LaserBlast)) { SpecialCount--; }
                            break;
                        }
                    case DataCache.EnemyType.BOSS_3S:
                        {
                            if (SetSyncedAttack(HelperSkillAttack.AttackType.BOSS_3S_LaserBlastElite)) { SpecialCount--; }
                            break;
                        }
                }
            }
        }



        // CanDie is cleared first, so further hits at or below zero hull cannot run PlayerKill a
        // second time.
        if ((this.Data.Hull <= 0f) && this.Data.CanDie)
        {
            this.Data.CanDie = false;
            this.PlayerKill();
        }
    }

    public void BeenDisrupted(float time)
    {
        this.DisruptionLeft = time;
    }

    public void BeenDisrupted()
    {
        this.BeenDisrupted(BASE_DISRUPTION_WHEN_HIT);
    }

    /// <summary>
    /// Bosses drive the shared stage boss bar; other enemies need their own LifeBar.
    /// </summary>
    private void UpdateUI()
    {
        if (AiIsBoss())
        {
            PanelUI<UIStage>.UI.SetBoss(Data.FilledHull);
        }
        else
        {
            LifeBar.sliderValue = Data.FilledHull;
        }
    }

    public void PlayerKill()
    {
        Destroyed();
        StartCoroutine(Die());
    }

    private void Destroyed()
    {
        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.EnemyExplosion);
        DataPlayer.i.Data.Combo++;
        // Combo rises before scoring. For example, ScoreValue 10 at level 3 with the combo going
        // from 4 to 5 adds 150.
        DataPlayer.i.Data.Score += (ScoreValue * AiLevel() * DataPlayer.i.Data.Combo);
        PanelData<DataStage>.i.KilledEnemyCount++;
        SwarmItem sItem = null;

        if (AiIsBoss())
        {
            EffectOneShoot eoExplosion;
            eoExplosion = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.Explosion_Enemy_Boss) as EffectOneShoot;
            eoExplosion.Reset(transform.position);
        }
        else if (AiIsElite())
        {
            EffectSprite eoExplosion;
            eoExplosion = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.Explosion_Enemy_Elite) as EffectSprite;
            eoExplosion.Reset(transform.position);
        }
        else
        {
            EffectSprite eoExplosion;
            eoExplosion = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.Explosion_Enemy) as EffectSprite;
            eoExplosion.Reset(transform.position);
        }

        // A dead henchman asks the current boss for a replacement of the same type. The
        // replacement spawns 10 s later, and only on Hard or Insane.
        if (AiIsHenchman())
        {
            if (PanelData<DataStage>.i.CurrentBoss != null)
            {
                PanelData<DataStage>.i.CurrentBoss.CreateHenchMan(EnemyType);
            }
        }



        // Coin drops are made only in campaign, one per kill, by the same class split used for
        // MaxCoin.
        if (PanelData<DataStage>.i.CurrentGameType == DataStage.GameType.Campaign)
        {
            if (!AiIsElite() && !AiIsBoss())
            {
                sItem = PanelData<DataCache>.i.Bonus.ActivateItem((int)DataCache.BonusType.Coin);
            }
            else if (AiIsBoss())
            {
                sItem = PanelData<DataCache>.i.Bonus.ActivateItem((int)DataCache.BonusType.BossCoin);
            }
            else
            {
                sItem = PanelData<DataCache>.i.Bonus.ActivateItem((int)DataCache.BonusType.EliteCoin);
            }

            sItem.transform.position = transform.position;
            EnemyBonus bItem = sItem.gameObject.GetComponent<EnemyBonus>();
            bItem.Reset();
        }

        float attainmentChance = BonusChance[(int)PanelData<DataStage>.i.Difficulty];

        // Elites roll at 1.5 times the difficulty chance. A second roll then picks the bonus from
        // the cumulative thresholds.
        if (UnityEngine.Random.Range(0f, 1f) < (AiIsElite() ? attainmentChance * 1.5f : attainmentChance))
        {
            float roll = UnityEngine.Random.Range(0f, 1f);
            if (roll < BASE_BONUS_AMMO)
            {
                sItem = PanelData<DataCache>.i.Bonus.ActivateItem((int)DataCache.BonusType.AmmoBoost);
            }
            else if (roll < BASE_BONUS_ENGINE)
            {
                sItem = PanelData<DataCache>.i.Bonus.ActivateItem((int)DataCache.BonusType.EngineBoost);
            }
            else if (roll < BASE_BONUS_OL)
            {
                sItem = PanelData<DataCache>.i.Bonus.ActivateItem((int)DataCache.BonusType.OLBoost);
            }
            else if (roll < BASE_BONUS_SHOOTING)
            {
                sItem = PanelData<DataCache>.i.Bonus.ActivateItem((int)DataCache.BonusType.ShootingBoost);
            }
            else if (roll < BASE_BONUS_WEAPON)
            {
                if (DataPlayer.i.Data.WeaponLevelBase < EntityData.MaxWeaponLevel)
                {
                    sItem = PanelData<DataCache>.i.Bonus.ActivateItem((int)DataCache.BonusType.WeaponBoost);
                }
                else
                {
                    sItem = null;
                }
            }



            // A maxed weapon level leaves sItem null, so nothing is placed.
            if ( sItem!=null){
                
                sItem.transform.position = transform.position;
                EnemyBonus bItem = sItem.gameObject.GetComponent<EnemyBonus>();
                bItem.Reset();
           }

        }
    }
     



    /// <summary>
    /// Waits for a firing laser to finish before stopping coroutines. StopAllCoroutines ends the AI
    /// threads, the tweens' coroutines and a pending Boss2 ChangeBack. KillDelayed is started
    /// afterwards, so it survives.
    /// </summary>
    public virtual IEnumerator Die()
    {

        if(Laser!=null){
            Laser.Disable();

            while(Laser.IsFiring){
                yield return new WaitForEndOfFrame();
           }
        }

        ImActive = false;
        StopAllCoroutines();
        iTween.Stop(this.gameObject);
        // Independent AIs run TakePosesion before the ship is removed.
        if (AiIsIndependent())
        {
            for (int i = 0; i < AIs.Length; i++)
            {
                AIs[i].TakePosesion();
            }
        }
        // Gives back the elite slot counted in Reset, under the same conditions.
        if (!AiIsBoss() && !AiIsHenchman() && AiIsElite())
        {
            PanelData<DataStage>.i.CurrentElite--;
        }
        // A boss only counts as beaten while the player is alive and the stage is playing.
        if (AiIsBoss() && !DataPlayer.i.Data.IsDead && PanelData<DataStage>.i.IsPlaying)
        {
            PanelData<DataStage>.i.BeatenBosses++;
            // In campaign the dying BOSS_4S hands its stage to BOSS_5 (BOSS410_EXIT), so the stage
            // stays in boss.
            PanelData<DataStage>.i.IsInBoss = EnemyType == DataCache.EnemyType.BOSS_4S && PanelData<DataStage>.i.CurrentGameType == DataStage.GameType.Campaign;
            // In campaign, any boss except BOSS_4S clears the stage. In boss battle, the stage
            // clears once the beaten count equals the pending bosses.
            if (((PanelData<DataStage>.i.CurrentGameType == DataStage.GameType.Campaign) && EnemyType!=  DataCache.EnemyType.BOSS_4S )|| ((PanelData<DataStage>.i.CurrentGameType == DataStage.GameType.BossBattle) && PanelData<DataStage>.i.BeatenBosses == PanelData<DataStage>.i.PendingBosses.Count))
            {
                PanelData<DataStage>.i.StageIsClear = true;
                PanelData<DataStage>.i.FinishStage(false);
            }
        }
        if (AiIsBoss() || AiIsSuperBoss())
        {
            PanelData<DataCamera>.i.LerpCameraFovToUserMode(1f);
        }
        StartCoroutine(KillDelayed());
        yield break;
    }

    /// <summary>
    /// Kill runs one frame-end later, after Die's own work has finished.
    /// </summary>
    private IEnumerator KillDelayed()
    {
        yield return new WaitForEndOfFrame();
        Kill();
    }


    /// <summary>
    /// Empty overrides, so collisions trigger nothing on these enemies.
    /// </summary>
    public override void OnCollisionEnter(Collision collision)
    {
    }

    public override void CollisionDetected(string gridName, Collider collider, Vector3 position)
    {
         
    }

    /// <summary>
    /// Threads are started by name with their index, so that Reset can stop them by name. Each
    /// tick, a henchman whose boss is gone takes Hull × 200 damage; for example, 30 hull becomes
    /// 6000, or 1500 after the henchman quarter, and it dies through the normal kill path. When no
    /// actions are left the ship exits.
    /// </summary>
    private IEnumerator AIManager()
    {
        for (int i = 0; i < AIs.Length; i++)
        {
            StartCoroutine("AIThread", i);
        }
        while (!ImDead && AiActionsLeft() > 0f)
        {
            yield return new WaitForSeconds(BASE_AI_PER_SECOND);
            if (AiIsHenchman() && PanelData<DataStage>.i.CurrentBoss == null)
            {
                BeenHit(Data.Hull * 200f, myT.position, false);
            }
        }
        StartCoroutine(ExitStage());
    }

    /// <summary>
    /// Each tick rolls in [0,1). An active AI that is not firing attacks when the roll is above its
    /// threshold and evades otherwise, waiting for that action to finish. For example, a threshold
    /// of 0.7 attacks about 30% of the time. The AI then drains disruption, waits out any pause in
    /// 0.1 s steps, and sleeps one tick.
    /// </summary>
    private IEnumerator AIThread(int aiIndex)
    {
        while (true)
        {
            float nextActionType = UnityEngine.Random.Range(0f, 1f);
            if (ImActive && !AIs[aiIndex].IsFiring)
            {

                if (DisruptionLeft <= 0f)
                {
                    if (nextActionType > AIs[aiIndex].AttackThresshold)
                    {
                        yield return StartCoroutine(AIs[aiIndex].Attack());
                    }
                    else
                    {
                        yield return StartCoroutine(AIs[aiIndex].Evade());
                    }
                }
                while (DisruptionLeft > 0f)
                {
                    // Each pass takes off and waits the same amount, 1/15 × GameSpeed ×
                    // ElapsedTime.
                    DisruptionLeft -= BASE_AI_PER_SECOND * PanelData<DataStage>.i.GameSpeed * PanelData<DataStage>.i.ElapsedTime;
                    yield return new WaitForSeconds(BASE_AI_PER_SECOND * PanelData<DataStage>.i.GameSpeed * PanelData<DataStage>.i.ElapsedTime);
                }
                while (PanelData<DataStage>.i.GameIsPaused)
                {
                    yield return new WaitForSeconds(BASE_AI_PAUSE_TIME);
                }
                yield return new WaitForSeconds(BASE_AI_PER_SECOND);
            }
            else
            {
                yield return new WaitForSeconds(BASE_AI_PER_SECOND);
            }
        }
    }

    /// <summary>
    /// On Easy and Normal this does nothing, so bosses there get no henchmen and dead henchmen are
    /// not replaced.
    /// </summary>
    public void CreateHenchMan(DataCache.EnemyType enemyType)
    {
        if (PanelData<DataStage>.i.Difficulty == DataStage.DifficultyMode.Hard || PanelData<DataStage>.i.Difficulty == DataStage.DifficultyMode.Insane)
        {
            base.StartCoroutine(this.CreateHenchManCR(enemyType));
        }
    }

    /// <summary>
    /// After the delay, a pooled enemy of the given type is placed at the boss spawn point on the
    /// game depth plane. Activation has already run its Reset, so it is reset again as a henchman.
    /// </summary>
    private IEnumerator CreateHenchManCR(DataCache.EnemyType enemyType)
    {
        yield return StartCoroutine(AIProxy.WaitForTime(BASE_HENCHMAN_SPAWN_TIME));
        SwarmItem sItem = PanelData<DataCache>.i.Enemies.ActivateItem((int)enemyType);
        sItem.Position = new Vector3(PanelData<DataStage>.i.BossSpawnPoint.position.x, PanelData<DataStage>.i.BossSpawnPoint.position.y, DataPlayer.i.GameDepthPlane);
        EnemyManager eItem = sItem.gameObject.GetComponent<EnemyManager>();
        // Activation already ran Reset before the flag was set, counting an elite henchman as an
        // elite that Die will not give back.
        if (!eItem.AiIsBoss() && eItem.AiIsElite())
        {
            PanelData<DataStage>.i.CurrentElite--;
        }
        for (int j = 0; j < eItem.AIs.Length; j++)
        {
            eItem.AIs[j].IsHenchman = true;
        }
        // The second Reset chooses SpecialCount, the elite cap and the laser guns by EnemyType and
        // the henchman flag, so both are set first.
        eItem.EnemyType = enemyType;
        eItem.Reset();
    }

}

/// <summary>
/// A boss with three forms. In offense it takes damage and drops into defense at hull thresholds.
/// In defense it ignores every hit. In special, set by the base BeenHit for BOSS_2C and 2S, it
/// takes damage again.
/// </summary>
public class EnemyManagerBoss2 : EnemyManager
{



    public Mesh DefenseMesh;
    public Mesh OfenseMesh;
    public Mesh SpecialMesh;
    public Material DefenseMaterial;
    public Material OfenseMaterial;
    public Material SpecialMaterial;
    public GameObject MeshHolder;
    StatusType Status;
    /// <summary>
    /// ChangeBack picks a defense time in this range and multiplies it by the time scale.
    /// </summary>
    public float DefenseMinTime=5f;
    public float DefenseMaxTime=10f;
    /// <summary>
    /// Remaining defense phases; reset on activation to 1, or 2 for BOSS_2S.
    /// </summary>
    public int DefenseCount=1;
     

    /// <summary>
    /// The form and count are set before the base handler runs Reset and EnterStage.
    /// </summary>
    protected override void OnStateChange()
    {
        if (State == SwarmItem.STATE.Active)
        {
            ChangeStatus(StatusType.ofense);
            DefenseCount = 1;
            if (EnemyType == DataCache.EnemyType.BOSS_2S)
            {
                DefenseCount = 2;
            }
        }
        base.OnStateChange();
    }

    public override void BeenHit(float Damage, Vector3 impactPoint, bool physical)
    {
        switch (this.Status)
        {
            case StatusType.ofense:
                base.BeenHit(Damage, impactPoint, physical);
                switch (this.EnemyType)
                {
                    case DataCache.EnemyType.BOSS_2A:
                    case DataCache.EnemyType.BOSS_2B:
                    case DataCache.EnemyType.BOSS_2C:
                        // A, B and C defend once below half hull, for 5 to 10 s.
                        if (DefenseCount==1 && Data.FilledHull < .5f)
                        { 
                            ActivateDefense(1f);
                        }
                        break;

                    case DataCache.EnemyType.BOSS_2S:
                        // && binds before ||. BOSS_2S defends first below 50% and again below 10%,
                        // each time for twice the time, 10 to 20 s.
                        if (DefenseCount==2 && Data.FilledHull < .5f || DefenseCount==1 && Data.FilledHull < .1f)
                        {
                            ActivateDefense(2f);
                        }
                        break;

                }
                break;
            case StatusType.defense:
                break;
            case StatusType.special:
                base.BeenHit(Damage, impactPoint, physical);
                break;
        }
    }

    /// <summary>
    /// The count is spent before the switch, so the same threshold cannot trigger again.
    /// </summary>
    private void ActivateDefense(float timeScale)
    {
        DefenseCount--;
        ChangeStatus(StatusType.defense);
        base.StartCoroutine(ChangeBack(timeScale));
    }

    /// <summary>
    /// Plays the change effect and swaps MeshHolder's mesh and material; MeshHolder needs a
    /// MeshFilter and a MeshRenderer.
    /// </summary>
    public void ChangeStatus(StatusType newStatus)
    {
        EffectOneShoot eoBlowUp = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.StatusChangeBoss) as EffectOneShoot;
        eoBlowUp.Reset(myT);

        this.Status = newStatus;
        Mesh mMesh = null;
        Material mMaterial = null;
        switch (newStatus)
        {
            case StatusType.ofense:
                mMesh = OfenseMesh;
                mMaterial = OfenseMaterial;
                break;

            case StatusType.defense:
                mMesh = DefenseMesh;
                mMaterial = DefenseMaterial;
                break;

            case StatusType.special:
                mMesh = SpecialMesh;
                mMaterial = SpecialMaterial;
                break;
        }
        MeshHolder.GetComponent<MeshFilter>().mesh = mMesh;
        MeshHolder.GetComponent<MeshRenderer>().material = mMaterial;
    }

    /// <summary>
    /// When the time ends it sets offense, whatever the current form is at that moment.
    /// </summary>
    private IEnumerator ChangeBack(float timeScale)
    {
        float time = UnityEngine.Random.Range(DefenseMinTime, DefenseMaxTime);
        yield return new WaitForSeconds(time * timeScale);
        ChangeStatus(StatusType.ofense);
    }

    public enum StatusType
    {
        ofense,
        defense,
        special
    }
}


/// <summary>
/// Splits off AIs 1 and 2 once per activation when hull falls below the type's threshold: 25% for
/// 3B, 50% for 3C and 75% for 3S. It needs at least three AIs.
/// </summary>
public class EnemyManagerBoss3 : EnemyManager
{
    private bool Detached;

    public override void BeenHit(float Damage, Vector3 impactPoint, bool physical)
    {
        base.BeenHit(Damage, impactPoint, physical);
        switch (this.EnemyType)
        {
            case DataCache.EnemyType.BOSS_3B:
                if (Data.FilledHull < .25f && !Detached)
                {
                    DetachAis();
                }
                break;

            case DataCache.EnemyType.BOSS_3C:
                if (Data.FilledHull < .5f && !Detached)
                {
                    DetachAis();
                }
                break;

            case DataCache.EnemyType.BOSS_3S:
                if (Data.FilledHull < .75f && !Detached)
                {
                    DetachAis();
                }
                break;
        }
    }


    /// <summary>
    /// The flag is set first, so later hits do not detach again. Marking the AIs independent also
    /// makes Die call TakePosesion on them.
    /// </summary>
    public void DetachAis()
    {
        Detached = true;
        EffectOneShoot eoBlowUp = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.StatusChangeBoss) as EffectOneShoot;
        eoBlowUp.Reset(myT);

        AIs[1].IsIndependent = true;
        AIs[2].IsIndependent = true;

        AIs[1].Reset(AIs[1].Index);
        AIs[2].Reset(AIs[2].Index);
    }


    protected override void OnStateChange()
    {
        // Clears the flag when the instance goes back to the pool, so the next activation can
        // detach again.
        if (State == SwarmItem.STATE.Inactive)
        {
            Detached = false;
        }
        base.OnStateChange();
    }
}
