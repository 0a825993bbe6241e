using UnityEngine;
using System.Collections;

/// <summary>
/// The player's shot from the PlayerBullets pool. It flies along its forward axis at game speed
/// while it is listed in DataStage.PlayerBullets, and hits the first enemy collider on TargetLayer
/// in its path. The Critical slots of the pool hit with critical damage.
/// </summary>
public class PlayerStraightBullet : SwarmItem
{
	public float Speed = 150f;
	public float Radius = 0.5f;
	public LayerMask TargetLayer;

	private bool isCritical;
	private bool killPending;
	public Transform myTransform
	{
		get { return _thisTransform; }
	}

	public override void Initialize(SwarmItemManager swarmItemManager, int prefabIndex, bool debugEvents)
	{
		base.Initialize(swarmItemManager, prefabIndex, debugEvents);
		isCritical = prefabIndex == (int)DataCache.PlayerBulletType.StraightCritical
			|| prefabIndex == (int)DataCache.PlayerBulletType.CurvedCritical;
	}

	/// <summary>
	/// Called before each shot; a reused bullet drops a kill still pending from its last flight.
	/// </summary>
	public void Clean()
	{
		killPending = false;
	}

	protected override void OnStateChange()
	{
		base.OnStateChange();
		killPending = false;

		if (State == SwarmItem.STATE.Active)
			PanelData<DataStage>.i.PlayerBullets.Add(this);
		else
			PanelData<DataStage>.i.PlayerBullets.Remove(this);
	}

	public override void FrameUpdate()
	{
		float elapsed = PanelData<DataStage>.i.ElapsedTime;

		Steer(elapsed);

		Vector3 start = myTransform.position;
		Vector3 direction = myTransform.forward;
		float distance = Speed * elapsed;

		if (HitFirstEnemy(start, direction, distance))
		{
			Kill();
			return;
		}

		myTransform.position = start + direction * distance;

		if (PanelData<DataStage>.i.OutOfBounds(myTransform.position))
			Kill();
	}

	protected virtual void Steer(float elapsed)
	{
	}

	/// <summary>
	/// Sweeps this frame's path and hurts the nearest enemy on it.
	/// </summary>
	private bool HitFirstEnemy(Vector3 start, Vector3 direction, float distance)
	{
		if (distance <= 0f)
			return false;

		RaycastHit[] hits = Physics.CapsuleCastAll(start, start, Radius, direction, distance, TargetLayer.value);

		HelperHitEntity target = null;
		Vector3 point = Vector3.zero;
		float nearest = float.MaxValue;

		for (int i = 0; i < hits.Length; i++)
		{
			if (hits[i].collider == null)
				continue;

			HelperHitEntity entity = GetTargetFromCollider(hits[i].collider);
			float sqrDistance = (hits[i].point - start).sqrMagnitude;

			if (entity != null && sqrDistance < nearest)
			{
				nearest = sqrDistance;
				target = entity;
				point = hits[i].point;
			}
		}

		if (target == null)
			return false;

		EntityData player = DataPlayer.i.Data;
		float damage = isCritical ? player.Damage * player.CriticalDamage : player.Damage;
		target.BeenHit(damage, point, true);
		// Hits charge the overload energy at the player's charge rate.
		DataPlayer.i.BeenCharged(damage * player.ChargeRate);

		DataCache.EffectType impact = isCritical ? DataCache.EffectType.BulletImpactCritical : DataCache.EffectType.BulletImpact;
		EffectSprite effect = PanelData<DataCache>.i.Effects.ActivateItem((int)impact) as EffectSprite;
		effect.Reset(point);

		return true;
	}

	/// <summary>
	/// The enemy is on the collider's object, on an AIProxy's owner, or on the parent.
	/// </summary>
	private static HelperHitEntity GetTargetFromCollider(Collider collider)
	{
		HelperHitEntity entity = collider.gameObject.GetComponent<HelperHitEntity>();
		if (entity != null)
			return entity;

		AIProxy proxy = collider.gameObject.GetComponent<AIProxy>();
		if (proxy != null)
			return proxy.myOwner;

		if (collider.transform.parent != null)
			return collider.transform.parent.gameObject.GetComponent<HelperHitEntity>();

		return null;
	}

	/// <summary>
	/// The wait runs on the stage, not on the bullet, because the cinematics switch the bullets
	/// off right after asking for this and that would stop a coroutine of the bullet's own.
	/// </summary>
	public void KillDelayed()
	{
		if (killPending)
			return;

		killPending = true;
		PanelData<DataStage>.i.StartCoroutine(KillAtEndOfFrame());
	}

	private IEnumerator KillAtEndOfFrame()
	{
		yield return new WaitForEndOfFrame();

		if (killPending)
			Kill();
	}
}
