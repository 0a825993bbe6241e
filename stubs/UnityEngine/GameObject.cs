// Stand-in for Unity's engine: GameObject (active state, components) and Component.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		string goName;
		bool selfActive = true;
		Transform ownTransform;

		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true, null) { }

		internal GameObject(string name, bool active, Transform parent)
		{
			goName = name;
			selfActive = active;
			ownTransform = (Transform)AttachComponent(typeof(Transform), false);
			Engine.Register(this);
			if (parent != null) ownTransform.SetParent(parent, false);
		}

		internal override string GetName() { return goName; }
		internal override void SetName(string value) { goName = value; }

		public Transform transform { get { return ownTransform; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return selfActive; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed) return false;
				Transform parent = ownTransform.parent;
				return selfActive && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (selfActive == value || destroyed) return;
			bool wasActive = activeInHierarchy;
			selfActive = value;
			// Activation sends only Awake, and deactivation only stops coroutines; Unity also
			// sends OnEnable and OnDisable.
			if (!wasActive && activeInHierarchy) Activated();
			else if (wasActive && !activeInHierarchy) Deactivated();
		}

		// Sets this object and every child below it.
		public void SetActiveRecursively(bool state)
		{
			SetActive(state);
			for (int i = 0; i < ownTransform.childCount; i++) ownTransform.GetChild(i).gameObject.SetActiveRecursively(state);
		}

		// Awakes what has not awoken yet in the part of the hierarchy that is now active.
		internal void Activated()
		{
			if (!activeInHierarchy) return;
			List<MonoBehaviour> toAwake = new List<MonoBehaviour>();
			CollectActive(toAwake);
			foreach (MonoBehaviour mb in toAwake)
			{
				if (!mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) mb.DoAwake();
			}
		}

		void CollectActive(List<MonoBehaviour> list)
		{
			if (!selfActive) return;
			foreach (Component c in components)
			{
				if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			}
			for (int i = 0; i < ownTransform.childCount; i++) ownTransform.GetChild(i).gameObject.CollectActive(list);
		}

		// Unity stops the coroutines of a hierarchy that goes inactive.
		internal void Deactivated()
		{
			foreach (Component c in components)
			{
				if (c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
			}
			for (int i = 0; i < ownTransform.childCount; i++)
			{
				GameObject child = ownTransform.GetChild(i).gameObject;
				if (child.selfActive) child.Deactivated();
			}
		}

		#region Components

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				// Only the first type of each RequireComponent is added here; Unity also adds its
				// second and third types.
				if (GetComponent(required.m_Type0) == null) AddComponent(required.m_Type0);
			}
			return AttachComponent(componentType, true);
		}

		internal Component AttachComponent(Type componentType, bool awake)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.owner = this;
			components.Add(c);
			Engine.Register(c);
			// Only Awake is sent here; Unity follows it with OnEnable for an enabled script.
			if (awake && c is MonoBehaviour && activeInHierarchy) ((MonoBehaviour)c).DoAwake();
			return c;
		}

		internal void RemoveComponent(Component c) { components.Remove(c); }

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
			{
				if (!c.destroyed && c is T) found.Add((T)c);
			}
			return found.ToArray();
		}

		// Inactive objects are left out, as in Unity.
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			CollectInChildren(found);
			return found.ToArray();
		}

		void CollectInChildren<T>(List<T> found) where T : Component
		{
			if (!activeInHierarchy) return;
			found.AddRange(GetComponents<T>());
			for (int i = 0; i < ownTransform.childCount; i++) ownTransform.GetChild(i).gameObject.CollectInChildren(found);
		}

		#endregion
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }

		public Transform transform { get { return owner.transform; } }

		internal override string GetName() { return owner.name; }
		internal override void SetName(string value) { owner.name = value; }

		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }

		public T[] GetComponents<T>() where T : Component { return owner.GetComponents<T>(); }

		public T[] GetComponentsInChildren<T>() where T : Component { return owner.GetComponentsInChildren<T>(); }

		// Unity 3's shortcut property.
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}
}
