// Stand-in for Unity's engine: Behaviour (enabled) and MonoBehaviour (lifecycle messages found by name, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			// Changing the flag here only stores it: no OnEnable or OnDisable is sent, unlike
			// Unity, which sends them when the flag changes on a script of an active object.
			set { isEnabled = value; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		internal void DoAwake()
		{
			awoken = true;
			SendLifecycle("Awake");
		}

		// Calls the most derived parameterless method of that name, private ones included, as Unity does.
		internal void SendLifecycle(string message)
		{
			MethodInfo m = FindMethod(GetType(), message, 0);
			// A Start that returns IEnumerator runs as a coroutine, as in Unity.
			if (m != null && Engine.Invoke(this, m, null) is IEnumerator routine) StartCoroutine(routine);
		}

		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			(Type, string, int) key = (type, name, parameterCount);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsAbstract)
					{
						found = m;
						break;
					}
				}
				if (found != null) break;
			}
			methods[key] = found;
			return found;
		}

		#region Coroutines

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Launch(routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartByName(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return StartByName(methodName, new object[] { value });
		}

		Coroutine StartByName(string methodName, object[] args)
		{
			MethodInfo m = FindMethod(GetType(), methodName, args == null ? 0 : 1);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Launch((IEnumerator)m.Invoke(this, args), methodName);
		}

		Coroutine Launch(IEnumerator routine, string methodName)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine, methodName);
			Scheduler.Add(co);
			co.Step();
			return co;
		}

		// Stops only the coroutines that were started with this name.
		public void StopCoroutine(string methodName)
		{
			Scheduler.Stop(co => ReferenceEquals(co.owner, this) && co.methodName == methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Scheduler.Stop(co => ReferenceEquals(co.owner, this) && ReferenceEquals(co.routine, routine));
		}

		public void StopAllCoroutines()
		{
			Scheduler.Stop(co => ReferenceEquals(co.owner, this));
		}

		#endregion
	}
}
