using UnityEngine;

/// <summary>
/// A player shot that turns by AngleDirection * AngleSpeed degrees per second of game time until
/// CurrentAngle, the angle it has turned so far, reaches MaxAngle either way.
/// </summary>
public class PlayerCurveBullet : PlayerStraightBullet
{
	public float AngleSpeed = 90f;
	public float MaxAngle;
	public float AngleDirection;
	public float CurrentAngle;

	protected override void Steer(float elapsed)
	{
		float nextAngle = Mathf.Clamp(CurrentAngle + AngleDirection * AngleSpeed * elapsed, -MaxAngle, MaxAngle);
		myTransform.Rotate(Vector3.up, nextAngle - CurrentAngle);
		CurrentAngle = nextAngle;
	}
}
