/*
 * Owns a stage's pooled item managers and enemy spawners, and offers bulk operations over the live
 * entities kept in DataStage's lists. UpdateData checks that the managers it requires are
 * assigned, then initializes all six. After that, other code has to call FrameUpdate every frame
 * to tick them, since it is not a Unity message. StartSpawning and StopSpawning drive the Spawners
 * array, with a cap on how many keep running. The Clear, Kill and ChangeProyectileStatus methods
 * do not use the managers; they walk DataStage's EnemyBullets, PlayerBullets and EnemyList from
 * the end and act on each entry.
 */
using UnityEngine;

public class DataCache : PanelData<DataCache> {
    
    public SwarmItemManager PlayerBullets;
    public SwarmItemManager Effects;
    public SwarmItemManager EnemyBullets;
    public SwarmItemManager Enemies;
    public SwarmItemManager Bonus;
    public SwarmItemManager Challenges;

    public enum PlayerBulletType
    {
        StraightNormal, 
        StraightCritical, 
        Counter, 
        CurvedNormal, 
        CurvedCritical
    }

    /// <summary>
    /// Members have no explicit values, so each takes its position. The retired entry keeps its
    /// slot so that every later member keeps its number; inserting or removing one would renumber
    /// the rest.
    /// </summary>
    public enum EnemyBulletType 
    {
        Gun,
        GunCurved,
        GunStrong_RETIRED,
        GunStrongCurved,
        Rebound,
        RotFull,
        RotFullChaser,
        RotFullCurved,
        RotFullInstant,
        RotSimple,
        RotSimpleChaser,
        RotSimpleCurved,
        RotSimpleInstant,
        RouletteMulti,
        RouletteMultiChaser,
        RouletteMultiCurved,
        RouletteMultiInstant,
        RouletteSimple,
        RouletteSimpleChaser,
        RouletteSimpleCurved,
        RouletteSimpleInstant,
        Shootgun,
        ShootgunCurved,
        ShootgunStrong,
        ShootgunStrongCurved,
        BossStarMissle,
        GunCharged,
        Random
    }

    public enum ChallengeTypes
    {
        SlideDown, 
        SlideDown_NOOK, 
        SlideDown_OK,
        SlideLeft, 
        SlideLeft_NOOK, 
        SlideLeft_OK,
        SlideRight, 
        SlideRight_NOOK,
        SlideRight_OK, 
        SlideUp, 
        SlideUp_NOOK, 
        SlideUp_OK,
        Tap,
        Tap_NOOK, 
        Tap_OK
    }

    public enum EffectType
    {
        Explosion_Enemy,
        Explosion_Enemy_Elite,
        Explosion_Enemy_Boss,
        Explosion_Player,
        Player_Shooting_Effect_Slow, 
        Player_Shooting_Effect_Normal, 
        Player_Shooting_Effect_Fast,
        BulletImpact,
        BulletImpactCritical,
        BulletPlayerImpact,
        BulletPlayerShieldImpact,
        TookCoin,
        TookCoinElite,
        TookCoinBoss,
        TookBoost,
        TrailElite,
        TrailBoss,
        PlayerLaserHitPoint,
        PlayerLaserRay,
        PlayerLaserShootPoint,
        PlayerShield,
        PlayerShieldHeal,
        PlayerShieldAtractor,
        PlayerShieldAtractorEnd,
        PlayerShieldCounter,
        PlayerShieldExtra,
        EnemyLaserHitPoint,
        EnemyLaserRay,
        EnemyLaserShootPoint,
        EnemyTeleportStart,
        EnemyTeleportEnd,
        StatusChangeBoss
    }

    public enum BonusType
    {
        Coin,
        EliteCoin,
        BossCoin,
        AmmoBoost,
        EngineBoost,
        OLBoost,
        ShootingBoost,
        WeaponBoost
    }

    public enum EnemyType
    {
        // Especial
        Tier1A, Tier1B, Tier1C,
        Tier2A, Tier2B, Tier2C,
        Tier3A, Tier3B, Tier3C,
        Tier4A, Tier4B, Tier4C,
        Tier5A, Tier5B, Tier5C,
        Tier6A, Tier6B, Tier6C,
        Tier7A, Tier7B, Tier7C,
        Tier8A, Tier8B, Tier8C,

        // Boss
        BOSS_1A, BOSS_1B, BOSS_1C, BOSS_1S,
        BOSS_2A, BOSS_2B, BOSS_2C, BOSS_2S,
        BOSS_3A, BOSS_3B, BOSS_3C, BOSS_3S,
        BOSS_4A, BOSS_4B, BOSS_4C, BOSS_4S,
        BOSS_5
    }

    /// <summary>
    /// Holds twelve of the bullet types as a fixed subset; GunStrong_RETIRED, BossStarMissle and
    /// Random are not among them.
    /// </summary>
    public static DataCache.EnemyBulletType[] AvaliableBullets = 
    new DataCache.EnemyBulletType[] 
    {
        DataCache.EnemyBulletType.Gun,
        DataCache.EnemyBulletType.GunCharged,
        DataCache.EnemyBulletType.RotFull,        
        DataCache.EnemyBulletType.RotFullChaser,
        DataCache.EnemyBulletType.RotFullCurved,
        DataCache.EnemyBulletType.RotFullInstant,
        DataCache.EnemyBulletType.RotSimple,      
        DataCache.EnemyBulletType.RotSimpleChaser,
        DataCache.EnemyBulletType.RotSimpleCurved,
        DataCache.EnemyBulletType.RouletteMulti,
        DataCache.EnemyBulletType.Shootgun,       
        DataCache.EnemyBulletType.ShootgunCurved
    };

    /// <summary>
    /// Returns after logging if Validated fails, so no manager is initialized unless the required
    /// ones are present.
    /// </summary>
    public override void UpdateData()
    {
        if(!Validated())
        {
            LogError("SwarmManager -> Validated -> FALSE");
            return;
        }
        PlayerBullets.Initialize();
        Effects.Initialize();
        EnemyBullets.Initialize();
        Enemies.Initialize();
        Bonus.Initialize();
        Challenges.Initialize();
    }

    /// <summary>
    /// Each operand uses UnityEngine.Object's bool conversion, which is false for a null or
    /// destroyed reference; the first missing manager short-circuits the check.
    /// </summary>
    private bool Validated()
    {
        return  PlayerBullets &&
                EnemyBullets &&
                Enemies &&
                Bonus &&
                Challenges;
    }

    /// <summary>
    /// Ticks each of the six managers once per call, always in this order.
    /// </summary>
    public void FrameUpdate()
    {
        Challenges.FrameUpdate();
        PlayerBullets.FrameUpdate();
        Effects.FrameUpdate();
        EnemyBullets.FrameUpdate();
        Enemies.FrameUpdate();
        Bonus.FrameUpdate();
    }

    /// <summary>
    /// Upper bound on the spawners that StartSpawning leaves running; spawners reporting inactive
    /// do not count toward it.
    /// </summary>
    private const int BASE_MAX_ACTIVE_SPAWNERS = 8;

    public Spawner[] Spawners;

    /// <summary>
    /// Starts the spawning
    /// </summary>
    public void StartSpawning()
    {
        // Counts only spawners whose Data.IsActive reads true after StartSpawning has run on them.
        // With twelve spawners where index 3 reports inactive, indices 0 to 8 are started and
        // index 3 is switched off again. The count reaches 8 at index 8, and indices 9 to 11 are
        // switched off without being started.
        int amountSpawners = 0;

        for(int i = 0; i < Spawners.Length; i ++)
        {
            // Each spawner object is switched on first, so StartSpawning runs on an active object;
            // it is switched off again if it is not kept.
            Spawners[i].gameObject.SetActiveRecursively(true);

            if(amountSpawners < BASE_MAX_ACTIVE_SPAWNERS)
            {
                Spawners[i].StartSpawning();
                if(Spawners[i].Data.IsActive)           amountSpawners ++;
                else                                    Spawners[i].gameObject.SetActiveRecursively(false);
                    
            }
            else
                Spawners[i].gameObject.SetActiveRecursively(false);
        }
    }

    public void StopSpawning()
    {
        for(int i = 0; i < Spawners.Length; i ++)
            Spawners[i].StopSpawning();
    }

    public void ClearAll()
    {
        ClearEnemies();
        // Passing true also removes coins and bonus pickups still in flight.
        ClearEnemyBullets(true);
    }

    public void ClearEnemyBullets(bool clearBonus)
    {
        // Walking from the end means that if a kill removes an entry from the list, the indices
        // still to be visited stay valid.
        for(int i = PanelData<DataStage>.i.EnemyBullets.Count - 1; i >= 0 ; i --)
        {
            switch(PanelData<DataStage>.i.EnemyBullets[i].EnemyItem)
            {
                // Coins and bonus pickups share this list with enemy bullets. They are killed only
                // when clearBonus is true, while every other entry is always killed.
                case EnemyProyectileType.Coin :
                case EnemyProyectileType.EliteCoin :
                case EnemyProyectileType.BossCoin :
                case EnemyProyectileType.WeaponLevelBonus :
                case EnemyProyectileType.CriticalChanceBonus :
                case EnemyProyectileType.HullRecoveryBonus :
                case EnemyProyectileType.EnergyChargeBonus :
                case EnemyProyectileType.CooldownBonus :
                    if(clearBonus)
                        PanelData<DataStage>.i.EnemyBullets[i].KillDelayed();
                    break;
                default :
                    PanelData<DataStage>.i.EnemyBullets[i].KillDelayed();
                    break;
            }
        }
    }
    
    public void ClearPlayerBullets()
    {
        for(int i = PanelData<DataStage>.i.PlayerBullets.Count - 1; i >= 0 ; i --)
            PanelData<DataStage>.i.PlayerBullets[i].KillDelayed();
    }

    public void ClearEnemies()
    {
        // Die runs as a coroutine on this component, so it advances only while this object stays
        // active; KillEnemies calls PlayerKill directly instead.
        for(int i = PanelData<DataStage>.i.EnemyList.Count - 1; i >= 0 ; i --)
            StartCoroutine(PanelData<DataStage>.i.EnemyList[i].gameObject.GetComponent<EnemyManager>().Die());
    }
    
    public void KillEnemies()
    {
        for(int i = PanelData<DataStage>.i.EnemyList.Count - 1; i >= 0 ; i --)
            PanelData<DataStage>.i.EnemyList[i].gameObject.GetComponent<EnemyManager>().PlayerKill();
    }

    /// <summary>
    /// Toggles the GameObjects of the live projectiles in DataStage's lists and leaves the entries
    /// in place. Pickups in EnemyBullets are toggled too.
    /// </summary>
    public void ChangeProyectileStatus(bool active)
    {
        for(int i = PanelData<DataStage>.i.PlayerBullets.Count - 1; i >= 0 ; i --)
            PanelData<DataStage>.i.PlayerBullets[i].gameObject.SetActiveRecursively(active);
    
        for(int i = PanelData<DataStage>.i.EnemyBullets.Count - 1; i >= 0 ; i --)
            PanelData<DataStage>.i.EnemyBullets[i].gameObject.SetActiveRecursively(active);
    }
}
