// Stand-in for Unity's engine: Object (identity, destroyed-is-null, Destroy, Instantiate) and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int nextInstanceId;

		int instanceId = ++nextInstanceId;
		internal bool destroyed;
		string objectName = "";

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return objectName; }
		internal virtual void SetName(string value) { objectName = value; }

		public int GetInstanceID() { return instanceId; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// As in Unity, a destroyed object compares equal to null and converts to false.
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }

		public override int GetHashCode() { return instanceId; }

		// Done at the end of the frame (Engine.Frame).
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj)) Engine.QueueDestroy(obj);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original, null);
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Clone(original, new Pose(position, rotation));
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, new Pose(position, rotation));
		}

		internal static void ResetIds() { nextInstanceId = 0; }

		#region Cloning

		class Pose
		{
			public Vector3 position;
			public Quaternion rotation;
			public Pose(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }
		}

		static Object Clone(Object original, Pose pose)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source == null && original is Component) source = ((Component)original).gameObject;
			if (source == null)
			{
				// An asset (mesh, material, clip...): a plain copy.
				Object copy = (Object)original.MemberwiseClone();
				copy.instanceId = ++nextInstanceId;
				copy.objectName = original.objectName + "(Clone)";
				return copy;
			}

			// Copy the hierarchy's shape first, so every reference inside it can be pointed at its copy.
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CopyShape(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			}
			root.name = source.name + "(Clone)";
			Transform t = root.transform;
			if (pose != null)
			{
				t.position = pose.position;
				t.rotation = pose.rotation;
			}
			else
			{
				t.position = source.transform.position;
				t.rotation = source.transform.rotation;
			}
			root.Activated();
			return map[original];
		}

		static GameObject CopyShape(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, source.activeSelf, parent);
			copy.layer = source.layer;
			Transform st = source.transform, ct = copy.transform;
			ct.localPosition = st.localPosition;
			ct.localRotation = st.localRotation;
			ct.localScale = st.localScale;
			map[source] = copy;
			map[st] = ct;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				map[c] = copy.AttachComponent(c.GetType(), false);
			}
			for (int i = 0; i < st.childCount; i++) CopyShape(st.GetChild(i).gameObject, ct, map);
			return copy;
		}

		// The engine's own bookkeeping, set up by CopyShape, not copied field by field.
		static readonly Type[] bookkeeping = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
			for (Type type = from.GetType(); type != null && type != typeof(object); type = type.BaseType)
			{
				if (Array.IndexOf(bookkeeping, type) >= 0) continue;
				bool engineType = type.Namespace == "UnityEngine";
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Engine components keep all their state; scripts keep what Unity serializes, the rest
					// stays as their constructor left it.
					if (!engineType && !IsSerialized(f)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
				}
			}
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
			return IsSerializable(f.FieldType, true);
		}

		static bool IsSerializable(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType && t.Namespace == "UnityEngine") return true;
			if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowCollection && IsSerializable(t.GetGenericArguments()[0], false);
			return IsScriptSerializable(t);
		}

		// A [Serializable] class or struct of the game's own (the framework's collections and delegates do not count).
		static bool IsScriptSerializable(Type t)
		{
			string ns = t.Namespace ?? "";
			return !t.IsAbstract && !t.IsInterface && !t.IsPrimitive && !t.IsEnum && t.IsDefined(typeof(SerializableAttribute), false)
				&& ns != "UnityEngine" && ns != "System" && !ns.StartsWith("System.");
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			// A null value stays null in the copy. Unity's serializer keeps no nulls for arrays,
			// lists or [Serializable] classes in a serialized field, so the clone gets an empty
			// array or list, or a default-built instance, instead.
			if (value == null) return null;
			Type t = value.GetType();
			if (value is Object)
			{
				Object mapped;
				return map.TryGetValue((Object)value, out mapped) ? mapped : value;
			}
			if (t.IsArray && t.GetArrayRank() == 1)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(t.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++) copy.SetValue(CopyValue(source.GetValue(i), map, depth), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList source = (IList)value;
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in source) copy.Add(CopyValue(item, map, depth));
				return copy;
			}
			// Unity serializes plain [Serializable] classes and structs by value, ten levels deep at most.
			if (IsScriptSerializable(t) && depth < 10)
			{
				object copy = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
					? RuntimeHelpers.GetUninitializedObject(t)
					: Activator.CreateInstance(t, true);
				for (Type type = t; type != null && type != typeof(object) && type != typeof(ValueType); type = type.BaseType)
				{
					foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (IsSerialized(f)) f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
					}
				}
				return copy;
			}
			return value;
		}

		#endregion
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		/// <summary>
		/// Only the one-type form exists here. Unity also has constructors taking two or three
		/// types, stored in m_Type1 and m_Type2.
		/// </summary>
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
