// Stand-in for the iTween plug-in's extension methods on GameObject.
using UnityEngine;

public static class iTweenExtensions
{
	public static void MoveTo(this GameObject go, Vector3 position, float time, float delay, EaseType easeType)
	{
		iTween.MoveTo(go, position, time, delay, easeType);
	}

	// Moves along a curve through the points, starting from where the object is.
	public static void MoveTo(this GameObject go, Vector3[] path, float time, float delay, EaseType easeType)
	{
		iTween.MoveTo(go, iTween.Hash("path", path, "time", time, "delay", delay, "easetype", easeType));
	}

	public static void RotateTo(this GameObject go, Vector3 eulerAngles, float time, float delay, EaseType easeType)
	{
		iTween.Launch(go, iTween.Kind.Rotate, eulerAngles, time, delay, easeType);
	}

	// Shakes the object by up to amount on each axis, less and less until time is over.
	public static void ShakePosition(this GameObject go, Vector3 amount, float time, float delay)
	{
		iTween.Launch(go, iTween.Kind.Shake, amount, time, delay, EaseType.linear);
	}
}
