// Stand-in for the FingerGestures plug-in: its static gesture events. There is no touch screen, so the host
// raises them through the Raise* methods.
using UnityEngine;

/// <summary>
/// Each Raise method passes its arguments straight to that event's subscribers, or does nothing
/// with none; unlike the plug-in, nothing here detects gestures.
/// </summary>
public static class FingerGestures
{
	public enum SwipeDirection
	{
		None,
		Right,
		Left,
		Up,
		Down,
	}

	public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerTapEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerSwipeEventHandler(int fingerIndex, Vector2 startPos, SwipeDirection direction, float velocity);
	public delegate void FingerDragMoveEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 delta);

	public static event FingerDownEventHandler OnFingerDown;
	public static event FingerTapEventHandler OnFingerTap;
	public static event FingerSwipeEventHandler OnFingerSwipe;
	public static event FingerDragMoveEventHandler OnFingerDragMove;

	public static void RaiseFingerDown(int finger, Vector2 pos)
	{
		if (OnFingerDown != null) OnFingerDown(finger, pos);
	}

	public static void RaiseFingerTap(int finger, Vector2 pos)
	{
		if (OnFingerTap != null) OnFingerTap(finger, pos);
	}

	public static void RaiseFingerSwipe(int finger, Vector2 start, SwipeDirection dir, float velocity)
	{
		if (OnFingerSwipe != null) OnFingerSwipe(finger, start, dir, velocity);
	}

	public static void RaiseFingerDragMove(int finger, Vector2 pos, Vector2 delta)
	{
		if (OnFingerDragMove != null) OnFingerDragMove(finger, pos, delta);
	}
}
