/*
 * Checks enemy AI by putting one enemy or boss on a quiet stage, advancing the game with
 * TestGame.Run wait commands, and then reading game state from DataStage.i, DataCache.i and
 * DataPlayer.i. The loops step the game in small slices until a condition holds or a step limit
 * runs out, and the asserts after them show which one stopped the loop. BulletsOf is the evidence
 * that an enemy fired. The last test needs no stage; it checks the damage formula on stage data
 * alone.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AITests
{
    /// <summary>
    /// A count at one moment, not a total, so callers keep the highest value seen across their
    /// steps.
    /// </summary>
    static int BulletsOf(EnemyManager enemy)
    {
        return DataStage.i.EnemyBullets.Count(b => b.myOwner == enemy);
    }

    [Fact]
    public void AnEnemySpendsItsActionsOnAttacksThenLeavesTheStage()
    {
        TestGame.QuietStage(TestGame.VeteranSave());
        EnemyManager enemy = DataCache.i.Enemies.ActivateItem((int)DataCache.EnemyType.Tier1A) as EnemyManager;
        AIProxy ai = enemy.AIs[0];
        float actions = ai.ActionsLeft;
        Assert.True(actions > 0);

        int shots = 0;
        // At most 300 steps of 0.5 s, so 150 seconds of game time, ending early once the enemy's
        // object is deactivated.
        for (int step = 0; step < 300 && enemy.gameObject.activeSelf; step++)
        {
            TestGame.Run("wait 0.5");
            shots = Mathf.Max(shots, BulletsOf(enemy));
        }

        // The enemy has left rather than been killed: no kill is counted and it is no longer on
        // the stage's enemy list.
        Assert.False(enemy.gameObject.activeSelf);
        Assert.Equal(0f, ai.ActionsLeft);
        Assert.True(shots > 0);
        Assert.Equal(0, DataStage.i.KilledEnemyCount);
        Assert.DoesNotContain(enemy.transform, DataStage.i.EnemyList);
    }

    [Fact]
    public void ASyncedAttackWaitsForEveryAI()
    {
        TestGame.QuietStage(TestGame.VeteranSave());
        // The boss's fire could destroy the ship, which ends the stage and clears the boss mid-attack.
        DataPlayer.i.CollisionManager.Data.CheckForCollisions = false;
        EnemyManager boss = DataCache.i.Enemies.ActivateItem((int)DataCache.EnemyType.BOSS_1B) as EnemyManager;
        TestGame.Run("wait 2");
        // The AIs are driven by hand here.
        boss.StopAllCoroutines();
        foreach (AIProxy ai in boss.AIs)
            ai.StopAllCoroutines();
        // Ends any tween on the boss where it is, so its movement also stops while the attacks are
        // started by hand.
        iTween.Stop(boss.gameObject);
        // Clears the firing flags and bullets left from the cut-off attack, so IsFiring and
        // BulletsOf below reflect only the synced attack.
        boss.AIs[0].IsFiring = boss.AIs[1].IsFiring = false;
        DataCache.i.ClearEnemyBullets(false);
        TestGame.Run("wait 0.5");

        Assert.True(boss.SetSyncedAttack(HelperSkillAttack.AttackType.SyncedRotFullTriple));
        // A second call while a synced attack is already set returns false.
        Assert.False(boss.SetSyncedAttack(HelperSkillAttack.AttackType.SyncedRotFullTriple));
        // Only the first AI starts; two seconds later it is marked firing with sync on but has no
        // bullets out yet.
        boss.StartCoroutine(boss.AIs[0].Attack());
        TestGame.Run("wait 2");
        Assert.True(boss.AIs[0].SyncOn);
        Assert.True(boss.AIs[0].IsFiring);
        Assert.Equal(0, BulletsOf(boss));

        boss.StartCoroutine(boss.AIs[1].Attack());
        int shots = 0;
        // At most 600 steps of 0.05 s, so 30 seconds of game time, until neither AI is firing.
        for (int step = 0; step < 600 && (boss.AIs[0].IsFiring || boss.AIs[1].IsFiring); step++)
        {
            TestGame.Run("wait 0.05");
            shots = Mathf.Max(shots, BulletsOf(boss));
        }
        Assert.True(shots > 0);
        Assert.False(boss.AIs[0].IsFiring || boss.AIs[1].IsFiring);
        // After the attack the sync flags are off and the first AI's SyncAttack is back to None.
        Assert.False(boss.AIs[0].SyncOn || boss.AIs[1].SyncOn);
        Assert.Equal(HelperSkillAttack.AttackType.None, boss.AIs[0].SyncAttack);
    }

    [Fact]
    public void AHenchmanTakesNoEliteSlot()
    {
        TestGame.QuietStage(TestGame.VeteranSave());
        DataPlayer.i.CollisionManager.Data.CheckForCollisions = false;
        DataStage.i.Difficulty = DataStage.DifficultyMode.Hard;
        EnemyManager boss = DataCache.i.Enemies.ActivateItem((int)DataCache.EnemyType.BOSS_1A) as EnemyManager;
        // Read before the henchman is made, so an equal count afterwards shows the henchman took
        // no elite slot.
        int elites = DataStage.i.CurrentElite;
        boss.CreateHenchMan(DataCache.EnemyType.Tier1C);
        TestGame.Run("wait 10.5");

        // Single throws unless exactly one Tier1C enemy is on the enemy list.
        EnemyManager henchman = DataStage.i.EnemyList.Select(t => t.GetComponent<EnemyManager>()).Single(e => e.EnemyType == DataCache.EnemyType.Tier1C);
        Assert.True(henchman.AIs[0].IsHenchman && henchman.AIs[0].IsElite);
        Assert.Equal(elites, DataStage.i.CurrentElite);
    }

    [Fact]
    public void AnEnemysDamageIsScaledAtAStatScaleOfOne()
    {
        TestGame.Start();
        EntityData data = DataHangar.i.GetStageData(1, 1, 1, DataPlayer.i);
        float damage = data.DamageBase;
        data.Reset(false, 1f, 2f);
        // With 1 and 2 passed to Reset, the damage is expected to be DamageBase times 2 times
        // EnemyDamageMultiplier, to 3 decimal places; a base of 10 would give 20 times the
        // multiplier.
        Assert.Equal(damage * 2f * EntityData.EnemyDamageMultiplier, data.Damage, 3);
    }
}
