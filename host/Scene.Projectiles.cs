using System;
using UnityEngine;

/// <summary>
/// The prefabs of the player bullet, effect, enemy bullet, bonus and challenge pools, one a slot,
/// named after its enum member. There is no art: each is its component with the children,
/// colliders and fields the game's code reads.
/// </summary>
public static partial class Scene
{
    static readonly DataCache.EffectType[] SpriteEffects =
    {
        DataCache.EffectType.Explosion_Enemy, DataCache.EffectType.Explosion_Enemy_Elite,
        DataCache.EffectType.BulletImpact, DataCache.EffectType.BulletImpactCritical,
        DataCache.EffectType.BulletPlayerImpact, DataCache.EffectType.BulletPlayerShieldImpact
    };

    static readonly DataCache.EffectType[] OneShootEffects =
    {
        DataCache.EffectType.Explosion_Enemy_Boss, DataCache.EffectType.Explosion_Player,
        DataCache.EffectType.TookCoin, DataCache.EffectType.TookCoinElite, DataCache.EffectType.TookCoinBoss,
        DataCache.EffectType.TookBoost, DataCache.EffectType.PlayerShieldAtractorEnd,
        DataCache.EffectType.EnemyTeleportStart, DataCache.EffectType.EnemyTeleportEnd,
        DataCache.EffectType.StatusChangeBoss
    };

    static void BuildProjectiles()
    {
        Fill(Cache.PlayerBullets, typeof(DataCache.PlayerBulletType), PlayerBulletPrefab);
        Fill(Cache.Effects, typeof(DataCache.EffectType), EffectPrefab);
        Fill(Cache.EnemyBullets, typeof(DataCache.EnemyBulletType), name =>
            name.EndsWith("Curved") ? EnemyBulletPrefab<EnemyCurveBullet>(name, 30f) : EnemyBulletPrefab<EnemyStraightBullet>(name, 30f));
        Fill(Cache.Bonus, typeof(DataCache.BonusType), name => Spinning(EnemyBulletPrefab<EnemyBonus>(name, 15f)));
        Fill(Cache.Challenges, typeof(DataCache.ChallengeTypes), ChallengePrefab);
    }

    /// <summary>ChallengeManager only places and kills its step markers; a label naming each stands in for its art.</summary>
    static GameObject ChallengePrefab(string name)
    {
        GameObject go = Prefab(name);
        go.AddComponent<ChallengeStep>();
        Label(go.transform, "Label", name);
        return go;
    }

    /// <summary>
    /// A challenge step. Handed back, it goes back under its pool, so the next challenge's steps
    /// list under ChallengeManager/Root in the order they are to be answered.
    /// </summary>
    public class ChallengeStep : SwarmItem
    {
        protected override void OnStateChange()
        {
            base.OnStateChange();
            if (_state == STATE.Inactive)
                transform.parent = _swarmItemManager.transform;
        }
    }

    static GameObject PlayerBulletPrefab(string name)
    {
        GameObject go = Prefab(name);
        if (name == DataCache.PlayerBulletType.Counter.ToString())
        {
            // HelperLaser flies the counter shot and switches its trail on and off.
            PlayerHomingBullet homing = go.AddComponent<PlayerHomingBullet>();
            homing.myTrail = Child(go.transform, "myTrail");
            homing.myTrail.SetActive(false);
            return go;
        }

        PlayerStraightBullet bullet = name.StartsWith("Curved") ? go.AddComponent<PlayerCurveBullet>() : go.AddComponent<PlayerStraightBullet>();
        bullet.TargetLayer = 1 << LayerEnemy;
        bullet.Speed = 150f;
        bullet.Radius = 0.5f;
        return go;
    }

    /// <summary>An enemy bullet or bonus: the player's collision grids find it by its collider's layer.</summary>
    static GameObject EnemyBulletPrefab<T>(string name, float speed) where T : EnemyStraightBullet
    {
        GameObject go = Prefab(name);
        go.layer = LayerEnemyBullet;
        go.AddComponent<SphereCollider>().radius = 1f;
        T bullet = go.AddComponent<T>();
        bullet.Speed = speed;
        bullet.SpeedUpRatio = 3f;
        return go;
    }

    /// <summary>A pickup's model spins about screen up.</summary>
    static GameObject Spinning(GameObject go)
    {
        HelperRotation spin = Child<HelperRotation>(go.transform, "Model");
        spin.myTransform = spin.transform;
        return go;
    }

    static GameObject EffectPrefab(string name)
    {
        GameObject go = Prefab(name);
        DataCache.EffectType type = (DataCache.EffectType)Enum.Parse(typeof(DataCache.EffectType), name);
        if (Array.IndexOf(SpriteEffects, type) >= 0)
            go.AddComponent<EffectSprite>();
        else if (Array.IndexOf(OneShootEffects, type) >= 0)
            go.AddComponent<EffectOneShoot>();
        else
            go.AddComponent<EffectLoop>().EffectTransform = Child(go.transform, "EffectTransform").transform;
        return go;
    }
}
