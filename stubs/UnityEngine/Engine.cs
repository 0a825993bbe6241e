// Stand-in for Unity's engine: the frame loop the host drives (Engine), and Time, Input, Screen, QualitySettings,
// Application, Debug and Gizmos.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// Game seconds per frame; Time.deltaTime equals it.
		public static float FrameTime = 0.02f;

		internal static double now;
		internal static int frameCount;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		static readonly List<Object> pendingDestroy = new List<Object>();

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void Register(Component c)
		{
			if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			if (c is Collider) colliders.Add((Collider)c);
		}

		internal static void QueueDestroy(Object obj) { pendingDestroy.Add(obj); }

		#region Frame loop

		// One whole frame: Start, FixedUpdate, Update, LateUpdate, the coroutines due at each point, then pending Destroys.
		public static void Frame()
		{
			frameCount++;
			// Through decimal, so that 0.02f adds 0.02 and times read as round numbers.
			now += (double)(decimal)FrameTime;
			RunStarts();
			// FixedUpdate runs exactly once per frame here, with the frame's own step, while Unity
			// runs it zero or more times per frame on a separate fixed timestep.
			Send("FixedUpdate");
			Scheduler.Resume(Wait.FixedUpdate);
			Send("Update");
			Scheduler.Resume(Wait.Frame);
			Send("LateUpdate");
			Scheduler.Resume(Wait.EndOfFrame);
			RunDestroys();
		}

		// Runs frames until that much game time has passed.
		public static void Advance(float seconds)
		{
			double end = now + seconds;
			while (now < end - 1e-6) Frame();
		}

		static bool Running(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		static void RunStarts()
		{
			// Repeated, so scripts a Start adds also start before the first Update.
			for (bool any = true; any; )
			{
				any = false;
				foreach (MonoBehaviour mb in behaviours.ToArray())
				{
					if (mb.started || !mb.awoken || !Running(mb)) continue;
					mb.started = true;
					any = true;
					mb.SendLifecycle("Start");
				}
			}
		}

		static void Send(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.started && Running(mb)) mb.SendLifecycle(message);
			}
		}

		static void RunDestroys()
		{
			while (pendingDestroy.Count > 0)
			{
				Object[] batch = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object obj in batch)
				{
					if (obj.destroyed) continue;
					if (obj is GameObject) DestroyGameObject((GameObject)obj);
					else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
					else if (obj is Component) DestroyComponent((Component)obj, true);
					else obj.destroyed = true;
				}
			}
		}

		static void DestroyGameObject(GameObject go)
		{
			go.transform.DetachFromParent();
			List<GameObject> all = new List<GameObject>();
			Collect(go, all);
			foreach (GameObject g in all)
			{
				foreach (Component c in g.components.ToArray()) DestroyComponent(c, false);
			}
			foreach (GameObject g in all)
			{
				objects.Remove(g);
				g.destroyed = true;
			}
		}

		static void Collect(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform) Collect(child.gameObject, all);
		}

		static void DestroyComponent(Component c, bool remove)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				mb.StopAllCoroutines();
				// Only OnDestroy is sent, with no OnDisable before it, as Unity sends to an
				// enabled script on an active object.
				if (mb.awoken) mb.SendLifecycle("OnDestroy");
				behaviours.Remove(mb);
			}
			if (c is Collider) colliders.Remove((Collider)c);
			if (remove) c.gameObject.RemoveComponent(c);
			c.destroyed = true;
		}

		// Destroys every object at once and puts every engine static back as at start.
		public static void Reset()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.awoken) mb.SendLifecycle("OnDestroy");
			}
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			colliders.Clear();
			pendingDestroy.Clear();
			Scheduler.Clear();
			FrameTime = 0.02f;
			now = 0;
			frameCount = 0;
			Input.Clear();
			Screen.Clear();
			QualitySettings.Clear();
			Application.Clear();
			Object.ResetIds();
		}

		#endregion

		#region Finding objects

		// Root objects, in creation order.
		public static IEnumerable<GameObject> Roots
		{
			get
			{
				foreach (GameObject go in objects.ToArray())
				{
					if (go.transform.parent == null) yield return go;
				}
			}
		}

		// "Root/Child/Grandchild", active or not; null if none.
		public static GameObject Find(string path)
		{
			int slash = path.IndexOf('/');
			string rootName = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject root in Roots)
			{
				if (root.name != rootName) continue;
				if (slash < 0) return root;
				Transform found = root.transform.Find(path.Substring(slash + 1));
				if (found != null) return found.gameObject;
			}
			return null;
		}

		public static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
			return path;
		}

		#endregion

		// Unity logs what a script throws and goes on with the frame.
		internal static object Invoke(object target, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
				return null;
			}
		}

		internal static void LogException(Exception e)
		{
			// The reflection frames of the engine's own calls are left out.
			List<string> lines = new List<string> { e.GetType().Name + ": " + e.Message };
			foreach (string line in (e.StackTrace ?? "").Split('\n'))
			{
				if (!line.Contains("System.Reflection.")) lines.Add(line.TrimEnd('\r'));
			}
			Console.WriteLine(string.Join(Environment.NewLine, lines));
		}
	}

	public static class Time
	{
		public static float deltaTime { get { return Engine.FrameTime; } }
		public static float time { get { return (float)Engine.now; } }
		public static float fixedTime { get { return (float)Engine.now; } }
		/// <summary>
		/// No scene is ever loaded here, so this stays equal to Time.time; Unity starts it again at
		/// each scene load.
		/// </summary>
		public static float timeSinceLevelLoad { get { return (float)Engine.now; } }
	}

	// Axes and buttons hold what the host last set.
	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly Dictionary<string, bool> buttons = new Dictionary<string, bool>();

		public static float GetAxis(string axisName)
		{
			float value;
			// An axis the host never set reads 0 and a button reads false, where Unity throws for
			// a name missing from its input settings; values come back exactly as set, with no
			// smoothing.
			return axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static bool GetButton(string buttonName)
		{
			bool down;
			return buttons.TryGetValue(buttonName, out down) && down;
		}

		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		public static void SetButton(string buttonName, bool down) { buttons[buttonName] = down; }

		internal static void Clear()
		{
			axes.Clear();
			buttons.Clear();
		}
	}

	public enum ScreenOrientation
	{
		Unknown,
		Portrait,
		PortraitUpsideDown,
		LandscapeLeft,
		LandscapeRight,
		AutoRotation
	}

	public static class Screen
	{
		static ScreenOrientation screenOrientation = ScreenOrientation.LandscapeLeft;

		/// <summary>
		/// These are plain fields the host may set, where Unity's are read-only properties.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;

		// Turning the screen swaps width and height so that they match the orientation.
		public static ScreenOrientation orientation
		{
			get { return screenOrientation; }
			set
			{
				screenOrientation = value;
				bool portrait = value == ScreenOrientation.Portrait || value == ScreenOrientation.PortraitUpsideDown;
				bool landscape = value == ScreenOrientation.LandscapeLeft || value == ScreenOrientation.LandscapeRight;
				if ((portrait && width > height) || (landscape && height > width))
				{
					int w = width;
					width = height;
					height = w;
				}
			}
		}

		internal static void Clear()
		{
			width = 1280;
			height = 720;
			screenOrientation = ScreenOrientation.LandscapeLeft;
		}
	}

	public static class QualitySettings
	{
		static int level = 5;

		// Unity's six default levels, Fastest to Fantastic.
		const int levels = 6;

		public static int GetQualityLevel() { return level; }

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			level = Math.Max(0, Math.Min(levels - 1, index));
		}

		internal static void Clear() { level = 5; }
	}

	public static class Application
	{
		// There is no player to close: the host stops when it sees HasQuit.
		public static bool HasQuit { get; private set; }

		public static void Quit() { HasQuit = true; }

		internal static void Clear() { HasQuit = false; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(Text(message)); }
		/// <summary>
		/// Warnings and errors print like plain logs here, with no level marker, unlike Unity's
		/// separate log types.
		/// </summary>
		public static void LogWarning(object message) { Console.WriteLine(Text(message)); }
		public static void LogError(object message) { Console.WriteLine(Text(message)); }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		/// <summary>
		/// Does nothing here; Unity draws the ray in the editor's Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	public static class Gizmos
	{
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
