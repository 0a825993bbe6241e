// Stand-in for Unity's engine: coroutines and the yield instructions, resumed by the frame loop (Engine.Frame).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	internal enum Wait
	{
		Frame,
		Seconds,
		EndOfFrame,
		FixedUpdate,
		Coroutine
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		internal bool done;

		internal Wait wait;
		internal int frame;            // frame of the last yield
		internal int pass;             // resume pass of the last yield
		internal double until;         // game time a WaitForSeconds ends
		internal Coroutine awaited;
		readonly List<Coroutine> waiters = new List<Coroutine>();

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
		}

		// Runs the routine to its next yield and notes what it waits for.
		internal void Step()
		{
			if (done) return;
			bool more = false;
			try
			{
				more = routine.MoveNext();
			}
			catch (Exception e)
			{
				Engine.LogException(e);
			}
			if (done) return;   // stopped while it ran
			if (!more)
			{
				Finish(false);
				return;
			}

			object current = routine.Current;
			frame = Engine.frameCount;
			pass = Scheduler.pass;
			awaited = null;
			if (current is WaitForSeconds)
			{
				wait = Wait.Seconds;
				until = Engine.now + ((WaitForSeconds)current).seconds;
			}
			else if (current is WaitForEndOfFrame) wait = Wait.EndOfFrame;
			else if (current is WaitForFixedUpdate) wait = Wait.FixedUpdate;
			else if (current is Coroutine && !((Coroutine)current).done && current != this)
			{
				wait = Wait.Coroutine;
				awaited = (Coroutine)current;
				awaited.waiters.Add(this);
			}
			else wait = Wait.Frame;   // null, a finished coroutine or any other value
		}

		// A coroutine that ends lets the ones yielding it go on at once; one that is stopped lets them go on next frame.
		internal void Finish(bool stopped)
		{
			done = true;
			Scheduler.Remove(this);
			foreach (Coroutine w in waiters)
			{
				if (w.done || w.awaited != this) continue;
				w.awaited = null;
				if (stopped)
				{
					w.wait = Wait.Frame;
					w.frame = Engine.frameCount;
				}
				else w.Step();
			}
			waiters.Clear();
		}
	}

	internal static class Scheduler
	{
		static readonly List<Coroutine> running = new List<Coroutine>();
		internal static int pass;

		internal static void Add(Coroutine co) { running.Add(co); }

		internal static void Remove(Coroutine co) { running.Remove(co); }

		internal static void Stop(Predicate<Coroutine> which)
		{
			foreach (Coroutine co in running.ToArray())
			{
				if (!co.done && which(co)) co.Finish(true);
			}
		}

		// Resumes, in start order, the coroutines whose wait is over at this point of the frame; those
		// that yield again during the pass wait for a later one.
		internal static void Resume(Wait point)
		{
			int current = ++pass;
			foreach (Coroutine co in running.ToArray())
			{
				if (co.done || co.pass >= current) continue;
				bool due;
				switch (co.wait)
				{
					case Wait.Frame: due = point == Wait.Frame && co.frame < Engine.frameCount; break;
					case Wait.Seconds: due = point == Wait.Frame && Engine.now >= co.until - 1e-5; break;
					case Wait.EndOfFrame: due = point == Wait.EndOfFrame; break;
					case Wait.FixedUpdate: due = point == Wait.FixedUpdate; break;
					default: due = false; break;
				}
				if (due) co.Step();
			}
		}

		internal static void Clear()
		{
			running.Clear();
			pass = 0;
		}
	}
}
