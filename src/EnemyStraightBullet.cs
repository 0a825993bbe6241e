using UnityEngine;
using System.Collections;

/// <summary>
/// An enemy shot from the EnemyBullets pool. It flies along its forward axis at game speed while it
/// is listed in DataStage.EnemyBullets; the player's collision grids find it by its collider (on
/// this object or a direct child) and DataPlayer applies its Damage.
/// </summary>
public class EnemyStraightBullet : SwarmItem
{
	public EnemyProyectileType EnemyItem = EnemyProyectileType.StraightBullet;
	public float Speed = 30f;
	public float SpeedUpRatio = 3f;
	public EnemyManager myOwner;
	public float Damage;
	public bool chasePlayer;
	public float chaseTime;

	private float speedRatio = 1f;
	private bool killPending;
	public Transform myTransform
	{
		get { return _thisTransform; }
	}

	/// <summary>
	/// Clears what a previous flight left, so a reused bullet starts plain.
	/// </summary>
	public virtual void Clean()
	{
		speedRatio = 1f;
		chasePlayer = false;
		chaseTime = 0f;
	}

	protected override void OnStateChange()
	{
		base.OnStateChange();
		killPending = false;

		if (State == SwarmItem.STATE.Active)
			PanelData<DataStage>.i.EnemyBullets.Add(this);
		else
			PanelData<DataStage>.i.EnemyBullets.Remove(this);
	}

	public override void FrameUpdate()
	{
		float elapsed = PanelData<DataStage>.i.ElapsedTime;

		Steer(elapsed);
		myTransform.position += myTransform.forward * (Speed * speedRatio * elapsed);

		if (PanelData<DataStage>.i.OutOfBounds(myTransform.position))
			Kill();
	}

	/// <summary>
	/// A chaser flies on until chaseTime has passed, then aims once at the player and flies
	/// straight from there.
	/// </summary>
	protected virtual void Steer(float elapsed)
	{
		if (!chasePlayer)
			return;

		chaseTime -= elapsed;
		if (chaseTime > 0f)
			return;

		chasePlayer = false;
		Face(DataPlayer.i.myT.position, false);
	}

	/// <summary>
	/// Turns the bullet to fly at the point (or straight away from it) and raises it to
	/// SpeedUpRatio times its speed. The player's shields call it on every bullet.
	/// </summary>
	public void RotateAndSpeedUp(Vector3 point, bool invertDirection)
	{
		chasePlayer = false;
		Face(point, invertDirection);
		speedRatio = SpeedUpRatio;
	}

	/// <summary>
	/// Turns around the bullet's own up axis, which stands off the game plane, so it stays on the
	/// plane.
	/// </summary>
	protected void Face(Vector3 point, bool away)
	{
		Vector3 position = myTransform.position;
		Vector3 direction = point - position;
		direction.z = 0f;

		if (away)
			direction = -direction;

		if (direction.sqrMagnitude > 0f)
			myTransform.LookAt(position + direction, myTransform.up);
	}

	/// <summary>
	/// The player's collision grids found it.
	/// </summary>
	public virtual void Collided()
	{
		Kill();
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
