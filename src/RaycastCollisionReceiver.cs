/*
 * The base type for objects that RaycastCollisionManager tells about hits through
 * CollisionDetected.
 */
using UnityEngine;

public abstract class RaycastCollisionReceiver : SwarmItem {
	public abstract void OnCollisionEnter(Collision Collision);
	public abstract void CollisionDetected(string GridName, Collider Other, Vector3 HitPoint);
}
