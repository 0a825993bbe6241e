/*
 * Places pooled bullets and a coin by hand in a quiet stage started by TestGame.QuietStage, then
 * lets the game run so the hits are found by collision. The checks cover hull loss, the hull bar,
 * the stage's bullet lists, and whether objects were turned off and went back to their pool.
 */
using UnityEngine;
using Xunit;

public class ProjectileTests
{
    [Fact]
    public void APlayerBulletHitsTheEnemyInItsPathAndGoesBackToItsPool()
    {
        TestGame.QuietStage(TestGame.Start());
        // Takes a Tier1A enemy from the enemy pool.
        EnemyManager enemy = DataCache.i.Enemies.ActivateItem((int)DataCache.EnemyType.Tier1A) as EnemyManager;
        TestGame.Run("wait 1");
        // The iTween movement and the coroutines are stopped so the enemy stays where the bullet
        // is aimed.
        iTween.Stop(enemy.gameObject);
        enemy.StopAllCoroutines();
        float hull = enemy.Data.Hull;

        PlayerStraightBullet bullet = DataCache.i.PlayerBullets.ActivateItem((int)DataCache.PlayerBulletType.StraightNormal) as PlayerStraightBullet;
        bullet.Clean();
        // Ten units below the enemy and turned like the gun, so the bullet flies straight into the
        // enemy.
        bullet.myTransform.position = enemy.transform.position + Vector3.down * 10f;
        bullet.myTransform.rotation = DataPlayer.i.GunPosition.rotation;
        Assert.Contains(bullet, DataStage.i.PlayerBullets);
        TestGame.Run("wait 0.2");

        // The hull cannot go below zero: a hull of 5 hit for 8 damage is expected to read 0.
        Assert.Equal(Mathf.Max(0f, hull - DataPlayer.i.Data.Damage), enemy.Data.Hull, 3);
        Assert.False(bullet.gameObject.activeSelf);
        Assert.DoesNotContain(bullet, DataStage.i.PlayerBullets);
    }

    [Fact]
    public void AnEnemyBulletFoundByTheHullGridLowersTheHullEachTimeThePoolSendsIt()
    {
        TestGame.QuietStage(TestGame.Start());
        float hull = DataPlayer.i.Data.Hull;
        EnemyStraightBullet first = null;
        for (int shot = 1; shot <= 2; shot++)
        {
            EnemyStraightBullet bullet = DataCache.i.EnemyBullets.ActivateItem((int)DataCache.EnemyBulletType.Gun) as EnemyStraightBullet;
            // The second shot has to be the same instance as the first, which shows the first went
            // back to its pool.
            Assert.Same(first ?? bullet, bullet);
            first = bullet;
            bullet.Clean();
            bullet.Damage = 7f;
            bullet.myTransform.position = DataPlayer.i.transform.position + Vector3.up * 15f;
            // Fifteen units above the player, facing down, so the bullet falls onto the ship.
            bullet.myTransform.rotation = Quaternion.LookRotation(Vector3.down, Vector3.back);
            TestGame.Run("wait 1.5");

            // Each shot takes 7, so after the second shot the hull is expected to be the start
            // value minus 14.
            Assert.Equal(hull - 7f * shot, DataPlayer.i.Data.Hull, 3);
            // The stage's hull bar shows the same fraction as FilledHull.
            Assert.Equal(DataPlayer.i.Data.FilledHull, TestGame.Find<UISlider>("UIStage/HullBar").sliderValue, 3);
            Assert.DoesNotContain(bullet, DataStage.i.EnemyBullets);
        }
    }

    [Fact]
    public void ACoinFallingOnTheShipIsPickedUp()
    {
        TestGame.QuietStage(TestGame.Start());
        int money = DataPlayer.i.Data.Money;
        SwarmItem coin = DataCache.i.Bonus.ActivateItem((int)DataCache.BonusType.Coin);
        coin.transform.position = DataPlayer.i.transform.position + Vector3.up * 10f;
        // Reset is called after the coin is moved above the ship.
        coin.GetComponent<EnemyBonus>().Reset();
        TestGame.Run("wait 2");

        // One coin adds 1 to the player's stage money, and the coin is turned off.
        Assert.Equal(money + 1, DataPlayer.i.Data.Money);
        Assert.False(coin.gameObject.activeSelf);
    }
}
