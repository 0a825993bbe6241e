// Stand-in for the iTween plug-in: a component added to the object it moves, rotates or shakes over game
// frames (in its Update, by Time.deltaTime), after a delay and along an ease curve. It removes itself when
// done.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	internal enum Kind
	{
		Move,
		Rotate,
		Shake,
	}

	// How far ahead on the path an object oriented to its path looks.
	const float LookAhead = 0.05f;

	static readonly List<iTween> tweens = new List<iTween>();

	Kind kind;
	float time;
	float delay;
	EaseType easeType;
	Vector3 from;
	Vector3 to;         // target position or euler angles, or shake amount
	Vector3[] path;
	bool orientToPath;
	float lookTime;
	Vector3 shakeOffset;
	float elapsed;
	bool running;
	bool paused;
	bool done;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time, float delay, EaseType easeType)
	{
		Launch(target, Kind.Move, position, time, delay, easeType);
	}

	// Keys read: "path" (Vector3[]) or "position" (Vector3), "time", "delay", "easetype" (EaseType or its
	// name), "orienttopath", "looktime".
	public static void MoveTo(GameObject target, Hashtable args)
	{
		object ease = args.Contains("easetype") ? args["easetype"] : EaseType.linear;
		iTween tween = Launch(target, Kind.Move,
			args.Contains("position") ? (Vector3)args["position"] : Vector3.zero,
			args.Contains("time") ? System.Convert.ToSingle(args["time"]) : 1f,
			args.Contains("delay") ? System.Convert.ToSingle(args["delay"]) : 0f,
			ease is EaseType ? (EaseType)ease : (EaseType)System.Enum.Parse(typeof(EaseType), (string)ease, true));
		tween.path = args["path"] as Vector3[];
		tween.orientToPath = args.Contains("orienttopath") && (bool)args["orienttopath"];
		tween.lookTime = args.Contains("looktime") ? System.Convert.ToSingle(args["looktime"]) : 0f;
	}

	internal static iTween Launch(GameObject target, Kind kind, Vector3 to, float time, float delay, EaseType easeType)
	{
		tweens.RemoveAll(t => t == null);
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.to = to;
		tween.time = time;
		tween.delay = delay;
		tween.easeType = easeType;
		tweens.Add(tween);
		return tween;
	}

	// Stops every tween on that object where it is.
	public static void Stop(GameObject target)
	{
		tweens.RemoveAll(t => t == null);
		foreach (iTween tween in tweens.ToArray())
		{
			if (tween.gameObject == target) tween.End();
		}
	}

	public static void Pause()
	{
		tweens.RemoveAll(t => t == null);
		foreach (iTween tween in tweens) tween.paused = true;
	}

	public static void Resume()
	{
		tweens.RemoveAll(t => t == null);
		foreach (iTween tween in tweens) tween.paused = false;
	}

	// A Catmull-Rom curve through the points. Each stretch between two points takes the same share of
	// percent. The control points before the first and after the last point are mirrored from their
	// neighbours, so the ends keep their speed and evenly spaced points in a line are run at a steady pace.
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		int sections = path.Length - 1;
		if (sections < 1) return path[0];
		int i = Mathf.Clamp(Mathf.FloorToInt(percent * sections), 0, sections - 1);
		float u = percent * sections - i;
		Vector3 p1 = path[i];
		Vector3 p2 = path[i + 1];
		Vector3 p0 = i > 0 ? path[i - 1] : 2f * p1 - p2;
		Vector3 p3 = i + 2 <= sections ? path[i + 2] : 2f * p2 - p1;
		return 0.5f * ((2f * p1) + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
	}

	void Update()
	{
		if (done || paused) return;
		if (!running)
		{
			delay -= Time.deltaTime;
			if (delay > 0f) return;
			Begin();
		}
		elapsed += Time.deltaTime;
		float percent = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(percent);
		if (percent >= 1f) Finish();
	}

	// As iTween does, a tween replaces the running one of its kind on the object when its delay is over, so
	// a delayed move queued behind another one follows it.
	void Begin()
	{
		running = true;
		foreach (iTween other in tweens.ToArray())
		{
			if (other != null && other != this && other.gameObject == gameObject && other.kind == kind && other.running) other.End();
		}
		if (kind == Kind.Move)
		{
			from = transform.position;
			// The path starts where the object is.
			if (path != null && path[0] != from)
			{
				Vector3[] full = new Vector3[path.Length + 1];
				full[0] = from;
				path.CopyTo(full, 1);
				path = full;
			}
		}
		else if (kind == Kind.Rotate)
		{
			from = transform.eulerAngles;
		}
	}

	void Apply(float percent)
	{
		float e = Ease(easeType, percent);
		switch (kind)
		{
			case Kind.Move:
				if (path == null)
				{
					transform.position = from + (to - from) * e;
					break;
				}
				Vector3 position = PointOnPath(path, e);
				if (orientToPath) Orient(position, PointOnPath(path, Mathf.Min(e + LookAhead, 1f)));
				transform.position = position;
				break;
			case Kind.Rotate:
				// Each angle turns the short way round.
				transform.eulerAngles = new Vector3(
					from.x + Mathf.DeltaAngle(from.x, to.x) * e,
					from.y + Mathf.DeltaAngle(from.y, to.y) * e,
					from.z + Mathf.DeltaAngle(from.z, to.z) * e);
				break;
			case Kind.Shake:
				// The last offset is taken back first, so the shake adds to whatever else moves the object.
				float left = 1f - percent;
				transform.position -= shakeOffset;
				shakeOffset = new Vector3(
					Random.Range(-to.x, to.x) * left,
					Random.Range(-to.y, to.y) * left,
					Random.Range(-to.z, to.z) * left);
				transform.position += shakeOffset;
				break;
		}
	}

	void Orient(Vector3 position, Vector3 ahead)
	{
		Vector3 direction = ahead - position;
		if (direction.sqrMagnitude < 1e-8f) return;
		Quaternion look = Quaternion.LookRotation(direction);
		transform.rotation = lookTime > 0f ? Quaternion.Slerp(transform.rotation, look, Time.deltaTime / lookTime) : look;
	}

	void Finish()
	{
		switch (kind)
		{
			case Kind.Move:
				transform.position = path != null ? path[path.Length - 1] : to;
				break;
			case Kind.Rotate:
				transform.eulerAngles = to;
				break;
			case Kind.Shake:
				transform.position -= shakeOffset;
				break;
		}
		End();
	}

	void End()
	{
		done = true;
		Destroy(this);
	}

	// Robert Penner's easing equations for the curves the game uses; the others are linear.
	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return t * (2f - t);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
			case EaseType.easeInOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
			case EaseType.easeInBounce: return 1f - BounceOut(1f - t);
			case EaseType.easeOutBounce: return BounceOut(t);
			case EaseType.easeInOutBounce: return t < 0.5f ? (1f - BounceOut(1f - 2f * t)) / 2f : (1f + BounceOut(2f * t - 1f)) / 2f;
			default: return t;
		}
	}

	static float BounceOut(float t)
	{
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return 7.5625f * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return 7.5625f * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
