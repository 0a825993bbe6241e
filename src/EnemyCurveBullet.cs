using UnityEngine;

/// <summary>
/// An enemy shot that keeps turning by AngleStep degrees per second of game time.
/// </summary>
public class EnemyCurveBullet : EnemyStraightBullet
{
	public float AngleStep;

	public override void Initialize(SwarmItemManager swarmItemManager, int prefabIndex, bool debugEvents)
	{
		base.Initialize(swarmItemManager, prefabIndex, debugEvents);
		EnemyItem = EnemyProyectileType.CurvedBullet;
	}

	public override void Clean()
	{
		base.Clean();
		AngleStep = 0f;
	}

	protected override void Steer(float elapsed)
	{
		base.Steer(elapsed);
		myTransform.Rotate(new Vector3(0f, AngleStep * elapsed, 0f));
	}
}
