// Stand-in for NGUI's UIButtonMessage: on click, calls functionName on the target's MonoBehaviours, the way
// Unity's SendMessage does, passing the clicked object if the method takes one argument.
using System;
using System.Reflection;
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	// Sent by UICamera.Click.
	internal void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = target != null ? target : gameObject;
		foreach (MonoBehaviour mb in receiver.GetComponents<MonoBehaviour>())
		{
			MethodInfo method = FindMethod(mb.GetType(), functionName);
			if (method == null) continue;
			object[] args = method.GetParameters().Length == 0 ? null : new object[] { gameObject };
			method.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}

	// The most derived method of that name, private ones included, taking nothing or a GameObject.
	static MethodInfo FindMethod(Type type, string name)
	{
		for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name != name || m.IsAbstract) continue;
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0 || (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(typeof(GameObject)))) return m;
			}
		}
		return null;
	}
}
