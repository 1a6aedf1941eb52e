// Stand-in for the Unity engine (UnityEngine.dll): Object, the base of every engine object: a destroyed
// object compares equal to null and is false as a bool; Destroy takes effect at the end of the frame;
// Instantiate clones a GameObject with its children and components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId;
		internal int m_InstanceID = ++s_NextId;
		internal static int NewId() { return ++s_NextId; }
		internal bool m_Destroyed;
		internal bool m_Dying;        // its OnDisable/OnDestroy are running
		internal string m_Name = "";

		// A component's name is its GameObject's name.
		public string name
		{
			get { Component c = this as Component; return c != null && (object)c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name; }
			set { Component c = this as Component; if (c != null && (object)c.m_GameObject != null) c.m_GameObject.m_Name = value; else m_Name = value; }
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = (object)x == null, yn = (object)y == null;
			if (xn && yn) return true;
			if (yn) return x.m_Destroyed;
			if (xn) return y.m_Destroyed;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object o) { return (object)o != null && !o.m_Destroyed; }
		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}
		public override int GetHashCode() { return m_InstanceID; }

		public static void Destroy(Object obj) { EngineLoop.DestroyLater(obj); }
		public static void DestroyObject(Object obj) { EngineLoop.DestroyLater(obj); }
		public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component) go = ((Component)target).m_GameObject;
			if ((object)go != null) go.transform.root.m_GameObject.m_DontDestroy = true;
		}

		// The first live component of the type on an active object of the scene.
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in EngineLoop.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) return go;
				foreach (Component c in go.m_Components)
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
	}

	// Instantiate's work: the clone gets the original's hierarchy and components; a component's fields are
	// copied as the engine serializes them (a script's public and [SerializeField] fields, an engine
	// component's whole state), and references into the cloned hierarchy point to the clones.
	static class Cloner
	{
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Component comp = original as Component;
			GameObject go = comp != null ? comp.m_GameObject : original as GameObject;
			if ((object)go == null)
			{
				// An asset (material, mesh, text...): a copy of its state.
				Object copy = original.ShallowCopy();
				copy.m_InstanceID = Object.NewId();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneTree(go, null, map);
			foreach (var pair in map)
			{
				Component src = pair.Key as Component;
				if (src != null && !(src is Transform)) CopyFields(src, pair.Value, src.GetType(), map, !IsEngineType(src.GetType()), 0);
			}
			clone.m_Name = go.m_Name + "(Clone)";
			if (position.HasValue) clone.transform.localPosition = position.Value;
			if (rotation.HasValue) clone.transform.localRotation = rotation.Value;
			EngineLoop.SyncTree(clone);
			return comp != null ? map[comp] : clone;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.m_Name, false);
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.m_Layer = src.m_Layer;
			dst.tag = src.tag;
			map[src] = dst;
			Transform st = src.transform, dt = dst.transform;
			map[st] = dt;
			dt.m_LocalPosition = st.m_LocalPosition;
			dt.m_LocalRotation = st.m_LocalRotation;
			dt.m_LocalScale = st.m_LocalScale;
			if (parent != null) { dt.m_Parent = parent; parent.m_Children.Add(dt); }
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component n = (Component)NewInstance(c.GetType());
				if (c is Behaviour) ((Behaviour)n).m_Enabled = ((Behaviour)c).m_Enabled;
				dst.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in st.m_Children.ToArray())
				if (!child.m_GameObject.m_Destroyed) CloneTree(child.m_GameObject, dt, map);
			return dst;
		}

		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }
		static bool IsGameType(Type t) { return !IsEngineType(t) && t.Assembly != typeof(object).Assembly && !t.Assembly.GetName().Name.StartsWith("System"); }

		static object NewInstance(Type t)
		{
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return RuntimeHelpers.GetUninitializedObject(t);
		}

		// The fields below the engine's own bookkeeping (Object, Component, Behaviour, MonoBehaviour).
		static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, bool serializedOnly, int depth)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (serializedOnly && !IsSerialized(f)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, serializedOnly, depth));
				}
			}
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			return IsSerializableType(f.FieldType, 0);
		}

		static bool IsSerializableType(Type t, int depth)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType && IsEngineType(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && depth < 1 && IsSerializableType(t.GetElementType(), depth + 1);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return depth < 1 && IsSerializableType(t.GetGenericArguments()[0], depth + 1);
			return IsGameType(t) && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, bool serializedOnly, int depth)
		{
			// A null stays null here; in Unity a serialized field of a string, array, list or game
			// class is never null after cloning.
			if (v == null) return null;
			Object o = v as Object;
			if ((object)o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			Array a = v as Array;
			if (a != null)
			{
				Array n = (Array)a.Clone();
				Type e = t.GetElementType();
				if (!e.IsValueType || !(e.IsPrimitive || e.IsEnum || IsEngineType(e)))
					for (int i = 0; i < n.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, serializedOnly, depth), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(CopyValue(e, map, serializedOnly, depth));
				return n;
			}
			if (!IsGameType(t) || !t.IsDefined(typeof(SerializableAttribute), false) || depth >= 7) return v;
			// A serializable class or struct of the game: a copy of its serialized fields.
			object copy = t.IsValueType ? Activator.CreateInstance(t) : NewInstance(t);
			CopyFields(v, copy, t, map, serializedOnly, depth + 1);
			return copy;
		}
	}
}
