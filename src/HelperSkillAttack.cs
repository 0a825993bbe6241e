/*
 * Drives enemy attacks. A per-tier table lists which attacks an enemy may use in each of three
 * categories, and coroutines fire pooled bullets in shaped volleys. A caller rolls a category with
 * GetRandomAttackSkillCategory, draws an attack from that tier's list with GetRandomAttackSkill,
 * can price it with GetAttackActionCost, and runs it by starting the enumerator that ExecuteAttack
 * returns. Every pattern creates its bullets through GetNewBullet, which places them at the AI's
 * gun on the game depth plane. Every pattern except Laser ends with a wait scaled by the owner's
 * CooldownRatio, so the coroutine's length also serves as the attack's cooldown. Bullet counts for
 * bursts, rotations and teleports grow with difficulty and stage level through GetBulletCount.
 */
using System.Collections;
using Vibratoid.VisualizerStudio;
using UnityEngine;
using System.Collections.Generic;
public static class HelperSkillAttack {
  public static bool IsExecutingSpecialSkill = false;
  /// <summary>
  /// Cumulative cutoffs for the category roll in GetRandomAttackSkillCategory. A roll below 0.5 is
  /// weak, a roll from 0.5 up to 0.65 is strong, and the rest is special (elite only).
  /// BASE_SPECIAL_SKILL_BASELINE is not read by that roll; the top band is simply whatever remains
  /// above 0.65.
  /// </summary>
  private const float BASE_WEAK_SKILL_BASELINE = 0.5f;
  private const float BASE_STRONG_SKILL_BASELINE = 0.65f;
  private const float BASE_SPECIAL_SKILL_BASELINE = 1f;
  
  /// <summary>
  /// Per-category values handed back unchanged by GetRandomAttackThresshold, rising from weak to
  /// special.
  /// </summary>
  private const float BASE_WEAK_SKILL_THRESSHOLD = 0.15f;
  private const float BASE_STRONG_SKILL_THRESSHOLD = 0.25f;
  private const float BASE_SPECIAL_SKILL_THRESSHOLD = 0.35f;

  /// <summary>
  /// Explicit values 0 to 2. These are the inner keys of AttackInfoHashList, so each tier entry is
  /// expected to list all three.
  /// </summary>
  public enum SkillCategory {
    WeakAttack = 0,
    StrongAttack = 1,
    SpecialAttack = 2
  }

  /// <summary>
  /// Multiplies the normal cooldown to give the short pause between the two volleys of a dual shot.
  /// For example, a 2 second cooldown at CooldownRatio 1 gives a 0.5 second gap.
  /// </summary>
  private const float BASE_DUALSHOOT_COOLDOWN_MODIFIER = 0.25f;
  
  //***Special Skil Inventory
  private const float BASE_TELEPORTSHOOT_COOLDOWN = 3f;
  /// <summary>
  /// Base number of teleport-and-fire steps. It passes through GetBulletCount, so difficulty and
  /// level change it.
  /// </summary>
  private const int BASE_TELEPORTSHOOT_COUNT = 4;
  /// <summary>
  /// Pause after each teleport volley. Unlike most waits here, it is not scaled by CooldownRatio.
  /// </summary>
  private const float BASE_TELEPORTSHOOT_DELAY = 2f;
  /// <summary>
  /// Written into chaseTime for both teleport bullets. It only has an effect when chasePlayer is
  /// set, which happens for the chaser variant only.
  /// </summary>
  private const float BASE_TELEPORTSHOOTCHASER_DELAY = 1.5f;

  //***Skill Inventory
  //---Weak Skills
  private const float BASE_GUNDUALSHOOT_COOLDOWN = 2f;
  private const float BASE_GUNDUALSHOOT_XOFFSET = 1.5f;
  
  /// <summary>
  /// Shared by GunShoot and GunStrongShoot for both the dual gap and the final cooldown.
  /// </summary>
  private const float BASE_GUNSHOOT_COOLDOWN = 2f;

  /// <summary>
  /// TeleportShoot's side offset and yaw are hard-coded to the same 2 and 9 used by the shotgun
  /// triple constants, not read from these.
  /// </summary>
  private const float BASE_GUNTRIPLESHOOT_COOLDOWN = 3f;
  private const float BASE_GUNTRIPLESHOOT_XOFFSET = 2f;
  /// <summary>
  /// Gap between the two side bullets and the centre charged bullet of one triple volley.
  /// </summary>
  private const float BASE_GUNTRIPLESHOOT_DELAY = 0.5f;

  private const float BASE_GUNTRIPLEPARALLELSHOOT_COOLDOWN = 3f;
  /// <summary>
  /// Jump duration is drawn from this range and divided by gameSpeed. The last constant splits that
  /// time into equal spacings between volleys.
  /// </summary>
  private const float BASE_GUNTRIPLEPARALLELSHOOT_MINTIME = 6f;
  private const float BASE_GUNTRIPLEPARALLELSHOOT_MAXTIME = 10f;
  private const float BASE_GUNTRIPLEPARALLELSHOOT_SHOOTCOUNT = 3f;
  
  private const float BASE_LASER_COOLDOWN = 2f;
  private const float BASE_LASER_CHARGE_DURATION = 3f;
  private const float BASE_LASER_DURATION = 3f;
  private const float BASE_LASER_RADIUS = 2f;
  private const float BASE_LASER_LENGTH = 300f;

  /// <summary>
  /// The X offset, yaw and curve speed here are also reused by CurvedTriple, multiplied by the pair
  /// index (1, 2, 3).
  /// </summary>
  private const float BASE_CURVEDSHOOT_COOLDOWN = 2f;
  private const float BASE_CURVEDSHOOT_XOFFSET = 2f;
  private const float BASE_CURVEDSHOOT_ZANGLE = 9f;
  private const float BASE_CURVEDSHOOT_ZANGLESPEED = 10f;

  //---Strong Skills
  private const float BASE_SHOOTGUNBURST_COOLDOWN = 5f;
  /// <summary>
  /// Burst bullets get a random yaw in [-70, 70] degrees.
  /// </summary>
  private const float BASE_SHOOTGUNBURST_MAXANGLE = 70f;
  private const int BASE_SHOOTGUNBURST_COUNT = 4;
  private const float BASE_SHOOTGUNBURST_COUNT_PER_LEVEL = 0.2f;

  private const float BASE_SHOOTGUNSTRONGBURST_COOLDOWN = 6f;
  /// <summary>
  /// Strong burst doubles the base burst count before difficulty scaling (4 * 2 = 8) and widens the
  /// spread to ±90 degrees.
  /// </summary>
  private const float BASE_SHOOTGUNSTRONGBURST_MAXANGLE = 90f;
  private const float BASE_SHOOTGUNSTRONGBURST_COUNT_INCREASE = 2f;
  
  /// <summary>
  /// Side bullets of the shotgun triple sit 2 units either side of the gun and are yawed 9 degrees
  /// outward.
  /// </summary>
  private const float BASE_SHOOTGUNTRIPLE_COOLDOWN = 4f;
  private const float BASE_SHOOTGUNTRIPLE_XOFFSET = 2f;
  private const float BASE_SHOOTGUNTRIPLE_ZANGLE = 9f;

  /// <summary>
  /// RotFull defaults: 10 single bullets spaced 0.35 seconds apart. MAXANGLE (180) sets the
  /// starting side of a sweep, and COMPLETE_ANGLE (360) is divided by bullet and ring counts to get
  /// the angular steps. OFFSET pushes each bullet forward from the gun before it flies.
  /// </summary>
  private const float BASE_ROTFULL_COOLDOWN = 5f;
  private const int BASE_ROTFULL_COUNT = 10;
  private const float BASE_ROTFULL_COUNT_INCREASE = 0.25f;
  private const float BASE_ROTFULL_DELAY = 0.35f;
  private const float BASE_ROTFULL_MAXANGLE = 180f;
  private const float BASE_ROTFULL_OFFSET = 5;
  private const float BASE_ROTFULL_COMPLETE_ANGLE = 360f;

  /// <summary>
  /// Used only by SyncedRotFullTriple: three zig-zag passes of 7 bullets with a 0.25 second gap
  /// between bullets.
  /// </summary>
  private const int BASE_SYNCEDROTFULL_COUNT = 7;
  private const float BASE_SYNCEDROTFULL_COUNT_INCREASE = 0.25f;
  private const float BASE_SYNCEDROTFULL_DELAY = 0.25f;
  
  /// <summary>
  /// RotSimple fires 5 bullets (before difficulty scaling), one every 0.2 * CooldownRatio seconds,
  /// each pushed 2.5 units forward. Its sweep angles come from BASE_ROTFULL_MAXANGLE rather than
  /// BASE_ROTSIMPLE_MAXANGLE.
  /// </summary>
  private const float BASE_ROTSIMPLE_COOLDOWN = 4f;
  private const int BASE_ROTSIMPLE_COUNT = 5;
  private const float BASE_ROTSIMPLE_COUNT_INCREASE = 0.25f;
  private const float BASE_ROTSIMPLE_DELAY = 0.2f;
  private const float BASE_ROTSIMPLE_MAXANGLE = 90f;
  private const float BASE_ROTSIMPLE_OFFSET = 2.5f;
  
  /// <summary>
  /// RouleteMulti fires 3 rings of 9 bullets, one ring every 0.35 seconds. The curved rotation
  /// patterns keep the same ring sizes but use the 1 second LONGDELAY between rings.
  /// </summary>
  private const int BASE_ROULETEMULTI_COUNT = 3;
  private const int BASE_ROULETEMULTI_SUDDEN = 9;
  private const float BASE_ROULETEMULTI_DELAY = 0.35f;
  private const float BASE_ROULETEMULTI_LONGDELAY = 1f;

  /// <summary>
  /// RouleteSimple is a single ring of 12 bullets fired at once.
  /// </summary>
  private const int BASE_ROULETE_COUNT = 1;
  private const int BASE_ROULETE_SUDDEN = 12;
  
  /// <summary>
  /// CurvedTriple reads only the cooldown, count and delay from this group; offsets and angles come
  /// from the curved-shoot constants.
  /// </summary>
  private const float BASE_CURVEDTRIPLE_COOLDOWN = 3f;
  private const float BASE_CURVEDTRIPLE_XOFFSET = 1f;
  private const float BASE_CURVEDTRIPLE_ZANGLE = 6f;
  private const float BASE_CURVEDTRIPLE_ZANGLESPEED = 8f;
  private const int BASE_CURVEDTRIPLE_COUNT = 3;
  private const float BASE_CURVEDTRIPLE_DELAY = 0.3f;

  /// <summary>
  /// Each curved-burst bullet gets a random yaw in ±45 degrees. Its curve rate is that yaw times
  /// -1.3.
  /// </summary>
  private const float BASE_CURVEDBURST_COOLDOWN = 3f;
  private const float BASE_CURVEDBURST_MAXANGLE = 45f;
  private const float BASE_CURVEDBURST_ZANGLESPEED_RATIO = 1.3f;
  private const int BASE_CURVEDBURST_COUNT = 4;
  private const float BASE_CURVEDBURST_COUNT_PER_LEVEL = 0.2f;

  /// <summary>
  /// Magnitude of the AngleStep given to curved bullets in the rotation patterns. The sign is
  /// chosen from the sign of the current start angle.
  /// </summary>
  private const float BASE_CURVEDROTSIMPLE_ZANGLESPEED = 25;
  private const float BASE_CURVEDROTFULL_ZANGLESPEED = 25;

  /// <summary>
  /// Chase delays for the non-instant chaser variants. The instant variants pass 0.05 directly in
  /// ExecuteAttack.
  /// </summary>
  private const float BASE_ROTSIMPLECHASER_DELAY = 1.5f;
  private const float BASE_ROTFULLCHASER_DELAY = 1.5f;
  private const float BASE_ROTSIMPLEDOUBLECHASER_DELAY = 1.5f;
  private const float BASE_ROTFULLDOUBLECHASER_DELAY = 1.5f;
  private const float BASE_ROULETESIMPLECHASER_DELAY = 1.5f;
  private const float BASE_ROULETEMULTICHASER_DELAY = 1.5f;

  /// <summary>
  /// Read as a probability, not a duration. GunStrongShoot, ShootgunTriple and CurvedTriple compare
  /// a uniform [0, 1] roll against this 0.1.
  /// </summary>
  private const float BASE_LASERDISABLING_DURATION = 0.1f;

  public const float BASE_LASERFAN_ROTMAXSPEED = 20f;

  /// <summary>
  /// Members after None take implicit sequential values, so inserting a member shifts the numeric
  /// value of every member after it.
  /// </summary>
  public enum AttackType {
    None = 0,

    // Weak Skills
    GunShoot,
    GunDualShoot,
    GunTripleShoot,
    GunTripleParallelShoot,

    // Strong Skills
    ShootgunTriple,
    ShootgunBurst,
    ShootgunStrongBurst,
    RotSimple,
    RotFull,
    RotSimpleDouble,
    RotFullDouble,
    RouleteSimple,
    RouleteMulti,
    Laser,
    CurvedShoot,
    CurvedTriple,
    CurvedBurst,
    CurvedRotSimple,
    CurvedRotFull,
    CurvedRotSimpleDouble,
    CurvedRotFullTriple,

    /// <summary>
    /// ExecuteAttack runs this with the same RotSimple chaser pattern as RotSimpleChaser, and it
    /// has its own entry in the cost table.
    /// </summary>
    LaserDisabling,
    
    /// <summary>
    /// Chaser variants set chasePlayer on their bullets with a 1.5 second chaseTime.
    /// </summary>
    RotSimpleChaser,
    RotFullChaser,
    RotSimpleDoubleChaser,
    RotFullDoubleChaser,
    RouleteSimpleChaser,
    RouleteMultiChaser,

    /// <summary>
    /// Instant variants use a 0.05 second chaseTime and the instant bullet pools.
    /// </summary>
    RotSimpleChaserInstant,
    RotFullChaserInstant,
    RotSimpleDoubleChaserInstant,
    RotFullDoubleChaserInstant,
    RouleteSimpleChaserInstant,
    RouleteMultiChaserInstant,
    LaserFan,

    TeleportShoot,
    TeleportShootChaser,

    /// <summary>
    /// IsSyncedAttack reports exactly these four members. ExecuteAttack runs each with the same
    /// pattern as a non-synced counterpart, or with the synced RotFull timing constants.
    /// </summary>
    SyncedCurvedRotSimple,
    SyncedCurvedRotFullTriple,
    SyncedRotFullChaserInstant,
    SyncedRotFullTriple,

    /// <summary>
    /// IsSpecialAttack reports exactly these six. They have no case in ExecuteAttack, so they fall
    /// to the default GunShoot, and they have no entry in AttackCostHashList.
    /// </summary>
    BOSS_1C_SpeedMayhem,
    BOSS_1S_SpeedMayhemElite,
    BOSS_2C_MissileRain,
    BOSS_2S_MissileRainElite,
    BOSS_3C_LaserBlast,
    BOSS_3S_LaserBlastElite
  }

  /// <summary>
  /// Maps each enemy tier to the attacks available per category. A null list means the tier has no
  /// attack in that category, and GetRandomAttackSkillCategory then downgrades special to strong to
  /// weak. Every tier listed has a non-null weak list, which is the final fallback. A tier missing
  /// from this table makes the lookups throw KeyNotFoundException.
  /// </summary>
  private static Dictionary<AIProxy.EnemyTierType, Dictionary<SkillCategory, List<AttackType>>> AttackInfoHashList = new Dictionary<AIProxy.EnemyTierType, Dictionary<SkillCategory, List<AttackType>>>(){
    {AIProxy.EnemyTierType.BOSS_01, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.GunShoot}},
        {SkillCategory.StrongAttack, null},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.GunTripleParallelShoot}}
    }},
    {AIProxy.EnemyTierType.BOSS_02, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.GunShoot}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.GunShoot, AttackType.GunDualShoot}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.GunTripleParallelShoot}}
    }},
    {AIProxy.EnemyTierType.BOSS_03, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.GunShoot}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.GunShoot, AttackType.GunTripleShoot}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.GunTripleParallelShoot, AttackType.CurvedShoot}}
    }},
    {AIProxy.EnemyTierType.BOSS_04, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.ShootgunTriple}},
        {SkillCategory.StrongAttack, null},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.ShootgunBurst}}
    }},
    {AIProxy.EnemyTierType.BOSS_05, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.ShootgunTriple}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.ShootgunBurst}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.ShootgunStrongBurst}}
    }},
    {AIProxy.EnemyTierType.BOSS_06, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.ShootgunTriple}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.ShootgunBurst}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.ShootgunStrongBurst, AttackType.CurvedBurst}}
    }},
    {AIProxy.EnemyTierType.BOSS_07, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.RotSimple}},
        {SkillCategory.StrongAttack, null},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.RotFullDouble}}
    }},
    {AIProxy.EnemyTierType.BOSS_08, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.RotSimple}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.RotSimpleDouble}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.RotFullDouble}}
    }},
    {AIProxy.EnemyTierType.BOSS_09, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.RotSimple}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.RotFull}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.RotFullDouble, AttackType.RotFullDoubleChaserInstant}}
    }},
    {AIProxy.EnemyTierType.BOSS_10, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.CurvedShoot}},
        {SkillCategory.StrongAttack, null},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.Laser}}
    }},
    {AIProxy.EnemyTierType.BOSS_11, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.CurvedShoot}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedTriple}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.Laser}}
    }},
    {AIProxy.EnemyTierType.BOSS_12, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.CurvedShoot, AttackType.CurvedTriple}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.RotFullChaserInstant, AttackType.CurvedTriple}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.CurvedBurst, AttackType.Laser}}
    }},
    {AIProxy.EnemyTierType.BOSS_13, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.RotSimple, AttackType.RotSimpleDouble}},
        {SkillCategory.StrongAttack, null},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.Laser}}
    }},
    {AIProxy.EnemyTierType.BOSS_14, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.RotSimple, AttackType.RotSimpleDouble}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.RouleteSimpleChaserInstant}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.LaserFan, AttackType.RouleteMulti}}
    }},
    {AIProxy.EnemyTierType.BOSS_15, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.RotSimple, AttackType.RotSimpleDouble}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.RouleteMulti, AttackType.RouleteSimpleChaserInstant}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.LaserFan, AttackType.RouleteMultiChaserInstant}}
    }},
    {AIProxy.EnemyTierType.BOSS_16, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.RouleteSimple}},
        {SkillCategory.StrongAttack, null},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.RouleteMultiChaserInstant}}
    }},
    {AIProxy.EnemyTierType.BOSS_17, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.RouleteSimple}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.RouleteMulti}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.RouleteMultiChaserInstant}}
    }},
    {AIProxy.EnemyTierType.BOSS_18, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.RouleteSimple}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.RouleteMulti}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.RouleteMultiChaserInstant}}
    }},
    {AIProxy.EnemyTierType.BOSS_19, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.CurvedShoot}},
        {SkillCategory.StrongAttack, null},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.CurvedBurst}}
    }},
    {AIProxy.EnemyTierType.BOSS_20, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.CurvedShoot}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedTriple}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.CurvedBurst, AttackType.CurvedRotFull, AttackType.TeleportShootChaser}}
    }},
    {AIProxy.EnemyTierType.BOSS_21, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.CurvedShoot}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedTriple, AttackType.CurvedRotSimpleDouble, AttackType.TeleportShootChaser}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.CurvedBurst, AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple}}
    }},
    {AIProxy.EnemyTierType.BOSS_22, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.ShootgunTriple, AttackType.CurvedShoot, AttackType.RotSimple, AttackType.RouleteSimple}},
        {SkillCategory.StrongAttack, null},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.ShootgunStrongBurst, AttackType.CurvedRotFull, AttackType.RotFull, AttackType.RouleteMulti, AttackType.TeleportShootChaser}}
    }},
    {AIProxy.EnemyTierType.BOSS_23, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.ShootgunTriple, AttackType.CurvedShoot, AttackType.RotSimple, AttackType.RouleteSimple}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.ShootgunBurst, AttackType.CurvedTriple, AttackType.RotSimpleDouble, AttackType.RouleteSimpleChaser, AttackType.TeleportShootChaser}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.ShootgunStrongBurst, AttackType.CurvedRotFull, AttackType.RotFull, AttackType.RouleteMulti}}
    }},
    {AIProxy.EnemyTierType.BOSS_24, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.ShootgunTriple, AttackType.RotSimple, AttackType.RouleteSimple}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.ShootgunBurst, AttackType.CurvedTriple, AttackType.RotSimpleDouble, AttackType.RouleteSimpleChaser, AttackType.TeleportShootChaser}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.CurvedRotFull, AttackType.RotFull, AttackType.RouleteMulti, AttackType.ShootgunStrongBurst, AttackType.CurvedRotFullTriple, AttackType.RotFullDouble, AttackType.RouleteMultiChaserInstant}}
    }},
    {AIProxy.EnemyTierType.BOSS_25, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.CurvedRotSimple, AttackType.GunTripleParallelShoot, AttackType.ShootgunBurst}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedBurst, AttackType.CurvedTriple, AttackType.CurvedRotSimple, AttackType.RotSimpleDouble, AttackType.RouleteMulti}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.RouleteMultiChaser, AttackType.Laser}}
    }},
    {AIProxy.EnemyTierType.BOSS_26, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.GunTripleParallelShoot, AttackType.ShootgunBurst}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedTriple, AttackType.CurvedRotSimple, AttackType.RotSimpleDouble, AttackType.CurvedBurst, AttackType.RouleteMultiChaser}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.RouleteMulti, AttackType.Laser}}
    }},
    {AIProxy.EnemyTierType.BOSS_27, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.GunTripleParallelShoot, AttackType.ShootgunBurst}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedBurst}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.CurvedTriple, AttackType.CurvedRotSimple, AttackType.RotSimpleDouble, AttackType.RouleteMulti}}
    }},
    {AIProxy.EnemyTierType.BOSS_28, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.GunTripleParallelShoot, AttackType.ShootgunBurst}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedRotSimple, AttackType.RotSimpleDouble, AttackType.CurvedBurst, AttackType.CurvedTriple, AttackType.Laser}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.RouleteMulti, AttackType.LaserFan}}
    }},
    {AIProxy.EnemyTierType.BOSS_29, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.GunTripleParallelShoot, AttackType.ShootgunBurst}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.RouleteMulti, AttackType.CurvedBurst}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.CurvedTriple, AttackType.CurvedRotSimple, AttackType.RotSimpleDouble, AttackType.RouleteMulti}}
    }},
    {AIProxy.EnemyTierType.BOSS_30, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.GunTripleParallelShoot, AttackType.ShootgunBurst}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedBurst}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.CurvedTriple, AttackType.CurvedRotSimple, AttackType.RotSimpleDouble, AttackType.RouleteMulti}}
    }},
    {AIProxy.EnemyTierType.BOSS_31, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.GunTripleParallelShoot, AttackType.ShootgunBurst}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedBurst, AttackType.RouleteSimple, AttackType.CurvedTriple, AttackType.CurvedRotSimple, AttackType.RotSimpleDouble}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.RouleteMultiChaserInstant, AttackType.Laser}}
    }},
    {AIProxy.EnemyTierType.BOSS_32, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.GunTripleParallelShoot, AttackType.ShootgunBurst}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedBurst}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.CurvedTriple, AttackType.CurvedRotSimple, AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.SyncedCurvedRotSimple}}
    }},
    {AIProxy.EnemyTierType.BOSS_33, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.GunTripleParallelShoot, AttackType.ShootgunBurst}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedBurst}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.CurvedTriple, AttackType.CurvedRotSimple, AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.SyncedCurvedRotFullTriple}}
    }},
    {AIProxy.EnemyTierType.BOSS_34, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.CurvedRotSimple, AttackType.GunTripleParallelShoot, AttackType.ShootgunBurst}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedTriple, AttackType.CurvedBurst, AttackType.ShootgunStrongBurst}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.Laser}}
    }},
    {AIProxy.EnemyTierType.BOSS_35, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.CurvedRotSimple, AttackType.ShootgunBurst}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedTriple, AttackType.CurvedBurst, AttackType.ShootgunStrongBurst}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.Laser}}
    }},
    {AIProxy.EnemyTierType.BOSS_36, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.CurvedRotSimple, AttackType.ShootgunBurst}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedTriple, AttackType.CurvedBurst, AttackType.ShootgunStrongBurst}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.RotFullDouble}}
    }},
    {AIProxy.EnemyTierType.BOSS_37, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.CurvedRotSimple, AttackType.ShootgunBurst}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedTriple, AttackType.CurvedBurst, AttackType.ShootgunStrongBurst}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.RotFullDouble, AttackType.LaserFan}}
    }},
    {AIProxy.EnemyTierType.BOSS_38, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.CurvedRotSimple, AttackType.ShootgunBurst}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedTriple, AttackType.CurvedBurst, AttackType.ShootgunStrongBurst}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.RotFullDouble, AttackType.CurvedRotFull}}
    }},
    {AIProxy.EnemyTierType.BOSS_39, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.CurvedRotSimple, AttackType.ShootgunBurst}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedTriple, AttackType.CurvedBurst, AttackType.ShootgunStrongBurst}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.RotFullDouble, AttackType.CurvedRotFull}}
    }},
    {AIProxy.EnemyTierType.BOSS_40, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.CurvedRotSimple, AttackType.ShootgunBurst}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedTriple, AttackType.CurvedBurst, AttackType.ShootgunStrongBurst}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.RotFullDouble, AttackType.LaserFan}}
    }},
    {AIProxy.EnemyTierType.BOSS_41, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.CurvedRotSimple, AttackType.ShootgunBurst, AttackType.RotSimpleChaser}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedTriple, AttackType.CurvedBurst, AttackType.ShootgunStrongBurst}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.RotFullDouble, AttackType.CurvedRotFull}}
    }},
    {AIProxy.EnemyTierType.BOSS_42, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.CurvedRotSimple, AttackType.ShootgunBurst}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedTriple, AttackType.CurvedBurst, AttackType.ShootgunStrongBurst}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.RotFullDouble, AttackType.CurvedRotFull, AttackType.RotFullChaser}}
    }},
    {AIProxy.EnemyTierType.BOSS_43, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.CurvedRotSimple, AttackType.CurvedTriple, AttackType.ShootgunBurst}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedBurst, AttackType.ShootgunStrongBurst}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.Laser}}
    }},
    {AIProxy.EnemyTierType.BOSS_44, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.ShootgunTriple}},
        {SkillCategory.StrongAttack, null},
        {SkillCategory.SpecialAttack, null}
    }},
    {AIProxy.EnemyTierType.BOSS_45, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.ShootgunTriple}},
        {SkillCategory.StrongAttack, null},
        {SkillCategory.SpecialAttack, null}
    }},
    {AIProxy.EnemyTierType.BOSS_46, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.CurvedRotSimple, AttackType.CurvedTriple, AttackType.ShootgunBurst}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedBurst, AttackType.ShootgunStrongBurst}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.Laser}}
    }},
    {AIProxy.EnemyTierType.BOSS_47, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.ShootgunTriple, AttackType.CurvedTriple}},
        {SkillCategory.StrongAttack, null},
        {SkillCategory.SpecialAttack, null}
    }},
    {AIProxy.EnemyTierType.BOSS_48, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.ShootgunTriple, AttackType.CurvedTriple}},
        {SkillCategory.StrongAttack, null},
        {SkillCategory.SpecialAttack, null}
    }},
    {AIProxy.EnemyTierType.BOSS_49, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.CurvedRotSimple, AttackType.CurvedTriple, AttackType.ShootgunBurst}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedBurst, AttackType.ShootgunStrongBurst}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.CurvedRotFullTriple, AttackType.Laser}}
    }},
    {AIProxy.EnemyTierType.BOSS_50, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.ShootgunTriple, AttackType.CurvedTriple, AttackType.RotSimpleChaserInstant}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.RotFull, AttackType.RouleteSimple}},
        {SkillCategory.SpecialAttack, null}
    }},
    {AIProxy.EnemyTierType.BOSS_51, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.ShootgunTriple, AttackType.CurvedTriple, AttackType.RotSimpleChaserInstant}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.RotFull, AttackType.RouleteSimple}},
        {SkillCategory.SpecialAttack, null}
    }},
    {AIProxy.EnemyTierType.BOSS_52, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.CurvedRotSimple, AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple, AttackType.CurvedRotSimpleDouble, AttackType.ShootgunBurst}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedBurst, AttackType.RotSimpleDouble, AttackType.ShootgunStrongBurst}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.SyncedCurvedRotFullTriple, AttackType.RouleteMulti, AttackType.LaserFan, AttackType.CurvedRotSimple, AttackType.CurvedRotFullTriple}}
    }},
    {AIProxy.EnemyTierType.BOSS_53, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.RotFull, AttackType.RouleteSimple, AttackType.RotFullChaserInstant, AttackType.RotFullDoubleChaserInstant}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.CurvedRotFull, AttackType.CurvedRotSimple, AttackType.RotSimpleChaserInstant}}
    }},
    {AIProxy.EnemyTierType.BOSS_54, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.RotFull, AttackType.RouleteSimple, AttackType.RotFullChaserInstant, AttackType.RotFullDoubleChaserInstant}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.CurvedRotFull, AttackType.CurvedRotSimple, AttackType.RotSimpleChaserInstant}}
    }},
    {AIProxy.EnemyTierType.BOSS_55, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.RotFull, AttackType.RotFullDouble, AttackType.RotSimpleDouble}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple, AttackType.CurvedRotSimpleDouble, AttackType.RotFullChaserInstant, AttackType.RotFullDoubleChaserInstant, AttackType.RotSimpleDoubleChaserInstant}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.Laser}}
    }},
    {AIProxy.EnemyTierType.BOSS_56, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.RotFull, AttackType.RotFullDouble, AttackType.RotSimpleDouble}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple, AttackType.CurvedRotSimpleDouble, AttackType.RotFullChaserInstant, AttackType.RotFullDoubleChaserInstant, AttackType.RotSimpleDoubleChaserInstant}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.Laser}}
    }},
    {AIProxy.EnemyTierType.BOSS_57, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.RotFull, AttackType.RotFullDouble, AttackType.RotSimpleDouble}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple, AttackType.CurvedRotSimpleDouble, AttackType.RotFullChaserInstant, AttackType.RotFullDoubleChaserInstant, AttackType.RotSimpleDoubleChaserInstant}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.SyncedCurvedRotSimple}}
    }},
    {AIProxy.EnemyTierType.BOSS_58, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.RotFull, AttackType.RotFullDouble, AttackType.RotSimpleDouble, AttackType.RouleteSimple, AttackType.RouleteMulti}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple, AttackType.CurvedRotSimpleDouble, AttackType.RotFullChaserInstant, AttackType.RotFullDoubleChaserInstant, AttackType.RotSimpleDoubleChaserInstant}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.Laser}}
    }},
    {AIProxy.EnemyTierType.BOSS_59, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.RotFull, AttackType.RotFullDouble, AttackType.RotSimpleDouble}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple, AttackType.CurvedRotSimpleDouble, AttackType.RotFullChaserInstant, AttackType.RotFullDoubleChaserInstant, AttackType.RotSimpleDoubleChaserInstant}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.SyncedCurvedRotSimple}}
    }},
    {AIProxy.EnemyTierType.BOSS_60, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.RotFull, AttackType.RotFullDouble, AttackType.RotSimpleDouble}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple, AttackType.CurvedRotSimpleDouble, AttackType.RotFullChaserInstant, AttackType.RotFullDoubleChaserInstant, AttackType.RotSimpleDoubleChaserInstant}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.SyncedRotFullTriple, AttackType.SyncedCurvedRotSimple}}
    }},
    {AIProxy.EnemyTierType.BOSS_61, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.RotFull, AttackType.RotFullDouble, AttackType.RotSimpleDouble, AttackType.RouleteSimple, AttackType.RouleteMulti}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple, AttackType.CurvedRotSimpleDouble, AttackType.RotFullChaserInstant, AttackType.RotFullDoubleChaserInstant, AttackType.RotSimpleDoubleChaserInstant}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.Laser, AttackType.RouleteMultiChaserInstant, AttackType.RouleteSimpleChaserInstant}}
    }},
    {AIProxy.EnemyTierType.BOSS_62, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.RotFull, AttackType.RotFullDouble, AttackType.RotSimpleDouble, AttackType.RouleteSimple, AttackType.RouleteMulti}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple, AttackType.CurvedRotSimpleDouble, AttackType.RotFullChaserInstant, AttackType.RotFullDoubleChaserInstant, AttackType.RotSimpleDoubleChaserInstant}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.SyncedCurvedRotSimple, AttackType.RouleteMultiChaserInstant, AttackType.RouleteSimpleChaserInstant}}
    }},
    {AIProxy.EnemyTierType.BOSS_63, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.RotFull, AttackType.RotFullDouble, AttackType.RotSimpleDouble, AttackType.RouleteSimple, AttackType.RouleteMulti}},
        {SkillCategory.StrongAttack, new List<AttackType>{AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple, AttackType.CurvedRotSimpleDouble, AttackType.RotFullChaserInstant, AttackType.RotFullDoubleChaserInstant, AttackType.RotSimpleDoubleChaserInstant}},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.SyncedRotFullChaserInstant, AttackType.RouleteMultiChaserInstant, AttackType.RouleteSimpleChaserInstant}}
    }},
    {AIProxy.EnemyTierType.BOSS_64, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.RotSimpleChaser, AttackType.RotFull, AttackType.RotFullDouble, AttackType.RotFullChaserInstant}},
        {SkillCategory.StrongAttack, null},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.Laser}}
    }},
    {AIProxy.EnemyTierType.BOSS_65, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.RotSimpleChaser, AttackType.RotFull, AttackType.RotFullDouble, AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple}},
        {SkillCategory.StrongAttack, null},
        {SkillCategory.SpecialAttack, null}
    }},
    {AIProxy.EnemyTierType.BOSS_66, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.RotSimpleChaser, AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple, AttackType.RouleteSimple, AttackType.RouleteMulti}},
        {SkillCategory.StrongAttack, null},
        {SkillCategory.SpecialAttack, null}
    }},
    {AIProxy.EnemyTierType.BOSS_67, new Dictionary<SkillCategory, List<AttackType>>{
        {SkillCategory.WeakAttack, new List<AttackType>{AttackType.RotSimpleChaser, AttackType.RotSimpleChaserInstant, AttackType.CurvedBurst, AttackType.CurvedRotSimpleDouble, AttackType.CurvedRotSimple, AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple, AttackType.RotFull, AttackType.RotFullChaser, AttackType.RotFullChaserInstant, AttackType.RotFullDouble, AttackType.RotFullDoubleChaserInstant, AttackType.RouleteSimple, AttackType.RouleteMulti, AttackType.RouleteMultiChaserInstant, AttackType.RouleteSimpleChaserInstant}},
        {SkillCategory.StrongAttack, null},
        {SkillCategory.SpecialAttack, new List<AttackType>{AttackType.LaserFan}}
    }}
  };

  /// <summary>
  /// Cost of each attack, read by GetAttackActionCost. None and the six BOSS_ members have no
  /// entry, so asking for their cost throws KeyNotFoundException.
  /// </summary>
  private static Dictionary<AttackType, float> AttackCostHashList = new Dictionary<AttackType, float>{
      { AttackType.GunShoot, 1f },
      { AttackType.GunDualShoot, 1.25f },
      { AttackType.GunTripleShoot, 1.5f },
      { AttackType.GunTripleParallelShoot, 1.75f },
      { AttackType.ShootgunTriple, 1.5f },
      { AttackType.ShootgunBurst, 2f },
      { AttackType.ShootgunStrongBurst, 2.5f },
      { AttackType.TeleportShoot, 5f },
      { AttackType.TeleportShootChaser, 5.5f },
      { AttackType.Laser, 4.5f },
      { AttackType.CurvedShoot, 1.5f },
      { AttackType.CurvedTriple, 4f },
      { AttackType.CurvedBurst, 3f },
      { AttackType.CurvedRotSimple, 3.5f },
      { AttackType.CurvedRotFull, 4f },
      { AttackType.CurvedRotSimpleDouble, 4f },
      { AttackType.CurvedRotFullTriple, 5f },
      { AttackType.LaserDisabling, 4.75f },
      { AttackType.LaserFan, 5f },
      { AttackType.RotFull, 3.5f },
      { AttackType.RotSimple, 3f },
      { AttackType.RotSimpleDouble, 3.5f },
      { AttackType.RotFullDouble, 3.75f },
      { AttackType.RouleteMulti, 5f },
      { AttackType.RouleteSimple, 4f },
      { AttackType.RotSimpleChaser, 3.5f },
      { AttackType.RotSimpleDoubleChaser, 4f },
      { AttackType.RotFullChaser, 4f },
      { AttackType.RotFullDoubleChaser, 4.5f },
      { AttackType.RouleteSimpleChaser, 3.5f },
      { AttackType.RouleteMultiChaser, 4.5f },
      { AttackType.RotSimpleChaserInstant, 4f },
      { AttackType.RotSimpleDoubleChaserInstant, 5f },
      { AttackType.RotFullChaserInstant, 4.5f },
      { AttackType.RotFullDoubleChaserInstant, 4f },
      { AttackType.RouleteSimpleChaserInstant, 4f },
      { AttackType.RouleteMultiChaserInstant, 5.5f },
      { AttackType.SyncedCurvedRotSimple, 6f },
      { AttackType.SyncedRotFullTriple, 6f },
      { AttackType.SyncedRotFullChaserInstant, 6f },
      { AttackType.SyncedCurvedRotFullTriple, 6f }
  };

  /// <summary>
  /// Picks the coroutine for an attack and returns it without running it. The pattern methods are
  /// iterators, so no bullet spawns until the caller starts the returned enumerator, for example
  /// with StartCoroutine. The LaserFan flags are the exception: they are set as soon as this method
  /// is called.
  /// </summary>
  public static IEnumerator ExecuteAttack(AIProxy ai, GameObject go, AttackType attack, int level, bool useDualShoot) {
    switch (attack) {
        // Any member without its own case, including None and the BOSS_ members, runs as a plain
        // GunShoot.
        default:
        case HelperSkillAttack.AttackType.GunShoot:
          return GunShoot(ai, go, useDualShoot, DataCache.EnemyBulletType.Gun);
        case HelperSkillAttack.AttackType.GunDualShoot:
          return GunStrongShoot(ai, go, useDualShoot, DataCache.EnemyBulletType.GunCharged);
        case HelperSkillAttack.AttackType.GunTripleShoot:
          return GunTripleShoot(ai, go, useDualShoot);
        case HelperSkillAttack.AttackType.GunTripleParallelShoot:
          return GunTripleParallelShoot(ai, go, useDualShoot);
        case HelperSkillAttack.AttackType.ShootgunTriple:
          return ShootgunTriple(ai, go, useDualShoot, DataCache.EnemyBulletType.Shootgun);
        case HelperSkillAttack.AttackType.ShootgunBurst:
          return ShootgunBurst(ai, go, useDualShoot, DataCache.EnemyBulletType.Shootgun);
        case HelperSkillAttack.AttackType.ShootgunStrongBurst:
          return ShootgunStrongBurst(ai, go, useDualShoot, DataCache.EnemyBulletType.Shootgun);
        case HelperSkillAttack.AttackType.RotSimple:
          // RotSimple arguments: zig-zag passes, curved flag, chase delay, dual flag, then bullet
          // pool. A chase delay of 0 leaves chasePlayer false.
          return RotSimple(ai, go, 1, false, 0f, useDualShoot, DataCache.EnemyBulletType.RotSimple);
        case HelperSkillAttack.AttackType.RotFull:
          // RotFull arguments after go: zig-zag passes, delay between rings, ring count, bullets
          // per ring, curved flag, chase delay, dual flag, bullet pool. Here one bullet per ring
          // and 10 rings make a single bullet sweep around the circle, 36 degrees per step.
          return RotFull(ai, go, 1, BASE_ROTFULL_DELAY, BASE_ROTFULL_COUNT, 1, false, 0f, useDualShoot, DataCache.EnemyBulletType.RotFull);
        case HelperSkillAttack.AttackType.RotSimpleDouble:
          return RotSimple(ai, go, 2, false, 0f, useDualShoot, DataCache.EnemyBulletType.RotSimple);
        case HelperSkillAttack.AttackType.RotFullDouble:
          return RotFull(ai, go, 2, BASE_ROTFULL_DELAY, BASE_ROTFULL_COUNT, 1, false, 0f, useDualShoot, DataCache.EnemyBulletType.RotFull);
        case HelperSkillAttack.AttackType.SyncedRotFullTriple:
          // Three passes of 7 bullets, 0.25 seconds apart, so one pass turns 360 / 7, about 51.4
          // degrees, per bullet.
          return RotFull(ai, go, 3, BASE_SYNCEDROTFULL_DELAY, BASE_SYNCEDROTFULL_COUNT, 1, false, 0f, useDualShoot, DataCache.EnemyBulletType.RotFull);
        case HelperSkillAttack.AttackType.RouleteSimple:
          // Zero delay, one ring of 12 bullets: all 12 appear together, 30 degrees apart.
          return RotFull(ai, go, 1, 0f, BASE_ROULETE_COUNT, BASE_ROULETE_SUDDEN, false, 0f, useDualShoot, DataCache.EnemyBulletType.RouletteSimple);
        case HelperSkillAttack.AttackType.RouleteMulti:
          // Three rings of 9 bullets (40 degrees apart), 0.35 seconds between rings.
          return RotFull(ai, go, 1, BASE_ROULETEMULTI_DELAY, BASE_ROULETEMULTI_COUNT, BASE_ROULETEMULTI_SUDDEN, false, 0f, useDualShoot, DataCache.EnemyBulletType.RouletteMulti);
        case HelperSkillAttack.AttackType.Laser:
          return Laser(ai);
        case HelperSkillAttack.AttackType.CurvedShoot:
          return CurvedShoot(ai, go, useDualShoot, DataCache.EnemyBulletType.ShootgunCurved);
        case HelperSkillAttack.AttackType.CurvedTriple:
          return CurvedTriple(ai, go, useDualShoot, DataCache.EnemyBulletType.ShootgunCurved);
        case HelperSkillAttack.AttackType.CurvedBurst:
          return CurvedBurst(ai, go, useDualShoot, DataCache.EnemyBulletType.ShootgunCurved);
        case HelperSkillAttack.AttackType.CurvedRotSimple:
        // Same pattern as CurvedRotSimple. Only IsSyncedAttack distinguishes the two.
        case HelperSkillAttack.AttackType.SyncedCurvedRotSimple:
          return RotSimple(ai, go, 1, true, 0f, useDualShoot, DataCache.EnemyBulletType.RotSimpleCurved);
        case HelperSkillAttack.AttackType.CurvedRotFull:
          // Curved rings reuse the roulette ring sizes but wait the 1 second long delay between
          // rings.
          return RotFull(ai, go, 1, BASE_ROULETEMULTI_LONGDELAY, BASE_ROULETEMULTI_COUNT, BASE_ROULETEMULTI_SUDDEN, true, 0f, useDualShoot, DataCache.EnemyBulletType.RotFullCurved);
        case HelperSkillAttack.AttackType.CurvedRotSimpleDouble:
          return RotSimple(ai, go, 2, true, 0f, useDualShoot, DataCache.EnemyBulletType.RotSimpleCurved);
        case HelperSkillAttack.AttackType.CurvedRotFullTriple:
        case HelperSkillAttack.AttackType.SyncedCurvedRotFullTriple:
          // The Random pool tells RotFull to pick a concrete bullet type from
          // DataCache.AvaliableBullets once per zig-zag pass.
          return RotFull(ai, go, 3, BASE_ROULETEMULTI_LONGDELAY, BASE_ROULETEMULTI_COUNT, BASE_ROULETEMULTI_SUDDEN, true, 0f, useDualShoot, DataCache.EnemyBulletType.Random);
        case HelperSkillAttack.AttackType.RotSimpleChaser:
        // LaserDisabling shares this chaser pattern.
        case HelperSkillAttack.AttackType.LaserDisabling:
          return RotSimple(ai, go, 1, false, BASE_ROTSIMPLECHASER_DELAY, useDualShoot, DataCache.EnemyBulletType.RotSimpleChaser);
        case HelperSkillAttack.AttackType.RotSimpleDoubleChaser:
          return RotSimple(ai, go, 2, false, BASE_ROTSIMPLEDOUBLECHASER_DELAY, useDualShoot, DataCache.EnemyBulletType.RotSimpleChaser);
        case HelperSkillAttack.AttackType.RotFullChaser:
          return RotFull(ai, go, 1, BASE_ROTFULL_DELAY, BASE_ROULETEMULTI_COUNT, BASE_ROULETEMULTI_SUDDEN, false, BASE_ROTFULLCHASER_DELAY, useDualShoot, DataCache.EnemyBulletType.RotFullChaser);
        case HelperSkillAttack.AttackType.RotFullDoubleChaser:
          return RotFull(ai, go, 2, BASE_ROTFULL_DELAY, BASE_ROULETEMULTI_COUNT, BASE_ROULETEMULTI_SUDDEN, false, BASE_ROTFULLDOUBLECHASER_DELAY, useDualShoot, DataCache.EnemyBulletType.RotFullChaser);
        case HelperSkillAttack.AttackType.RouleteSimpleChaser:
          return RotFull(ai, go, 1, 0f, BASE_ROULETE_COUNT, BASE_ROULETE_SUDDEN, false, BASE_ROULETESIMPLECHASER_DELAY, useDualShoot, DataCache.EnemyBulletType.RotFullChaser);
        case HelperSkillAttack.AttackType.RouleteMultiChaser:
          return RotFull(ai, go, 1, BASE_ROULETEMULTI_DELAY, BASE_ROULETEMULTI_COUNT, BASE_ROULETEMULTI_SUDDEN, false, BASE_ROULETEMULTICHASER_DELAY, useDualShoot, DataCache.EnemyBulletType.RotSimpleChaser);
        case HelperSkillAttack.AttackType.RotSimpleChaserInstant:
          // The 0.05 chase delay makes these bullets begin chasing almost at once and still sets
          // chasePlayer, since it is above 0.
          return RotSimple(ai, go, 1, false, 0.05f, useDualShoot, DataCache.EnemyBulletType.RotFullInstant);
        case HelperSkillAttack.AttackType.RotSimpleDoubleChaserInstant:
          return RotSimple(ai, go, 2, false, 0.05f, useDualShoot, DataCache.EnemyBulletType.RotFullInstant);
        case HelperSkillAttack.AttackType.RotFullChaserInstant:
        case HelperSkillAttack.AttackType.SyncedRotFullChaserInstant:
          return RotFull(ai, go, 1, 0.25f, BASE_ROULETEMULTI_COUNT, BASE_ROULETEMULTI_SUDDEN, false, 0.05f, useDualShoot, DataCache.EnemyBulletType.RotFullInstant);
        case HelperSkillAttack.AttackType.RotFullDoubleChaserInstant:
          return RotFull(ai, go, 2, BASE_ROTFULL_DELAY, BASE_ROULETEMULTI_COUNT, BASE_ROULETEMULTI_SUDDEN, false, 0.05f, useDualShoot, DataCache.EnemyBulletType.RotFullInstant);
        case HelperSkillAttack.AttackType.RouleteSimpleChaserInstant:
          return RotFull(ai, go, 1, 0f, BASE_ROULETE_COUNT, BASE_ROULETE_SUDDEN, false, 0.05f, useDualShoot, DataCache.EnemyBulletType.RouletteMultiInstant);
        case HelperSkillAttack.AttackType.RouleteMultiChaserInstant:
          return RotFull(ai, go, 1, BASE_ROULETEMULTI_DELAY, BASE_ROULETEMULTI_COUNT, BASE_ROULETEMULTI_SUDDEN, false, 0.05f, useDualShoot, DataCache.EnemyBulletType.RouletteMultiInstant);
        case HelperSkillAttack.AttackType.LaserFan:
          // These flags are set before the laser coroutine is even started. The laser itself is
          // the same as the plain Laser attack.
          ai.IsTargetting = true;
          ai.IsChasing = true;
          return Laser(ai);
        case HelperSkillAttack.AttackType.TeleportShoot:
          return TeleportShoot(ai, go, false, useDualShoot, DataCache.EnemyBulletType.Shootgun);
        case HelperSkillAttack.AttackType.TeleportShootChaser:
          return TeleportShoot(ai, go, true, useDualShoot, DataCache.EnemyBulletType.RotSimpleChaser);
    }
  }

  /// <summary>
  /// Rolls a category, then degrades it to one the tier actually has. Non-elite enemies get weak
  /// about half the time and strong otherwise. Elite enemies split about 50% weak, 15% strong and
  /// 35% special. For example, an elite BOSS_01 rolling 0.8 picks special, which exists there.
  /// Rolling 0.6 picks strong, which is null for BOSS_01, so it becomes weak.
  /// </summary>
  public static SkillCategory GetRandomAttackSkillCategory(bool isElite, AIProxy.EnemyTierType tierType) {
    SkillCategory skill;
    // UnityEngine.Random float range includes both ends, so 1.0 is possible; it lands in the top
    // band.
    float rand = Random.Range(0f, 1f);
    if (rand < BASE_WEAK_SKILL_BASELINE){
      skill = SkillCategory.WeakAttack;
    }else if (rand < BASE_STRONG_SKILL_BASELINE){
      skill = SkillCategory.StrongAttack;
    }else{
      // Only elites can reach the special band; others treat it as strong.
      if (isElite){
        skill = SkillCategory.SpecialAttack;
      }else{
        skill = SkillCategory.StrongAttack;
      }
    }

    // The two checks run in this order so that a special roll on a tier with neither special nor
    // strong lists falls through both and ends at weak.
    if (skill == SkillCategory.SpecialAttack && AttackInfoHashList[tierType][skill] == null){
      skill = SkillCategory.StrongAttack;
    }

    if (skill == SkillCategory.StrongAttack && AttackInfoHashList[tierType][skill] == null){
      skill = SkillCategory.WeakAttack;
    }

    return skill;
  }

  /// <summary>
  /// Returns the fixed value for the category. tierType does not affect the result.
  /// </summary>
  public static float GetRandomAttackThresshold(AIProxy.EnemyTierType tierType, SkillCategory skillCategory) {
    float thresshold = 0;

    switch (skillCategory) {
      case SkillCategory.WeakAttack:
        thresshold = BASE_WEAK_SKILL_THRESSHOLD;
        break;
      case SkillCategory.StrongAttack:
        thresshold = BASE_STRONG_SKILL_THRESSHOLD;
        break;
      case SkillCategory.SpecialAttack:
        thresshold = BASE_SPECIAL_SKILL_THRESSHOLD;
        break;
    }
    return thresshold;
  }

  /// <summary>
  /// Draws uniformly from the tier's list for the category. The category must have a non-null list,
  /// as GetRandomAttackSkillCategory guarantees for the same tier, or the Count access throws.
  /// </summary>
  public static AttackType GetRandomAttackSkill(AIProxy.EnemyTierType tierType, SkillCategory skillCategory) {
    // The integer overload excludes the upper bound, so the index always falls within the list.
    int rand = Random.Range(0, AttackInfoHashList[tierType][skillCategory].Count);
    return AttackInfoHashList[tierType][skillCategory][rand];
  }

  /// <summary>
  /// Throws KeyNotFoundException for attacks missing from AttackCostHashList.
  /// </summary>
  public static float GetAttackActionCost(AttackType attack) {
    return AttackCostHashList[attack];
  }
  
  /// <summary>
  /// True only for the four Synced members.
  /// </summary>
  public static bool IsSyncedAttack(AttackType attack) {
    switch(attack) {
      case HelperSkillAttack.AttackType.SyncedCurvedRotFullTriple:
      case HelperSkillAttack.AttackType.SyncedCurvedRotSimple:
      case HelperSkillAttack.AttackType.SyncedRotFullChaserInstant:
      case HelperSkillAttack.AttackType.SyncedRotFullTriple:
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// True only for the six BOSS_ members.
  /// </summary>
  public static bool IsSpecialAttack(AttackType attack) {
    switch(attack) {
      case AttackType.BOSS_1C_SpeedMayhem:
      case AttackType.BOSS_1S_SpeedMayhemElite:
      case AttackType.BOSS_2C_MissileRain:
      case AttackType.BOSS_2S_MissileRainElite:
      case AttackType.BOSS_3C_LaserBlast:
      case AttackType.BOSS_3S_LaserBlastElite:
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// Adjusts a base count by difficulty and by how many whole 50-level steps the current stage has
  /// passed. At level 120 (2 steps) with base 4: Easy gives 2, Normal 6, Hard 4 + 1 + 4 = 9, Insane
  /// 4 + 3 + 6 = 13. A difficulty not listed returns the base unchanged.
  /// </summary>
  private static int GetBulletCount(int baseBulletCount) {
    // Level 0 to 49 gives 0 steps, so Normal adds nothing on early stages.
    int levelSteps = Mathf.FloorToInt(PanelData<DataStage>.i.CurrentLevel / 50);
    switch(PanelData<DataStage>.i.Difficulty) {
      case DataStage.DifficultyMode.Easy:
        // Easy ignores the level entirely and always subtracts 2.
        baseBulletCount -= 2;
        break;
      case DataStage.DifficultyMode.Normal:
        baseBulletCount += levelSteps;
        break;
      case DataStage.DifficultyMode.Hard:
        baseBulletCount += 1;
        baseBulletCount += levelSteps * 2;
        break;
      case DataStage.DifficultyMode.Insane:
        baseBulletCount += 3;
        baseBulletCount += levelSteps * 3;
        break;
    }
    return baseBulletCount;
  }

  /// <summary>
  /// Takes a bullet from the enemy pool slot given by the bullet type and places it at the gun's X
  /// and Y on the depth plane, plus an offset. It copies the gun's rotation and the owner's damage.
  /// Callers cast the result back to the concrete bullet class they need. If the pooled item is not
  /// an EnemyStraightBullet, the cast yields null and the first member access throws.
  /// </summary>
  private static SwarmItem GetNewBullet(AIProxy ai, Vector3 offset, DataCache.EnemyBulletType bulletType) {
    EnemyStraightBullet bullet = PanelData<DataCache>.i.EnemyBullets.ActivateItem((int)bulletType) as EnemyStraightBullet;
    bullet.Clean();

    var position = ai.GunPosition.position;
    // The gun's own Z is replaced by the shared depth plane so every bullet moves in the same
    // plane. The offset is added afterwards and can move it off that plane only if it has a Z
    // component.
    bullet.myTransform.position = new Vector3(position.x, position.y, DataPlayer.i.GameDepthPlane) + offset;

    bullet.myTransform.rotation = ai.GunPosition.rotation;

    // Owner and damage come from the AI's owner at firing time, so later changes to the owner's
    // damage do not affect bullets already fired.
    bullet.myOwner = ai.myOwner;
    bullet.Damage = ai.myOwner.Data.Damage;

    return bullet;
  }

  /// <summary>
  /// Spawns one roulette bullet at position, aimed directly away from center. Both points are first
  /// flattened to the depth plane so the aim has no Z tilt.
  /// </summary>
  public static void CreateRebound(AIProxy ai, Vector3 position, Vector3 center) {
    position.z = DataPlayer.i.GameDepthPlane;
    center.z = position.z;

    EnemyStraightBullet bullet = GetNewBullet(ai, Vector3.zero, DataCache.EnemyBulletType.RouletteMulti) as EnemyStraightBullet;
    // The bullet is placed at center before LookAt, so it faces along the line from center toward
    // position. It is then moved to position while keeping that heading. Swapping the order would
    // aim it from the gun instead.
    bullet.Position = center;
    bullet.myTransform.LookAt(position, Vector3.forward);
    bullet.Position = position;
  }
  
  /// <summary>
  /// Fires one bullet, or two when dual, then waits out the cooldown. At CooldownRatio 1, a dual
  /// shot is: bullet, 0.5 second gap, bullet, 0.5 second gap, then the 2 second cooldown, about 3
  /// seconds in all.
  /// </summary>
  private static IEnumerator GunShoot(AIProxy ai, GameObject go, bool dualShoot, DataCache.EnemyBulletType bulletType) {
    int times = dualShoot ? 2 : 1;

    for(int i=0; i < times; i++) {
      GetNewBullet(ai, Vector3.zero, bulletType);

      if(dualShoot) {
        // The gap also runs after the second bullet, so a dual shot's total wait includes two
        // gaps.
        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_GUNDUALSHOOT_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
      }
    }

    yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_GUNSHOOT_COOLDOWN * ai.myOwner.Data.CooldownRatio));
  }

  /// <summary>
  /// Same timing as GunShoot but fires charged bullets. On a roll below 0.1 it runs a plain
  /// GunShoot with ordinary Gun bullets instead, ignoring bulletType.
  /// </summary>
  private static IEnumerator GunStrongShoot(AIProxy ai, GameObject go, bool dualShoot, DataCache.EnemyBulletType bulletType) {
    // The fallback coroutine is awaited and then this one ends, so it already includes GunShoot's
    // own cooldown.
    if (UnityEngine.Random.Range(0f, 1f) < BASE_LASERDISABLING_DURATION) {
      yield return ai.StartCoroutine(GunShoot(ai, go, dualShoot, DataCache.EnemyBulletType.Gun));
      yield break;
    }

    int times = dualShoot ? 2 : 1;

    for(int i=0; i < times; i++) {
      GetNewBullet(ai, Vector3.zero, bulletType);

      if(dualShoot) {
        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_GUNSHOOT_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
      }
    }

    yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_GUNSHOOT_COOLDOWN * ai.myOwner.Data.CooldownRatio));
  }

  /// <summary>
  /// Each volley fires two side bullets, pauses, then fires a centre charged bullet, so the middle
  /// shot lags behind the outer pair.
  /// </summary>
  private static IEnumerator GunTripleShoot(AIProxy ai, GameObject go, bool dualShoot) {
    int times = dualShoot ? 2 : 1;

    for(int i=0; i < times; i++) {
      // The offsets are recomputed for each volley so they follow the gun's current orientation.
      Vector3 rightOffset = ai.GunPosition.right * BASE_GUNTRIPLESHOOT_XOFFSET;
      Vector3 leftOffset = -ai.GunPosition.right * BASE_GUNTRIPLESHOOT_XOFFSET;

      GetNewBullet(ai, rightOffset, DataCache.EnemyBulletType.Gun);
      GetNewBullet(ai, leftOffset, DataCache.EnemyBulletType.Gun);

      // Here 0.5 * CooldownRatio, for example 0.75 seconds at ratio 1.5.
      yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_GUNTRIPLESHOOT_DELAY * ai.myOwner.Data.CooldownRatio));

      GetNewBullet(ai, Vector3.zero, DataCache.EnemyBulletType.GunCharged);

      if(dualShoot) {
        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_GUNTRIPLESHOOT_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
      }
    }

    yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_GUNTRIPLESHOOT_COOLDOWN * ai.myOwner.Data.CooldownRatio));
  }

  /// <summary>
  /// Starts a jump and fires three triple volleys spread across it. The jump and the volleys are
  /// started without being awaited, so they run alongside this coroutine and their own internal
  /// cooldowns do not hold it up.
  /// </summary>
  private static IEnumerator GunTripleParallelShoot(AIProxy ai, GameObject go, bool dualShoot) {
    int times = dualShoot ? 2 : 1;

    for(int i=0; i < times; i++) {
      // For example, a draw of 9 at gameSpeed 1 gives 9 seconds of travel. At gameSpeed 2 it gives
      // 4.5 seconds.
      float travelTime = UnityEngine.Random.Range(BASE_GUNTRIPLEPARALLELSHOOT_MINTIME, BASE_GUNTRIPLEPARALLELSHOOT_MAXTIME) / PanelData<DataStage>.i.gameSpeed;
      // With 9 seconds of travel the volleys start at 0, 3 and 6 seconds, at CooldownRatio 1. The
      // spacing is then scaled by CooldownRatio, but the travel time is not.
      float shootTime = travelTime / BASE_GUNTRIPLEPARALLELSHOOT_SHOOTCOUNT;

      // The third argument is travelTime; the final false is passed to FullJump as is.
      ai.StartCoroutine(HelperSkillEvasion.FullJump(ai, go, travelTime, false));
      // Each volley is a separate GunTripleShoot with dual off. Its 0.5 second centre-shot delay
      // runs on its own coroutine.
      ai.StartCoroutine(GunTripleShoot(ai, go, false));
      yield return ai.StartCoroutine(AIProxy.WaitForTime(shootTime * ai.myOwner.Data.CooldownRatio));
      ai.StartCoroutine(GunTripleShoot(ai, go, false));
      yield return ai.StartCoroutine(AIProxy.WaitForTime(shootTime * ai.myOwner.Data.CooldownRatio));
      ai.StartCoroutine(GunTripleShoot(ai, go, false));

      if(dualShoot) {
        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_GUNTRIPLEPARALLELSHOOT_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
      }
    }

    yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_GUNTRIPLEPARALLELSHOOT_COOLDOWN * ai.myOwner.Data.CooldownRatio));
  }

  /// <summary>
  /// Fires two side bullets yawed 9 degrees outward, and on a 0.1 roll a third bullet straight from
  /// the gun.
  /// </summary>
  private static IEnumerator ShootgunTriple(AIProxy ai, GameObject go, bool dualShoot, DataCache.EnemyBulletType bulletType) {
    int times = dualShoot ? 2 : 1;
    EnemyStraightBullet sItem = null;

    for(int i=0; i < times; i++) {
      Vector3 rightOffset = ai.GunPosition.right * BASE_SHOOTGUNTRIPLE_XOFFSET;
      Vector3 leftOffset = -ai.GunPosition.right * BASE_SHOOTGUNTRIPLE_XOFFSET;

      // The centre bullet is optional, so most volleys have two bullets and about one in ten has
      // three.
      if (UnityEngine.Random.Range(0f, 1f) < BASE_LASERDISABLING_DURATION) {
        GetNewBullet(ai, Vector3.zero, bulletType);
      }
      sItem = GetNewBullet(ai, rightOffset, bulletType) as EnemyStraightBullet;
      // Rotate with a Vector3 turns about the bullet's local Y axis. Positive yaw goes to the
      // right-offset bullet, negative yaw to the left one.
      sItem.myTransform.Rotate(new Vector3(0, BASE_SHOOTGUNTRIPLE_ZANGLE, 0));

      sItem = GetNewBullet(ai, leftOffset, bulletType) as EnemyStraightBullet;
      sItem.myTransform.Rotate(new Vector3(0, -BASE_SHOOTGUNTRIPLE_ZANGLE, 0));

      if(dualShoot) {
        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_SHOOTGUNTRIPLE_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
      }
    }

    yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_SHOOTGUNTRIPLE_COOLDOWN * ai.myOwner.Data.CooldownRatio));
  }

  /// <summary>
  /// Sprays a random fan of bullets from the gun. At Normal on an early stage that is 4 bullets
  /// with independent yaws.
  /// </summary>
  private static IEnumerator ShootgunBurst(AIProxy ai, GameObject go, bool dualShoot, DataCache.EnemyBulletType bulletType) {
    int times = dualShoot ? 2 : 1;
    // The count is fixed once, so both dual volleys use the same number of bullets but fresh
    // random angles.
    int bulletCount = GetBulletCount(BASE_SHOOTGUNBURST_COUNT);

    EnemyStraightBullet sItem = null;

    for(int j=0; j < times; j++) {
      for(int i=0; i < bulletCount; i++) {
        // The float range includes both ends, so ±70 itself can occur.
        float angle = UnityEngine.Random.Range(-BASE_SHOOTGUNBURST_MAXANGLE, BASE_SHOOTGUNBURST_MAXANGLE);

        sItem = GetNewBullet(ai, Vector3.zero, bulletType) as EnemyStraightBullet;
        sItem.myTransform.Rotate(new Vector3(0, angle, 0));
      }

      if(dualShoot) {
        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_SHOOTGUNBURST_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
      }
    }

    yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_SHOOTGUNBURST_COOLDOWN * ai.myOwner.Data.CooldownRatio));
  }

  /// <summary>
  /// Same as ShootgunBurst but with double the base count and a ±90 degree spread.
  /// </summary>
  private static IEnumerator ShootgunStrongBurst(AIProxy ai, GameObject go, bool dualShoot, DataCache.EnemyBulletType bulletType) {
    int times = dualShoot ? 2 : 1;
    // 4 * 2 = 8 before difficulty, for example 6 on Easy and 11 on Insane at level 0.
    int bulletCount = GetBulletCount(Mathf.FloorToInt(BASE_SHOOTGUNBURST_COUNT * BASE_SHOOTGUNSTRONGBURST_COUNT_INCREASE));

    EnemyStraightBullet sItem = null;

    for(int j=0; j < times; j++) {
      for(int i=0; i < bulletCount; i++) {
        float angle = UnityEngine.Random.Range(-BASE_SHOOTGUNSTRONGBURST_MAXANGLE, BASE_SHOOTGUNSTRONGBURST_MAXANGLE);

        sItem = GetNewBullet(ai, Vector3.zero, bulletType) as EnemyStraightBullet;
        sItem.myTransform.Rotate(new Vector3(0, angle, 0));
      }

      if(dualShoot) {
        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_SHOOTGUNSTRONGBURST_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
      }
    }

    yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_SHOOTGUNSTRONGBURST_COOLDOWN * ai.myOwner.Data.CooldownRatio));
  }

  /// <summary>
  /// Sweeps a half fan of bullets, one at a time, with a 0.2 * CooldownRatio pause after each.
  /// zigZagCount repeats the sweep, reversing its direction each pass. A positive chaseDelay turns
  /// on chasing, and isCurved gives each bullet a curve rate. When isCurved is set, the pool must
  /// hold EnemyCurveBullet items or the cast yields null.
  /// </summary>
  private static IEnumerator RotSimple(AIProxy ai, GameObject go, int zigZagCount, bool isCurved, float chaseDelay, bool dualShoot, DataCache.EnemyBulletType bulletType) {
    int times = dualShoot ? 2 : 1;
    int bulletCount = GetBulletCount(BASE_ROTSIMPLE_COUNT);

      EnemyStraightBullet sItem = null;

      for(int j=0; j < times; j++) {
        // Each volley picks a random starting side, so the direction is not carried across dual
        // volleys.
        float direction = Random.Range(-1f, 1f) < 0 ? -1 : 1;
      for(int z=0; z < zigZagCount; z++)
        {
          // For 5 bullets the step is 180 / 5 = 36 degrees, signed by direction.
          float angleStep = (BASE_ROTFULL_MAXANGLE / bulletCount) * direction;
          // For direction 1, angleStart runs -90, -126, -162, -198, -234. Adding 180 below gives
          // yaws of 90, 54, 18, -18, -54. For direction -1 the yaws are 270 (-90), 306 (-54), 342
          // (-18), 18 and 54.
          float angleStart = 90 * -direction;
        for(int i=0; i < bulletCount; i++) {
          sItem = GetNewBullet(ai, Vector3.zero, bulletType) as EnemyStraightBullet;
          sItem.myTransform.Rotate(new Vector3(0, angleStart + BASE_ROTFULL_MAXANGLE, 0));
          // The bullet is moved along its new heading so the fan starts 2.5 units out from the
          // gun, not from the gun itself.
          sItem.myTransform.position += sItem.myTransform.forward * BASE_ROTSIMPLE_OFFSET;
          // Chase is on only for a positive delay; the chaseTime is still written when it is 0.
          sItem.chasePlayer = chaseDelay > 0;
          sItem.chaseTime = chaseDelay;
          if(isCurved) {
            EnemyCurveBullet cItem = sItem as EnemyCurveBullet;
            // With direction 1, angleStart stays negative, so the curve rate is +25. With
            // direction -1 it stays positive, giving -25. In a two-pass sweep the passes therefore
            // curve opposite ways.
            cItem.AngleStep = angleStart >= 0f ? -BASE_CURVEDROTSIMPLE_ZANGLESPEED: BASE_CURVEDROTSIMPLE_ZANGLESPEED;
          }
          // Subtracting a signed step moves angleStart down for direction 1 and up for direction
          // -1, which walks the yaw across the fan.
          angleStart -= angleStep;
          
          // Spacing every bullet makes one 5-bullet sweep take 1 second at ratio 1, before the
          // cooldown.
          yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_ROTSIMPLE_DELAY * ai.myOwner.Data.CooldownRatio));
        }
        // Flipping direction here makes the next pass sweep back the other way.
        direction = -direction;
      }

      if(dualShoot) {
        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_ROTSIMPLE_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
      }
    }

    yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_ROTSIMPLE_COOLDOWN * ai.myOwner.Data.CooldownRatio));
  }

  /// <summary>
  /// Fires bulletCount rings, each made of suddenBullets bullets spread evenly around a circle.
  /// Successive rings are turned by 360 / bulletCount degrees, and zigZagDelay seconds separate
  /// them. zigZagDelay is not scaled by CooldownRatio. Each zig-zag pass repeats the rings with a
  /// fresh random start angle but the same direction.
  /// </summary>
  private static IEnumerator RotFull(AIProxy ai, GameObject go, int zigZagCount, float zigZagDelay, int bulletCount, int suddenBullets, bool isCurved, float chaseDelay, bool dualShoot, DataCache.EnemyBulletType bulletType) {
    int times = dualShoot ? 2 : 1;
    // This is the angular gap between the bullets of one ring, which spread evenly over a full
    // turn: for 9 sudden bullets it is 360 / 9 = 40 degrees. For 1 sudden bullet it is a full 360.
    float suddenAngle = BASE_ROTFULL_COMPLETE_ANGLE / suddenBullets;

    EnemyStraightBullet sItem = null;

    for(int j=0; j < times; j++) {
        // Direction is drawn once per volley and is not flipped between zig-zag passes.
        float direction = Random.Range(-1f, 1f) < 0 ? -1 : 1;
        for(int z=0; z < zigZagCount; z++)
        {
      
            // With 10 rings the step is 36 degrees, so a single-bullet sweep completes a full turn
            // after 10 rings.
            float angleStep = (BASE_ROTFULL_COMPLETE_ANGLE / bulletCount) * direction;
            // The start is 180 degrees opposite the direction sign, plus a random twist of up to
            // one ring gap. For RotFull (direction 1, gap 360) it can be anywhere from -180 to
            // 180.
            float angleStart = (BASE_ROTFULL_MAXANGLE * -direction) + Random.Range(0f, suddenAngle);

            // About one pass in five spawns each ring's bullets one physics step apart instead of
            // in the same frame.
            bool secuentialBullets = Random.Range(0f, 1f) < 0.2f;
            // The type is chosen once per pass, so every bullet in that pass comes from the same
            // pool even when the Random type was requested.
            DataCache.EnemyBulletType finalBulletType = (bulletType == DataCache.EnemyBulletType.Random)
                ? DataCache.AvaliableBullets[UnityEngine.Random.Range(0, DataCache.AvaliableBullets.Length)]
                : bulletType;

        for(int i=0; i < bulletCount; i++) {
          // Inner loop builds one ring: bullet x is turned x * suddenAngle degrees past the ring's
          // start.
          for(int x=0; x < suddenBullets; x++) {
            sItem = GetNewBullet(ai, Vector3.zero, finalBulletType) as EnemyStraightBullet;
            // For a 12-bullet roulette ring with start s, the yaws are s, s + 30, ... s + 330.
            sItem.myTransform.Rotate(new Vector3(0, angleStart + (suddenAngle * x), 0));
            // Pushes each bullet 5 units out along its heading so the ring starts at a radius
            // instead of on the gun.
            sItem.myTransform.position += sItem.myTransform.forward * BASE_ROTFULL_OFFSET;
            sItem.chasePlayer = chaseDelay > 0;
            sItem.chaseTime = chaseDelay;

            // A type check rather than the isCurved flag decides the curve rate, so randomly
            // chosen pools that hold curve bullets still curve.
            if(sItem is EnemyCurveBullet) {
              EnemyCurveBullet cItem = sItem as EnemyCurveBullet;
              cItem.AngleStep = angleStart >= 0f ? -BASE_CURVEDROTFULL_ZANGLESPEED: BASE_CURVEDROTFULL_ZANGLESPEED;
            }

            // Waiting one fixed step per bullet turns the ring into a quick spiral.
            if (secuentialBullets) {
              yield return new WaitForFixedUpdate();
            }
          }
          // The turn is applied after the whole ring, so all bullets in one ring share the same
          // base angle.
          angleStart -= angleStep;
          // With zigZagDelay 0 (RouleteSimple) this still yields, so rings are separated by at
          // least the minimal wait that WaitForTime(0) gives.
          yield return ai.StartCoroutine(AIProxy.WaitForTime(zigZagDelay));
        }
      }


        if(dualShoot) {
        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_ROTFULL_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
      }
    }

    yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_ROTFULL_COOLDOWN * ai.myOwner.Data.CooldownRatio));
  }

  /// <summary>
  /// Turns on the owner's laser and finishes once it stops firing. Its length follows the laser
  /// itself and adds no cooldown. If IsFiring is already false right after Enable, the loop is
  /// skipped and the coroutine ends at once.
  /// </summary>
  private static IEnumerator Laser(AIProxy ai) {
    ai.myOwner.Laser.Enable();
    // Polled once per frame at end of frame, so the coroutine ends in the frame the laser reports
    // it stopped.
    while (ai.myOwner.Laser.IsFiring) {
      yield return new WaitForEndOfFrame();
    }
  }

  /// <summary>
  /// Fires a pair of curve bullets 2 units either side of the gun. Each is yawed 9 degrees and
  /// given a curve rate of opposite sign: +9 yaw with -10, and -9 yaw with +10.
  /// </summary>
  private static IEnumerator CurvedShoot(AIProxy ai, GameObject go, bool dualShoot, DataCache.EnemyBulletType bulletType) {
    int times = dualShoot ? 2 : 1;

    for(int i=0; i < times; i++) {
      // The offsets are recomputed per volley to follow the gun's current orientation.
      Vector3 rightOffset = ai.GunPosition.right * BASE_CURVEDSHOOT_XOFFSET;
      Vector3 leftOffset = -ai.GunPosition.right * BASE_CURVEDSHOOT_XOFFSET;

      EnemyCurveBullet sItem = GetNewBullet(ai, rightOffset, bulletType) as EnemyCurveBullet;

      sItem.myTransform.Rotate(new Vector3(0, BASE_CURVEDSHOOT_ZANGLE, 0));
      sItem.AngleStep = -BASE_CURVEDSHOOT_ZANGLESPEED;

      sItem = GetNewBullet(ai, leftOffset, bulletType) as EnemyCurveBullet;

      sItem.myTransform.Rotate(new Vector3(0, -BASE_CURVEDSHOOT_ZANGLE, 0));
      sItem.AngleStep = BASE_CURVEDSHOOT_ZANGLESPEED;

      if(dualShoot) {
        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_CURVEDSHOOT_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
      }
    }

    yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_CURVEDSHOOT_COOLDOWN * ai.myOwner.Data.CooldownRatio));
  }

  /// <summary>
  /// Fires up to three widening pairs of curve bullets, 0.3 * CooldownRatio apart. Pair i is offset
  /// 2 * (i + 1), yawed 9 * (i + 1) and curved 10 * (i + 1). That gives offsets 2, 4, 6, yaws 9,
  /// 18, 27 and curve rates 10, 20, 30.
  /// </summary>
  private static IEnumerator CurvedTriple(AIProxy ai, GameObject go, bool dualShoot, DataCache.EnemyBulletType bulletType) {
    int times = dualShoot ? 2 : 1;

    for(int j=0; j < times; j++) {
      for(int i=0; i < BASE_CURVEDTRIPLE_COUNT; i++) {
        if (UnityEngine.Random.Range(0f, 1f) > BASE_LASERDISABLING_DURATION) {
          break;
        }
        Vector3 rightOffset = ai.GunPosition.right * (BASE_CURVEDSHOOT_XOFFSET * (i + 1));
        Vector3 leftOffset = -ai.GunPosition.right * (BASE_CURVEDSHOOT_XOFFSET * (i + 1));

        EnemyCurveBullet sItem = GetNewBullet(ai, rightOffset, bulletType) as EnemyCurveBullet;

        // As in CurvedShoot, each bullet's curve rate has the opposite sign to its yaw, and both
        // grow with the pair index.
        sItem.myTransform.Rotate(new Vector3(0, BASE_CURVEDSHOOT_ZANGLE * (i + 1), 0));
        sItem.AngleStep = -BASE_CURVEDSHOOT_ZANGLESPEED * (i + 1);

        sItem = GetNewBullet(ai, leftOffset, bulletType) as EnemyCurveBullet;

        sItem.myTransform.Rotate(new Vector3(0, -BASE_CURVEDSHOOT_ZANGLE * (i + 1), 0));
        sItem.AngleStep = BASE_CURVEDSHOOT_ZANGLESPEED * (i + 1);

        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_CURVEDTRIPLE_DELAY * ai.myOwner.Data.CooldownRatio));
      }

      if(dualShoot) {
        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_CURVEDTRIPLE_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
      }
    }

    yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_CURVEDTRIPLE_COOLDOWN * ai.myOwner.Data.CooldownRatio));
  }

  /// <summary>
  /// Sprays curve bullets at random yaws, each curving against its own yaw. For example, a bullet
  /// yawed 30 degrees gets AngleStep -39, and one yawed -20 gets +26.
  /// </summary>
  private static IEnumerator CurvedBurst(AIProxy ai, GameObject go, bool dualShoot, DataCache.EnemyBulletType bulletType) {
  int times = dualShoot ? 2 : 1;
  int bulletCount = GetBulletCount(BASE_CURVEDBURST_COUNT);

    EnemyCurveBullet sItem = null;

    for(int j=0; j < times; j++) {
      for(int i=0; i < bulletCount; i++) {
        float angle = Random.Range(-BASE_CURVEDBURST_MAXANGLE, BASE_CURVEDBURST_MAXANGLE);

        sItem = GetNewBullet(ai, Vector3.zero, bulletType) as EnemyCurveBullet;

        sItem.myTransform.Rotate(new Vector3(0, angle, 0));
        // The curve rate is proportional to the yaw, so bullets fired wider curve harder and the
        // one nearest straight ahead barely curves.
        sItem.AngleStep = -angle * BASE_CURVEDBURST_ZANGLESPEED_RATIO;
      }

      if(dualShoot) {
        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_CURVEDBURST_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
      }
    }

    yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_CURVEDBURST_COOLDOWN * ai.myOwner.Data.CooldownRatio));
  }

  /// <summary>
  /// For each step it first waits for a teleport jump, then fires a pair of bullets yawed ±9
  /// degrees from 2 units either side of the gun, then pauses 2 seconds. At Normal on an early
  /// stage that is 4 jumps and about 8 seconds of pauses plus the jump time, before the 3 *
  /// CooldownRatio cooldown.
  /// </summary>
  private static IEnumerator TeleportShoot(AIProxy ai, GameObject go, bool isChaser, bool dualShoot, DataCache.EnemyBulletType bulletType){
    int times = dualShoot ? 2 : 1;
    int bulletCount = GetBulletCount(BASE_TELEPORTSHOOT_COUNT);

    EnemyStraightBullet sItem = null;

    for(int j=0; j < times; j++) {
      for(int i=0; i < bulletCount; i++) {
        // Awaiting the jump before reading GunPosition makes the pair fire from the new location.
        yield return ai.StartCoroutine(HelperSkillEvasion.TeleportJump(ai, go));
        
        // The offsets are read after the jump, so they use the gun's orientation at its new spot.
        Vector3 rightOffset = ai.GunPosition.right * 2f;
        Vector3 leftOffset = -ai.GunPosition.right * 2f;

        sItem = GetNewBullet(ai, rightOffset, bulletType) as EnemyStraightBullet;
        sItem.myTransform.Rotate(new Vector3(0, 9, 0));
        sItem.chasePlayer = isChaser;
        // The chase time is set even for the non-chaser variant; there chasePlayer is false.
        sItem.chaseTime = BASE_TELEPORTSHOOTCHASER_DELAY;

        sItem = GetNewBullet(ai, leftOffset, bulletType) as EnemyStraightBullet;
        sItem.myTransform.Rotate(new Vector3(0, -9, 0));
        sItem.chasePlayer = isChaser;
        sItem.chaseTime = BASE_TELEPORTSHOOTCHASER_DELAY;

        // This pause is not scaled by CooldownRatio, unlike the final cooldown below.
        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_TELEPORTSHOOT_DELAY));
      }

      if(dualShoot) {
        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_TELEPORTSHOOT_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
      }
    }

    yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_TELEPORTSHOOT_COOLDOWN * ai.myOwner.Data.CooldownRatio));
  }
}
