// Stand-in for Unity's engine: colliders (sphere, box, capsule in world space), layer masks and the
// RaycastAll / CapsuleCastAll queries against active, enabled colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int mask) { return new LayerMask { value = mask }; }
	}

	public struct RaycastHit
	{
		internal Collider hitCollider;

		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get { return hitCollider; } }
	}

	/// <summary>
	/// Empty here. Unity's Collision carries the other collider, contact points, impulse and
	/// relative velocity.
	/// </summary>
	public class Collision
	{
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;

		// Where a ray from origin along the unit direction first meets the shape grown by radius; false if
		// it never does or starts inside.
		internal abstract bool Cast(Vector3 origin, Vector3 direction, float radius, out float distance, out Vector3 normal);

		// Whether a sphere at point with that radius touches the shape.
		internal abstract bool Overlaps(Vector3 point, float radius);

		// A sphere around the shape, in world space.
		internal abstract void Bound(out Vector3 center, out float radius);

		// Bounds are taken once a frame, with a margin for what moves during the frame, to skip the
		// shapes a sweep passes far from.
		const float BoundMargin = 5f;
		int boundFrame = -1;
		Vector3 boundCenter;
		float boundRadius;

		internal bool Near(Vector3 origin, Vector3 direction, float maxDistance, float radius)
		{
			if (boundFrame != Engine.frameCount)
			{
				Bound(out boundCenter, out boundRadius);
				boundFrame = Engine.frameCount;
			}
			Vector3 m = boundCenter - origin;
			float t = Math.Min(Math.Max(Vector3.Dot(m, direction), 0f), maxDistance);
			float reach = boundRadius + radius + BoundMargin;
			return (m - direction * t).sqrMagnitude <= reach * reach;
		}

		protected static float MaxAbs(Vector3 v) { return Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z))); }

		protected static bool RaySphere(Vector3 origin, Vector3 direction, Vector3 center, float radius, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Vector3 m = origin - center;
			float c = Vector3.Dot(m, m) - radius * radius;
			if (c <= 0f) return false;
			float b = Vector3.Dot(m, direction);
			float disc = b * b - c;
			if (b > 0f || disc < 0f) return false;
			distance = -b - (float)Math.Sqrt(disc);
			normal = (origin + direction * distance - center).normalized;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		float WorldRadius { get { return radius * MaxAbs(transform.lossyScale); } }

		internal override bool Cast(Vector3 origin, Vector3 direction, float r, out float distance, out Vector3 normal)
		{
			return RaySphere(origin, direction, WorldCenter, WorldRadius + r, out distance, out normal);
		}

		internal override bool Overlaps(Vector3 point, float r)
		{
			return (point - WorldCenter).magnitude <= WorldRadius + r;
		}

		internal override void Bound(out Vector3 c, out float r)
		{
			c = WorldCenter;
			r = WorldRadius;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		Vector3 HalfSize
		{
			get
			{
				Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
				return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			}
		}

		Vector3 ToLocal(Vector3 point)
		{
			return Quaternion.Inverse(transform.rotation) * (point - transform.TransformPoint(center));
		}

		// The box grown by r on every side stands for the rounded one a sphere sweeps against.
		internal override bool Cast(Vector3 origin, Vector3 direction, float r, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			// Growing the box by r on every side gives square edges and corners. A sphere passing
			// near an edge or corner can therefore hit at a shorter distance, or hit where Unity's
			// rounded sweep would miss.
			Vector3 half = HalfSize + Vector3.one * r;
			Vector3 o = ToLocal(origin);
			Vector3 d = Quaternion.Inverse(transform.rotation) * direction;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { half.x, half.y, half.z };
			if (Math.Abs(o.x) <= half.x && Math.Abs(o.y) <= half.y && Math.Abs(o.z) <= half.z) return false;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			int axis = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-8f)
				{
					if (Math.Abs(os[i]) > hs[i]) return false;
					continue;
				}
				float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
				if (t1 > t2)
				{
					float t = t1;
					t1 = t2;
					t2 = t;
				}
				if (t1 > enter)
				{
					enter = t1;
					axis = i;
				}
				exit = Math.Min(exit, t2);
			}
			if (enter > exit || enter < 0f) return false;
			distance = enter;
			Vector3 local = Vector3.zero;
			if (axis == 0) local.x = -Math.Sign(d.x);
			else if (axis == 1) local.y = -Math.Sign(d.y);
			else local.z = -Math.Sign(d.z);
			normal = transform.rotation * local;
			return true;
		}

		internal override bool Overlaps(Vector3 point, float r)
		{
			Vector3 p = ToLocal(point), half = HalfSize;
			Vector3 outside = new Vector3(Math.Max(Math.Abs(p.x) - half.x, 0f), Math.Max(Math.Abs(p.y) - half.y, 0f), Math.Max(Math.Abs(p.z) - half.z, 0f));
			return outside.magnitude <= r;
		}

		internal override void Bound(out Vector3 c, out float r)
		{
			c = transform.TransformPoint(center);
			r = HalfSize.magnitude;
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;   // 0 = X, 1 = Y, 2 = Z

		// The segment between the two end sphere centers, and their radius, in world space.
		void WorldShape(out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 scale = transform.lossyScale;
			float[] s = { Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z) };
			Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
			r = radius * Math.Max(s[(direction + 1) % 3], s[(direction + 2) % 3]);
			float halfSegment = Math.Max(height * 0.5f * s[direction] - r, 0f);
			Vector3 c = transform.TransformPoint(center);
			Vector3 worldAxis = transform.rotation * axis;
			a = c + worldAxis * halfSegment;
			b = c - worldAxis * halfSegment;
		}

		static Vector3 ClosestOnSegment(Vector3 point, Vector3 a, Vector3 b)
		{
			Vector3 ab = b - a;
			float len = Vector3.Dot(ab, ab);
			float t = len > 0f ? Mathf.Clamp01(Vector3.Dot(point - a, ab) / len) : 0f;
			return a + ab * t;
		}

		internal override bool Cast(Vector3 origin, Vector3 dir, float extra, out float distance, out Vector3 normal)
		{
			Vector3 a, b;
			float r;
			WorldShape(out a, out b, out r);
			r += extra;
			distance = 0f;
			normal = Vector3.zero;
			if ((origin - ClosestOnSegment(origin, a, b)).magnitude <= r) return false;

			float best = float.PositiveInfinity;
			// The side of the cylinder between the two ends.
			Vector3 axis = b - a;
			float axisLength = axis.magnitude;
			if (axisLength > 1e-6f)
			{
				Vector3 n = axis / axisLength;
				Vector3 m = origin - a;
				Vector3 dPerp = dir - n * Vector3.Dot(dir, n);
				Vector3 mPerp = m - n * Vector3.Dot(m, n);
				float qa = Vector3.Dot(dPerp, dPerp), qb = 2f * Vector3.Dot(dPerp, mPerp), qc = Vector3.Dot(mPerp, mPerp) - r * r;
				float disc = qb * qb - 4f * qa * qc;
				if (qa > 1e-12f && disc >= 0f)
				{
					float t = (-qb - (float)Math.Sqrt(disc)) / (2f * qa);
					float along = Vector3.Dot(m + dir * t, n);
					if (t >= 0f && along >= 0f && along <= axisLength) best = t;
				}
			}
			// The two rounded ends.
			float ts;
			Vector3 unused;
			if (RaySphere(origin, dir, a, r, out ts, out unused) && ts < best) best = ts;
			if (RaySphere(origin, dir, b, r, out ts, out unused) && ts < best) best = ts;
			if (float.IsPositiveInfinity(best)) return false;

			distance = best;
			Vector3 p = origin + dir * best;
			normal = (p - ClosestOnSegment(p, a, b)).normalized;
			return true;
		}

		internal override bool Overlaps(Vector3 point, float extra)
		{
			Vector3 a, b;
			float r;
			WorldShape(out a, out b, out r);
			return (point - ClosestOnSegment(point, a, b)).magnitude <= r + extra;
		}

		internal override void Bound(out Vector3 c, out float r)
		{
			Vector3 a, b;
			WorldShape(out a, out b, out r);
			c = (a + b) * 0.5f;
			r += (a - b).magnitude * 0.5f;
		}
	}

	public static class Physics
	{
		// Every collider the ray crosses within maxDistance; one it starts inside is not hit.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			return Sweep(new[] { origin }, 0f, direction, maxDistance, layerMask);
		}

		// The capsule from point1 to point2 swept along direction. A collider it overlaps at the start is hit
		// at distance 0 with a zero point, as in Unity.
		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance, int layerMask)
		{
			// A capsule is swept as spheres along its axis.
			int steps = radius > 0f ? Math.Min(32, (int)Math.Ceiling((point2 - point1).magnitude / radius)) : 0;
			// Unity sweeps the capsule exactly. Here there are at most 33 sphere centers from
			// point1 to point2. For example, a 10-long capsule of radius 0.1 gives ceil(100)
			// capped to 32 steps, about 0.31 apart. That is wider than the 0.2 diameter, so thin
			// shapes between the spheres can be missed.
			Vector3[] origins = new Vector3[steps + 1];
			for (int i = 0; i <= steps; i++) origins[i] = steps == 0 ? point1 : Vector3.Lerp(point1, point2, (float)i / steps);
			return Sweep(origins, radius, direction, maxDistance, layerMask);
		}

		static int candidatesFrame = -1;
		static readonly Dictionary<int, List<Collider>> candidates = new Dictionary<int, List<Collider>>();

		// The colliders of a layer mask that are switched on, taken once a frame.
		static List<Collider> Candidates(int layerMask)
		{
			if (candidatesFrame != Engine.frameCount)
			{
				candidates.Clear();
				candidatesFrame = Engine.frameCount;
			}
			List<Collider> list;
			if (!candidates.TryGetValue(layerMask, out list))
			{
				list = new List<Collider>();
				foreach (Collider c in Engine.colliders)
					if ((layerMask & (1 << c.gameObject.layer)) != 0 && !c.destroyed && c.enabled && c.gameObject.activeInHierarchy) list.Add(c);
				candidates[layerMask] = list;
			}
			return list;
		}

		static RaycastHit[] Sweep(Vector3[] origins, float radius, Vector3 direction, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = null;
			if (direction.sqrMagnitude < 1e-12f) return new RaycastHit[0];
			Vector3 dir = direction.normalized;
			float reach = maxDistance + (origins[origins.Length - 1] - origins[0]).magnitude;
			List<Collider> colliders = Candidates(layerMask);
			for (int n = 0; n < colliders.Count; n++)
			{
				Collider c = colliders[n];
				if (c.destroyed || !c.enabled || !c.Near(origins[0], dir, reach, radius) || !c.gameObject.activeInHierarchy) continue;
				RaycastHit hit = new RaycastHit { hitCollider = c, distance = float.PositiveInfinity };
				foreach (Vector3 origin in origins)
				{
					float distance;
					Vector3 normal;
					if (radius > 0f && c.Overlaps(origin, radius))
					{
						hit.distance = 0f;
						hit.point = Vector3.zero;
						hit.normal = -dir;
						break;
					}
					if (c.Cast(origin, dir, radius, out distance, out normal) && distance <= maxDistance && distance < hit.distance)
					{
						hit.distance = distance;
						hit.normal = normal;
						hit.point = origin + dir * distance - normal * radius;
					}
				}
				if (!float.IsPositiveInfinity(hit.distance)) (hits = hits ?? new List<RaycastHit>()).Add(hit);
			}
			// Hits come back sorted nearest first here. Unity's RaycastAll and CapsuleCastAll
			// return hits in no guaranteed order.
			return hits == null ? new RaycastHit[0] : hits.OrderBy(h => h.distance).ToArray();
		}
	}
}
