using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ScenePiecesTests
{
    [Fact]
    public void TheStatsGraphScalesItsCornersToTheHighestLevel()
    {
        TestGame.Start();
        HelperStatsGraph graph = TestGame.Find<HelperStatsGraph>("UIHangar/StatsGraph");
        graph.UpdateStats(2, 0, 1);

        Vector3[] corners = graph.GetComponent<MeshFilter>().mesh.vertices;
        // Weapon straight up, engine and ammo 120 degrees either side, each Size * (level + 1) / 3.
        Assert.True(Vector3.Distance(new Vector3(0, 7f * 2 / 3, 0), corners[0]) < 0.001f);
        Assert.True(Vector3.Distance(new Vector3(7f * 0.8660254f, -3.5f, 0), corners[1]) < 0.001f);
        Assert.True(Vector3.Distance(new Vector3(-7f / 3 * 0.8660254f, -7f / 6, 0), corners[2]) < 0.001f);
    }

    class CountingReceiver : RaycastCollisionReceiver
    {
        public int Reports;
        public override void OnCollisionEnter(Collision collision) { }
        public override void CollisionDetected(string gridName, Collider other, Vector3 hitPoint) { Reports++; }
    }

    /// <summary>A collision grid whose points stand at the given places of the play plane.</summary>
    static Transform Grid(string name, params Vector3[] points)
    {
        Transform grid = new GameObject(name).transform;
        foreach (Vector3 point in points)
        {
            Transform t = new GameObject("Point").transform;
            t.parent = grid;
            t.position = point + Vector3.forward * Scene.PlayDepth;
        }
        return grid;
    }

    /// <summary>A ball of the layer the grids look for, at that place of the play plane.</summary>
    static void Target(Vector3 position)
    {
        GameObject target = new GameObject("Target");
        target.layer = Scene.LayerEnemyBullet;
        target.transform.position = position + Vector3.forward * Scene.PlayDepth;
        target.AddComponent<SphereCollider>().radius = 1f;
    }

    /// <summary>A collision manager checking the grids, each object resting a second between reports.</summary>
    static CountingReceiver Receiver(params Transform[] grids)
    {
        GameObject holder = new GameObject("Grids");
        holder.SetActive(false);
        CountingReceiver receiver = holder.AddComponent<CountingReceiver>();
        RaycastCollisionManager manager = holder.AddComponent<RaycastCollisionManager>();
        manager.Data.CheckForCollisions = true;
        manager.Data.ShowDebugMessages = false;
        manager.Data.TimeBeteewnSameObjectHit = 1f;
        manager.Data.TargetLayer = 1 << Scene.LayerEnemyBullet;
        manager.Data.CollisionGrids = grids;
        manager.Data.DisabledGridNames = new List<string>();
        manager.Data.Receivers = new RaycastCollisionReceiver[] { receiver };
        holder.SetActive(true);
        return receiver;
    }

    [Fact]
    public void AnObjectRestsBetweenReportsOfTheSameGrid()
    {
        TestGame.Start();
        Target(Vector3.zero);
        CountingReceiver receiver = Receiver(Grid("G", new Vector3(-5, 0, 0), new Vector3(5, 0, 0)));

        Engine.Advance(0.5f);
        Assert.Equal(1, receiver.Reports);
        Engine.Advance(0.4f);
        Assert.Equal(1, receiver.Reports);
        Engine.Advance(0.3f);
        Assert.True(receiver.Reports > 1);
    }

    [Fact]
    public void AnObjectBetweenAnyTwoPointsOfAGridIsReported()
    {
        TestGame.Start();
        Target(Vector3.zero);
        // The target lies between the first two points only, and no ray ends at the second.
        CountingReceiver receiver = Receiver(Grid("G", new Vector3(-5, 0, 0), new Vector3(5, 0, 0), new Vector3(0, 10, 0)));

        Engine.Advance(0.5f);
        Assert.Equal(1, receiver.Reports);
    }

    [Fact]
    public void EachGridSweepsTheWayItMovedSinceThePassBefore()
    {
        TestGame.Start();
        Target(new Vector3(0, 8, 0));
        Transform moving = Grid("Moving", new Vector3(0, -10, 0));
        CountingReceiver receiver = Receiver(Grid("Still", new Vector3(30, 0, 0)), moving);
        // The moving grid is checked after another in the same pass; its points step along
        // without turning.
        RaycastCollisionManager manager = receiver.GetComponent<RaycastCollisionManager>();
        manager.Data.RotateGrids = false;
        manager.Data.InterpolationSteps = 1;
        Engine.Advance(0.1f);

        // In one frame the point jumps from below the target to above it.
        moving.position += Vector3.up * 20f;
        Engine.Frame();
        Assert.Equal(1, receiver.Reports);
    }

    [Fact]
    public void ASpawnerStoppedAndStartedInOneFrameRunsOneLoop()
    {
        TestGame.QuietStage(TestGame.VeteranSave());
        DataStage.i.CurrentEnemyWarmup = DataStage.i.MaxEnemyWarmup;
        // Tier1A, one a second of stage time, the first at once.
        Spawner spawner = new GameObject("Spawner").AddComponent<Spawner>();
        spawner.myTransform = spawner.transform;
        spawner.Data.DeactiveLevel = 100;
        spawner.StartSpawning();
        spawner.StopSpawning();
        spawner.StartSpawning();
        int spawned = DataStage.i.SpawnedEnemyCount;

        TestGame.Run("wait 2.5");
        Assert.Equal((int)(2.5f * DataStage.i.GameSpeed), DataStage.i.SpawnedEnemyCount - spawned);
    }
}
