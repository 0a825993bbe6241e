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

    [Fact]
    public void AnObjectRestsBetweenReportsOfTheSameGrid()
    {
        TestGame.Start();
        GameObject target = new GameObject("Target");
        target.layer = Scene.LayerEnemyBullet;
        target.transform.position = new Vector3(0, 0, Scene.PlayDepth);
        target.AddComponent<SphereCollider>().radius = 1f;

        GameObject holder = new GameObject("Grids");
        holder.SetActive(false);
        CountingReceiver receiver = holder.AddComponent<CountingReceiver>();
        RaycastCollisionManager manager = holder.AddComponent<RaycastCollisionManager>();
        GameObject grid = new GameObject("G");
        grid.transform.parent = holder.transform;
        new GameObject("A").transform.parent = grid.transform;
        new GameObject("B").transform.parent = grid.transform;
        grid.transform.GetChild(0).position = new Vector3(-5, 0, Scene.PlayDepth);
        grid.transform.GetChild(1).position = new Vector3(5, 0, Scene.PlayDepth);
        manager.Data.CheckForCollisions = true;
        manager.Data.ShowDebugMessages = false;
        manager.Data.TimeBeteewnSameObjectHit = 1f;
        manager.Data.TargetLayer = 1 << Scene.LayerEnemyBullet;
        manager.Data.CollisionGrids = new Transform[] { grid.transform };
        manager.Data.DisabledGridNames = new List<string>();
        manager.Data.Receivers = new RaycastCollisionReceiver[] { receiver };
        holder.SetActive(true);

        Engine.Advance(0.5f);
        Assert.Equal(1, receiver.Reports);
        Engine.Advance(0.4f);
        Assert.Equal(1, receiver.Reports);
        Engine.Advance(0.3f);
        Assert.True(receiver.Reports > 1);
    }
}
