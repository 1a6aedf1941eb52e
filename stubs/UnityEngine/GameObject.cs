// Stand-in for the Unity engine (UnityEngine.dll): GameObject, the holder of components in the scene,
// with its active state, component lookup, messages by name and Find.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal readonly Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal int m_Layer;
		internal bool m_Prefab;       // an asset (EngineLoop.NewPrefab): outside the scene, hears no messages
		internal bool m_DontDestroy;

		public GameObject() : this("New Game Object", false) { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool prefab)
		{
			m_Name = name;
			m_Prefab = prefab;
			m_Transform = new Transform();
			Attach(m_Transform);
			if (!prefab) EngineLoop.AddObject(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any integer is kept; Unity accepts only layers 0 to 31 and reports an error otherwise.
		/// </summary>
		public int layer { get { return m_Layer; } set { m_Layer = value; } }
		/// <summary>
		/// Any string is stored; in Unity, setting a tag that is not defined in the project throws.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public Animation animation { get { return GetComponent<Animation>(); } }

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed) return false;
				for (Transform t = m_Transform; ; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf) return false;
					if (t.m_Parent == null) return !t.m_GameObject.m_Prefab;
				}
			}
		}
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			EngineLoop.SyncTree(this);
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null) EngineLoop.AddBehaviour(mb);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType == typeof(Transform))
			{
				Debug.LogError("AddComponent: '" + componentType + "' is not a component that can be added (" + m_Name + ")");
				return null;
			}
			// [RequireComponent(typeof(X))]: the required components come first.
			for (Type t = componentType; t != null; t = t.BaseType)
				foreach (CustomAttributeData a in CustomAttributeData.GetCustomAttributes(t))
				{
					if (a.AttributeType.Name != "RequireComponent") continue;
					foreach (CustomAttributeTypedArgument arg in a.ConstructorArguments)
					{
						Type req = arg.Value as Type;
						if (req != null && FindComponent(req) == null) AddComponent(req);
					}
				}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null) EngineLoop.Sync(mb);
			return c;
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return FindComponent(typeof(T)) as T; }
		// By the script's class name.
		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}

		// Itself and its children, depth first; only active objects are searched.
		public T GetComponentInChildren<T>() where T : Component { return GetComponentInChildren(typeof(T)) as T; }
		public Component GetComponentInChildren(Type type)
		{
			if (activeInHierarchy)
			{
				Component c = FindComponent(type);
				if ((object)c != null) return c;
			}
			foreach (Transform child in m_Transform.m_Children)
			{
				Component c = child.m_GameObject.GetComponentInChildren(type);
				if ((object)c != null) return c;
			}
			return null;
		}
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			CollectInChildren(found);
			return found.ToArray();
		}
		void CollectInChildren<T>(List<T> found) where T : Component
		{
			if (activeInHierarchy)
				foreach (Component c in m_Components)
					if (!c.m_Destroyed && c is T) found.Add((T)c);
			foreach (Transform child in m_Transform.m_Children) child.m_GameObject.CollectInChildren(found);
		}

		// Messages reach the scripts of active objects (disabled scripts too); no receiver is an error.
		public void SendMessage(string methodName) { Send(methodName, null, false); }
		public void SendMessage(string methodName, object value) { Send(methodName, value, true); }
		public void BroadcastMessage(string methodName) { Broadcast(methodName, null, false); }
		public void BroadcastMessage(string methodName, object parameter) { Broadcast(methodName, parameter, true); }

		void Send(string methodName, object value, bool hasValue)
		{
			if (!activeInHierarchy) return;
			if (!Receive(methodName, value, hasValue))
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + m_Name + ")");
		}
		void Broadcast(string methodName, object value, bool hasValue)
		{
			if (!activeInHierarchy) return;
			List<GameObject> all = new List<GameObject>();
			m_Transform.CollectTree(all);
			bool received = false;
			foreach (GameObject go in all)
				if (go.activeInHierarchy && go.Receive(methodName, value, hasValue)) received = true;
			if (!received) Debug.LogError("BroadcastMessage " + methodName + " has no receiver! (" + m_Name + ")");
		}
		bool Receive(string methodName, object value, bool hasValue)
		{
			bool received = false;
			foreach (Component c in m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_Destroyed) continue;
				if (EngineLoop.Call(mb, methodName, value, hasValue)) received = true;
			}
			return received;
		}

		// An active object by name, or by path ("Parent/Child", "/Root/Child").
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rooted = name.StartsWith("/");
			string path = rooted ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject go in EngineLoop.SceneObjects())
			{
				if (go.m_Name != first || !go.activeInHierarchy || (rooted && go.m_Transform.m_Parent != null)) continue;
				if (slash < 0) return go;
				Transform t = go.m_Transform.Find(path.Substring(slash + 1));
				if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
			}
			return null;
		}
	}
}
