using System;
using UnityEngine;

/// <summary>
/// The enemy prefabs of the Enemies pool and the spawners. There is no art: each enemy is its
/// manager with a mesh transform, its AIs (each with a gun facing down the screen), a collider on
/// the enemy layer, and a life bar, elite parts and laser where the game's code reads them.
/// </summary>
public static partial class Scene
{
    const int RegularEnemies = (int)DataCache.EnemyType.Tier8C + 1;

    /// <summary>Tier1..Tier8: whether the family's guns turn to the player (gun and curved shots do; rings do not).</summary>
    static readonly bool[] TierTargetting = { true, true, false, true, false, false, true, true };

    /// <summary>The regular tiers (BOSS_nn) whose attack tables hold Laser or LaserFan.</summary>
    static readonly int[] LaserTiers = { 10, 11, 12, 13, 14, 15 };

    static readonly Type[] BossManagers = { typeof(EnemyManager), typeof(EnemyManagerBoss2), typeof(EnemyManagerBoss3), typeof(EnemyManagerBoss4), typeof(EnemyManagerBoss5) };

    /// <summary>
    /// The AI tiers (BOSS_nn) of BOSS_1A..BOSS_4S, AIs[0] first: BOSS_25..BOSS_67 in turn. Every
    /// boss has a tier with Laser or LaserFan, so each carries a laser; the synced tiers (32, 33,
    /// 52, 57, 59, 60, 62, 63) go to bosses of several AIs. BOSS_3B..3S break AIs[1] and AIs[2]
    /// away: those are the weak-only turret tiers.
    /// </summary>
    static readonly int[][] BossTiers =
    {
        new[] { 25 }, new[] { 26, 27 }, new[] { 28, 29 }, new[] { 30, 31, 32 },
        new[] { 33, 34 }, new[] { 35, 36 }, new[] { 37, 38 }, new[] { 39, 40 },
        new[] { 43, 41, 42 }, new[] { 46, 44, 45 }, new[] { 49, 47, 48 }, new[] { 52, 50, 51 },
        new[] { 53, 54, 55 }, new[] { 56, 57, 58 }, new[] { 59, 60, 61 }, new[] { 62, 63, 64, 65, 66, 67 }
    };

    static void BuildEnemies()
    {
        Fill(Cache.Enemies, typeof(DataCache.EnemyType), EnemyPrefab);
    }

    /// <summary>
    /// Tier1A..Tier8C have one AI of tier BOSS_01..BOSS_24; the C variants are elite. Bosses
    /// (BOSS_nx: boss n-1 below) are boss on every AI, super boss for S and BOSS_5; BOSS_4x and
    /// BOSS_5 stand still, the others move with AIs[0] (BOSS_3x also with the AIs it breaks away).
    /// </summary>
    static GameObject EnemyPrefab(string name)
    {
        int index = (int)Enum.Parse(typeof(DataCache.EnemyType), name);
        bool isBoss = index >= RegularEnemies;
        int boss = (index - RegularEnemies) / 4;
        bool isSuper = isBoss && ((index - RegularEnemies) % 4 == 3 || boss == 4);

        AIProxy.EnemyTierType[] tiers;
        if (!isBoss)
            tiers = new[] { (AIProxy.EnemyTierType)index };
        else if (boss < 4)
            tiers = Array.ConvertAll(BossTiers[index - RegularEnemies], n => (AIProxy.EnemyTierType)(n - 1));
        else
            tiers = new[] { AIProxy.EnemyTierType.BOSS_5A };

        GameObject go = Prefab(name);
        go.layer = LayerEnemy;
        go.AddComponent<SphereCollider>().radius = isBoss ? 10f : 4f;
        EnemyManager enemy = (EnemyManager)go.AddComponent(isBoss ? BossManagers[boss] : typeof(EnemyManager));
        enemy.EnemyType = (DataCache.EnemyType)index;
        enemy.ScoreValue = isBoss ? 500 * (boss + 1) * (isSuper ? 2 : 1) : 10 * (index / 3 + 1) + 5 * (index % 3);
        enemy.myMesh = Child(go.transform, "myMesh").transform;

        enemy.AIs = new AIProxy[tiers.Length];
        for (int a = 0; a < tiers.Length; a++)
        {
            // AIs[0] at the centre, the others in pairs to the sides, each a body with its own
            // collider. The guns sit under the mesh, so they turn with it.
            float x = a == 0 ? 0f : (a + 1) / 2 * 8f * (a % 2 == 1 ? 1 : -1);
            AIProxy ai = Child(enemy.myMesh, "AIs[" + a + "]", new Vector3(x, 0, 0)).AddComponent<AIProxy>();
            if (a > 0)
            {
                ai.gameObject.layer = LayerEnemy;
                ai.gameObject.AddComponent<SphereCollider>().radius = 4f;
            }
            ai.GunPosition = Child(ai.transform, "GunPosition", new Vector3(0, -3, 0)).transform;
            ai.GunPosition.rotation = Quaternion.LookRotation(Vector3.down, Vector3.back);
            ai.myOwner = enemy;
            ai.EnemyTier = tiers[a];
            ai.IsBoss = isBoss;
            ai.IsSuperBoss = isSuper;
            ai.IsElite = !isBoss && a == 0 && index % 3 == 2;
            ai.IsTargetting = isBoss || TierTargetting[index / 3];
            ai.CanEvade = !isBoss || (boss < 3 && (a == 0 || boss == 2));
            ai.IsIndependent = false;
            enemy.AIs[a] = ai;
        }

        if (!isBoss)
            enemy.LifeBar = Child(go.transform, "LifeBar", new Vector3(0, 6, 0)).AddComponent<UISlider>();
        enemy.EliteComponents = enemy.AIs[0].IsElite ? new[] { Child(go.transform, "EliteComponents[0]") } : new GameObject[0];

        if (isBoss || Array.IndexOf(LaserTiers, index + 1) >= 0)
        {
            // The enemy laser hits what is on the player's layer.
            HelperLaser laser = Child<HelperLaser>(go.transform, "Laser");
            laser.Layer = 1 << LayerPlayer;
            laser.Owner = enemy;
            laser.ScaleChargeTime = 1f;
            laser.LaserTime = 3f;
            enemy.Laser = laser;
        }

        EnemyManagerBoss2 boss2 = enemy as EnemyManagerBoss2;
        if (boss2 != null)
        {
            boss2.MeshHolder = enemy.myMesh.gameObject;
            boss2.MeshHolder.AddComponent<MeshFilter>();
            boss2.MeshHolder.AddComponent<MeshRenderer>();
            boss2.DefenseMesh = new Mesh { name = "DefenseMesh" };
            boss2.OfenseMesh = new Mesh { name = "OfenseMesh" };
            boss2.SpecialMesh = new Mesh { name = "SpecialMesh" };
            boss2.DefenseMaterial = new Material { name = "DefenseMaterial" };
            boss2.OfenseMaterial = new Material { name = "OfenseMaterial" };
            boss2.SpecialMaterial = new Material { name = "SpecialMaterial" };
        }

        EnemyManagerBoss5 boss5 = enemy as EnemyManagerBoss5;
        if (boss5 != null)
        {
            boss5.RendererMain = enemy.myMesh.gameObject.AddComponent<MeshRenderer>();
            boss5.RendererHalo = new[] { Child<MeshRenderer>(enemy.myMesh, "RendererHalo[0]"), Child<MeshRenderer>(enemy.myMesh, "RendererHalo[1]") };
            boss5.MaterialMain = new Material[4];
            boss5.MaterialHalo = new Material[4];
            for (int m = 0; m < 4; m++)
            {
                boss5.MaterialMain[m] = new Material { name = "MaterialMain[" + m + "]" };
                boss5.MaterialHalo[m] = new Material { name = "MaterialHalo[" + m + "]" };
            }
        }
        return go;
    }

    /// <summary>
    /// One spawner per regular tier, Tier1A..Tier8C in order, at the top of the stage. Each opens
    /// (ActiveLevel) 5/3 of a level after the one before, so Tier(n)A opens at level 5n-4, and closes
    /// (DeactiveLevel) when the sixth after it opens: a level spawns the six last opened, two tier
    /// families. DataCache starts the first eight not closed; the two of them not open yet spawn
    /// through their fallback, the A of the family below. The last six never close (survival
    /// levels go past 40).
    /// </summary>
    static Spawner[] BuildSpawners(Transform parent)
    {
        Spawner[] spawners = new Spawner[RegularEnemies];
        for (int s = 0; s < spawners.Length; s++)
        {
            Spawner spawner = Child<Spawner>(parent, "Spawners[" + s + "]");
            spawner.transform.position = new Vector3(0, 70, PlayDepth);
            spawner.myTransform = spawner.transform;
            SpawnerData data = spawner.Data;
            data.EnemyType = (AIProxy.EnemyTierType)s;
            data.ActiveLevel = OpeningLevel(s);
            data.DeactiveLevel = s + 6 < spawners.Length ? OpeningLevel(s + 6) : int.MaxValue;
            data.FallbackSpawner = s >= 3 ? spawners[s / 3 * 3 - 3] : s > 0 ? spawners[0] : null;
            data.BaseTime = 8f;
            data.TimePerLevelReduction = 0.1f;
            data.MinimumBeforeRandom = 3f;
            data.RandomMinimumTime = 0f;
            data.RandomMaximumTime = 3f;
            spawners[s] = spawner;
        }
        return spawners;
    }

    static int OpeningLevel(int spawner)
    {
        return 1 + 5 * spawner / 3;
    }
}
