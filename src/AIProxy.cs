using System.Collections;
using UnityEngine;

/// <summary>
/// One AI of an enemy. EnemyManager runs a thread per AIProxy in its AIs and calls Attack or Evade;
/// the flags set by the scene decide how the owner turns its mesh and what kind of enemy it is.
/// </summary>
public class AIProxy : MonoBehaviour
{
    /// <summary>
    /// The first 24 tiers stand for DataCache.EnemyType Tier1A..Tier8C in order, so a tier below
    /// BOSS_25 also indexes the Enemies pool. BOSS_01..BOSS_67 have attack tables in
    /// HelperSkillAttack; the BOSS_5 tiers have none.
    /// </summary>
    public enum EnemyTierType
    {
        BOSS_01, BOSS_02, BOSS_03, BOSS_04, BOSS_05, BOSS_06, BOSS_07, BOSS_08, BOSS_09, BOSS_10,
        BOSS_11, BOSS_12, BOSS_13, BOSS_14, BOSS_15, BOSS_16, BOSS_17, BOSS_18, BOSS_19, BOSS_20,
        BOSS_21, BOSS_22, BOSS_23, BOSS_24, BOSS_25, BOSS_26, BOSS_27, BOSS_28, BOSS_29, BOSS_30,
        BOSS_31, BOSS_32, BOSS_33, BOSS_34, BOSS_35, BOSS_36, BOSS_37, BOSS_38, BOSS_39, BOSS_40,
        BOSS_41, BOSS_42, BOSS_43, BOSS_44, BOSS_45, BOSS_46, BOSS_47, BOSS_48, BOSS_49, BOSS_50,
        BOSS_51, BOSS_52, BOSS_53, BOSS_54, BOSS_55, BOSS_56, BOSS_57, BOSS_58, BOSS_59, BOSS_60,
        BOSS_61, BOSS_62, BOSS_63, BOSS_64, BOSS_65, BOSS_66, BOSS_67,
        BOSS_5A, BOSS_5B, BOSS_5C, BOSS_5S
    }

    /// <summary>
    /// Set by EnemyManager.SetSyncedAttack. The first AI to pass the sync barrier of a special attack
    /// clears it, so the cinematic runs once however many AIs the boss has.
    /// </summary>
    public static bool CanExecuteSync = false;

    private const float BASE_ACTIONS = 10f;
    private const float BASE_ACTIONS_ELITE_SCALE = 2f;

    /// <summary>
    /// The BOSS_5 tiers fire the owner's laser, which has no cooldown of its own.
    /// </summary>
    private const float BASE_TIERLESS_COOLDOWN = 3f;

    private const float BASE_TELEPORT_CHANCE = .2f;
    private const float BASE_FULLJUMP_CHANCE = .3f;
    private const float BASE_FULLJUMP_MINTIME = 2f;
    private const float BASE_FULLJUMP_MAXTIME = 4f;

    public EnemyManager myOwner;
    public Transform GunPosition;
    public EnemyTierType EnemyTier;
    public int Index;
    public int Level;
    public float ActionsLeft;
    public float AttackThresshold;

    public bool CanEvade = true;
    public bool IsTargetting;
    public bool IsChasing;
    public bool IsFiringLaser;
    public bool IsFiring;
    public bool IsIndependent;
    public bool IsElite;
    public bool IsHenchman;
    public bool IsBoss;
    public bool IsSuperBoss;

    public bool SyncOn;
    public HelperSkillAttack.AttackType SyncAttack = HelperSkillAttack.AttackType.None;

    // The scene's values of the flags that play changes, kept from the first Reset.
    private bool defaultsSaved;
    private bool defaultIsTargetting;
    private bool defaultIsChasing;
    private bool defaultIsIndependent;
    private bool defaultIsElite;

    /// <summary>
    /// Counts game time down only while the game is not paused, so a pause stretches the wait.
    /// </summary>
    public static IEnumerator WaitForTime(float seconds)
    {
        while (seconds > 0f)
        {
            if (!PanelData<DataStage>.i.GameIsPaused)
            {
                seconds -= PanelData<DataStage>.i.ElapsedTime;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Readies the AI for a spawn. Also called by EnemyManagerBoss3.DetachAis on a live boss, so
    /// IsIndependent and the sync go back to their start only when the owner is not yet active.
    /// IsHenchman is left alone: EnemyManager sets and clears it.
    /// </summary>
    public void Reset(int index)
    {
        if (!defaultsSaved)
        {
            defaultsSaved = true;
            defaultIsTargetting = IsTargetting;
            defaultIsChasing = IsChasing;
            defaultIsIndependent = IsIndependent;
            defaultIsElite = IsElite;
        }

        Index = index;
        if (myOwner == null)
        {
            myOwner = FindOwner();
        }
        Level = PanelData<DataStage>.i.CurrentLevel;

        // A live boss also keeps the synced attack it has handed out, or the AIs waiting on it
        // would wait for ever.
        if (!myOwner.ImActive)
        {
            IsIndependent = defaultIsIndependent;
            SyncOn = false;
            SyncAttack = HelperSkillAttack.AttackType.None;
        }
        // EnemyManager.Reset may have demoted the elite on a previous spawn.
        IsElite = defaultIsElite;
        IsTargetting = defaultIsTargetting;
        IsChasing = defaultIsChasing;
        IsFiring = false;
        IsFiringLaser = false;

        // Bosses and henchmen never run out of actions, so they never leave the stage on their own.
        if (IsBoss || IsSuperBoss || IsHenchman)
        {
            ActionsLeft = float.PositiveInfinity;
        }
        else
        {
            ActionsLeft = IsElite ? BASE_ACTIONS * BASE_ACTIONS_ELITE_SCALE : BASE_ACTIONS;
        }

        HelperSkillAttack.SkillCategory category = HasAttackTable()
            ? HelperSkillAttack.GetRandomAttackSkillCategory(CanUseSpecialAttacks(), EnemyTier)
            : HelperSkillAttack.SkillCategory.SpecialAttack;
        AttackThresshold = HelperSkillAttack.GetRandomAttackThresshold(EnemyTier, category);
    }

    public IEnumerator Attack()
    {
        IsFiring = true;

        // No attack starts while the game is paused.
        while (PanelData<DataStage>.i.GameIsPaused)
        {
            yield return null;
        }

        if (SyncAttack != HelperSkillAttack.AttackType.None)
        {
            yield return StartCoroutine(SyncedAttack());
        }
        else if (!HasAttackTable())
        {
            yield return StartCoroutine(TierlessAttack());
        }
        else
        {
            HelperSkillAttack.SkillCategory category = HelperSkillAttack.GetRandomAttackSkillCategory(CanUseSpecialAttacks(), EnemyTier);
            HelperSkillAttack.AttackType attack = HelperSkillAttack.GetRandomAttackSkill(EnemyTier, category);

            // A synced attack picked from the table is handed to every AI of the owner; alone, or
            // while another sync is pending, it runs as a plain attack.
            if (HelperSkillAttack.IsSyncedAttack(attack) && myOwner.AIs.Length > 1 && myOwner.SetSyncedAttack(attack))
            {
                yield return StartCoroutine(SyncedAttack());
            }
            else
            {
                yield return StartCoroutine(RunAttack(attack));
            }
        }

        IsFiring = false;
    }

    public IEnumerator Evade()
    {
        if (!CanEvade)
        {
            yield break;
        }

        while (PanelData<DataStage>.i.GameIsPaused)
        {
            yield return null;
        }

        GameObject go = MovingObject();
        float roll = Random.Range(0f, 1f);

        if (CanUseSpecialAttacks() && roll < BASE_TELEPORT_CHANCE)
        {
            yield return StartCoroutine(HelperSkillEvasion.TeleportJump(this, go));
        }
        else if (roll < BASE_TELEPORT_CHANCE + BASE_FULLJUMP_CHANCE)
        {
            float travelTime = Random.Range(BASE_FULLJUMP_MINTIME, BASE_FULLJUMP_MAXTIME) / PanelData<DataStage>.i.GameSpeed;
            yield return StartCoroutine(HelperSkillEvasion.FullJump(this, go, travelTime, true));
        }
        else
        {
            yield return StartCoroutine(HelperSkillEvasion.Jump(this, go));
        }
    }

    /// <summary>
    /// Called for every AI when the owner dies. An independent AI lives on as an enemy of the pool
    /// item its tier stands for (Tier1A..Tier8C), where it was; other tiers have no pool item.
    /// </summary>
    public void TakePosesion()
    {
        if (!IsIndependent)
        {
            return;
        }
        // Cleared so a second Die on the same owner does not spawn it twice.
        IsIndependent = false;

        // Nothing is spawned while the stage is being cleared.
        if (!PanelData<DataStage>.i.IsPlaying || DataPlayer.i.Data.IsDead)
        {
            return;
        }
        if ((int)EnemyTier > (int)DataCache.EnemyType.Tier8C)
        {
            return;
        }

        SwarmItem sItem = PanelData<DataCache>.i.Enemies.ActivateItem((int)EnemyTier);
        if (sItem != null)
        {
            sItem.Position = new Vector3(transform.position.x, transform.position.y, DataPlayer.i.GameDepthPlane);
        }
    }

    private IEnumerator RunAttack(HelperSkillAttack.AttackType attack)
    {
        ActionsLeft = Mathf.Max(0f, ActionsLeft - HelperSkillAttack.GetAttackActionCost(attack));
        IsFiringLaser = attack == HelperSkillAttack.AttackType.Laser || attack == HelperSkillAttack.AttackType.LaserFan;

        yield return StartCoroutine(HelperSkillAttack.ExecuteAttack(this, MovingObject(), attack, Level, IsElite));

        // LaserFan switches targetting and chasing on; the mesh goes back to its usual turning.
        IsFiringLaser = false;
        IsTargetting = defaultIsTargetting;
        IsChasing = defaultIsChasing;
    }

    /// <summary>
    /// Waits until every AI of the owner is SyncOn, then runs the attack. The SyncOn check in the
    /// wait lets an AI through if the owner was unsynced meanwhile, so it never waits forever.
    /// </summary>
    private IEnumerator SyncedAttack()
    {
        HelperSkillAttack.AttackType attack = SyncAttack;
        SyncOn = true;

        while (SyncOn && !myOwner.AiIsSynced())
        {
            yield return null;
        }

        // Only cleared if no newer sync replaced it while waiting.
        if (SyncAttack == attack)
        {
            SyncAttack = HelperSkillAttack.AttackType.None;
        }

        if (HelperSkillAttack.IsSpecialAttack(attack))
        {
            if (CanExecuteSync)
            {
                CanExecuteSync = false;
                HelperSkillAttack.IsExecutingSpecialSkill = true;
                yield return StartCoroutine(SpecialAttack(attack));
                HelperSkillAttack.IsExecutingSpecialSkill = false;
            }
            else
            {
                while (HelperSkillAttack.IsExecutingSpecialSkill)
                {
                    yield return null;
                }
            }
        }
        else
        {
            yield return StartCoroutine(RunAttack(attack));
        }

        myOwner.UnsyncAi();
    }

    /// <summary>
    /// The boss specials are cinematics; they run on the cinematic manager so they end properly
    /// even if this enemy's coroutines are stopped.
    /// </summary>
    private IEnumerator SpecialAttack(HelperSkillAttack.AttackType attack)
    {
        CinematicManager cinematics = MANAGERS.Cinematics;
        IEnumerator move = null;

        switch (attack)
        {
            case HelperSkillAttack.AttackType.BOSS_1C_SpeedMayhem:
                move = cinematics.ExecuteBOSS1_SpecialMove(false);
                break;
            case HelperSkillAttack.AttackType.BOSS_1S_SpeedMayhemElite:
                move = cinematics.ExecuteBOSS1_SpecialMove(true);
                break;
            case HelperSkillAttack.AttackType.BOSS_2C_MissileRain:
                move = cinematics.ExecuteBOSS2_SpecialMove(false);
                break;
            case HelperSkillAttack.AttackType.BOSS_2S_MissileRainElite:
                move = cinematics.ExecuteBOSS2_SpecialMove(true);
                break;
            case HelperSkillAttack.AttackType.BOSS_3C_LaserBlast:
                move = cinematics.ExecuteBOSS3_SpecialMove(false);
                break;
            case HelperSkillAttack.AttackType.BOSS_3S_LaserBlastElite:
                move = cinematics.ExecuteBOSS3_SpecialMove(true);
                break;
        }

        // A move in progress would be paused by the cinematic and resumed after it, from the old
        // place.
        iTween.Stop(myOwner.gameObject);
        yield return cinematics.StartCoroutine(move);
    }

    /// <summary>
    /// The BOSS_5 tiers have no attack table: they fire the owner's laser, then cool down.
    /// </summary>
    private IEnumerator TierlessAttack()
    {
        if (myOwner.Laser != null)
        {
            yield return StartCoroutine(RunAttack(HelperSkillAttack.AttackType.Laser));
        }
        yield return StartCoroutine(WaitForTime(BASE_TIERLESS_COOLDOWN * myOwner.Data.CooldownRatio));
    }

    private bool HasAttackTable()
    {
        return EnemyTier <= EnemyTierType.BOSS_67;
    }

    private bool CanUseSpecialAttacks()
    {
        return IsElite || IsBoss || IsSuperBoss;
    }

    /// <summary>
    /// An independent AI moves its own object; the others move the whole enemy.
    /// </summary>
    private GameObject MovingObject()
    {
        return IsIndependent ? gameObject : myOwner.gameObject;
    }

    private EnemyManager FindOwner()
    {
        Transform t = transform;
        while (t != null)
        {
            EnemyManager owner = t.GetComponent<EnemyManager>();
            if (owner != null)
            {
                return owner;
            }
            t = t.parent;
        }
        return null;
    }
}
