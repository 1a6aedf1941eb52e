// Stand-in for the Unity engine (UnityEngine.dll): the player loop. Not Unity API: EngineLoop is the host's
// side of the engine (frames, scene loader, GUI presses and typed text, what the GUI drew). Messages are found
// by name through reflection, private and inherited ones too; an exception thrown in one is logged and the loop
// goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		const float DefaultFrameStep = 1f / 30f;

		public static float FrameStep = DefaultFrameStep;           // seconds per frame; Time.deltaTime == FrameStep
		public static Action<string> SceneLoader;                    // creates the root objects of the named scene
		public static string ResourcesRoot;                          // the folder Resources.Load reads
		public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "engine-data-" + Guid.NewGuid().ToString("N"));

		static int s_Frame;
		public static int FrameCount { get { return s_Frame; } }

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly List<Action> s_NextFrame = new List<Action>();
		static readonly Dictionary<string, int> s_Presses = new Dictionary<string, int>();
		static string s_Typed;
		static string s_PendingLevel;
		static readonly List<AsyncOperation> s_LevelOps = new List<AsyncOperation>();
		static readonly List<string> s_LevelNames = new List<string>();

		// ---- frames ----

		public static void Frame()
		{
			WWW.CompleteAll();
			Input.BeginFrame();
			s_Frame++;
			Time.s_DeltaTime = FrameStep * Time.s_TimeScale;
			Time.s_Time += Time.s_DeltaTime;
			Time.s_Realtime += FrameStep;
			Action[] calls = s_NextFrame.ToArray();
			s_NextFrame.Clear();
			foreach (Action a in calls)
			{
				try { a(); }
				catch (Exception e) { Debug.Exception(e, "a call for this frame"); }
			}
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (b.m_OnEnabled && !b.m_Started && !b.m_Destroyed) { b.m_Started = true; Message(b, "Start"); }
			Time.s_InFixedUpdate = true;
			while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time)
			{
				Time.s_FixedTime += Time.fixedDeltaTime;
				Phase("FixedUpdate");
			}
			Time.s_InFixedUpdate = false;
			Phase("Update");
			Coroutines.Run(false);
			Phase("LateUpdate");
			GUI.BeginFrame();
			Phase("OnGUI");
			Coroutines.Run(true);
			EndOfFrame();
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) Frame();
		}

		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames && !done(); i++) Frame();
			return done();
		}

		static void Phase(string message)
		{
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (b.m_OnEnabled && b.m_Started && !b.m_Destroyed) Message(b, message);
		}

		static void EndOfFrame()
		{
			FlushDestroyQueue();
			if (s_PendingLevel != null) LoadLevelNow();
			s_Objects.RemoveAll(o => o.m_Destroyed);
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
		}

		public static void NextFrame(Action a) { s_NextFrame.Add(a); }

		// Every object goes (DontDestroyOnLoad ones too, after OnApplicationQuit); time, input, presses,
		// pending calls and the loaded level are cleared.
		public static void Reset()
		{
			SendToAll("OnApplicationQuit", null);
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
			FlushDestroyQueue();
			foreach (GameObject go in s_Objects.ToArray()) DestroyNow(go);
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_DestroyQueue.Clear();
			s_NextFrame.Clear();
			s_Presses.Clear();
			s_Typed = null;
			s_PendingLevel = null;
			s_LevelOps.Clear();
			Coroutines.Clear();
			WWW.Forget();
			Input.Reset();
			GUI.Reset();
			Time.Reset();
			s_Frame = 0;
			FrameStep = DefaultFrameStep;
			Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Application.s_LoadedLevelName = "";
		}

		// ---- host input ----

		public static void Press(string label)
		{
			int n;
			s_Presses.TryGetValue(label, out n);
			s_Presses[label] = n + 1;
		}
		public static bool IsPressed(string label) { int n; return s_Presses.TryGetValue(label, out n) && n > 0; }
		public static bool TakePress(string label)
		{
			if (label == null || !IsPressed(label)) return false;
			s_Presses[label]--;
			return true;
		}
		public static void Type(string text) { s_Typed = text; }
		// What the last OnGUI pass drew, in order: "label TEXT", "button TEXT", "toggle TEXT", "field TEXT".
		public static IReadOnlyList<string> Drawn { get { return GUI.s_Drawn; } }
		// A device key (the back key is KeyCode.Escape): Input.GetKeyDown sees it in the next frame.
		public static void PressKey(KeyCode key) { Input.PressKey(key); }
		// The device's network: NotReachable makes Application.internetReachability report no network.
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool IsTyping { get { return s_Typed != null; } }
		// The text the host typed, once (for text fields and text input dialogs).
		public static string TakeTyped()
		{
			string t = s_Typed;
			s_Typed = null;
			return t;
		}

		// ---- scenes ----

		// An asset GameObject (a prefab): outside the scene, it hears no messages; Instantiate makes scene copies.
		public static GameObject NewPrefab(string name) { return new GameObject(name, true); }

		// The scene the player starts with: built at once, with no objects to unload.
		public static void LoadFirstScene(string scene)
		{
			LevelIndex(scene);
			Application.s_LoadedLevelName = scene;
			Time.s_LevelLoadTime = Time.s_Time;
			CallLoader(scene);
		}

		internal static void RequestLevel(string name, AsyncOperation op)
		{
			s_PendingLevel = name;
			if (op != null) s_LevelOps.Add(op);
		}

		static void LoadLevelNow()
		{
			string name = s_PendingLevel;
			s_PendingLevel = null;
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroy) DestroyNow(go);
			FlushDestroyQueue();
			Application.s_LoadedLevelName = name;
			Time.s_LevelLoadTime = Time.s_Time;
			CallLoader(name);
			SendToAll("OnLevelWasLoaded", LevelIndex(name));
			foreach (AsyncOperation op in s_LevelOps) op.m_IsDone = true;
			s_LevelOps.Clear();
		}

		static void CallLoader(string scene)
		{
			Debug.Log("LoadLevel " + scene);
			if (SceneLoader == null) { Debug.LogError("no scene loader for '" + scene + "'"); return; }
			try { SceneLoader(scene); }
			catch (Exception e) { Debug.Exception(e, "loading scene " + scene); }
		}

		// Scenes have no build index here: each name gets the next number as it is first loaded.
		static int LevelIndex(string name)
		{
			int i = s_LevelNames.IndexOf(name);
			if (i < 0) { s_LevelNames.Add(name); i = s_LevelNames.Count - 1; }
			return i;
		}

		// ---- objects ----

		internal static void AddObject(GameObject go) { s_Objects.Add(go); }
		internal static void AddBehaviour(MonoBehaviour b) { s_Behaviours.Add(b); }

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed) yield return go;
		}

		// A script hears Awake the first time its object is active, then OnEnable/OnDisable as it becomes
		// enabled-and-active or stops being so; an inactive object's coroutines stop.
		internal static void Sync(MonoBehaviour b)
		{
			if (b.m_Destroyed || b.m_Dying || (object)b.m_GameObject == null) return;
			bool active = b.m_GameObject.activeInHierarchy;
			if (active && !b.m_Awoken)
			{
				b.m_Awoken = true;
				Message(b, "Awake");
				if (b.m_Destroyed || b.m_Dying) return;
				active = b.m_GameObject.activeInHierarchy;
			}
			bool want = active && b.m_Enabled;
			if (want && !b.m_OnEnabled) { b.m_OnEnabled = true; Message(b, "OnEnable"); }
			else if (!want && b.m_OnEnabled) { b.m_OnEnabled = false; Message(b, "OnDisable"); }
			if (!active) Coroutines.StopAll(b);
		}

		internal static void SyncTree(GameObject root)
		{
			List<GameObject> tree = new List<GameObject>();
			root.m_Transform.CollectTree(tree);
			foreach (GameObject go in tree)
				foreach (Component c in go.m_Components.ToArray())
					if (c is MonoBehaviour) Sync((MonoBehaviour)c);
		}

		internal static void DestroyLater(Object obj)
		{
			if (obj == null) return;
			if (!s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj);
		}

		static void FlushDestroyQueue()
		{
			while (s_DestroyQueue.Count > 0)
			{
				Object[] queue = s_DestroyQueue.ToArray();
				s_DestroyQueue.Clear();
				foreach (Object o in queue) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed || obj.m_Dying) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if ((object)go != null) DestroyTree(go);
			else if (comp is Transform) Debug.LogError("Destroying the transform component is not allowed (" + comp.name + ")");
			else if ((object)comp != null) DestroyComponent(comp);
			else obj.m_Destroyed = true;
		}

		static void DestroyTree(GameObject root)
		{
			List<GameObject> tree = new List<GameObject>();
			root.m_Transform.CollectTree(tree);
			foreach (GameObject go in tree) go.m_Dying = true;
			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			foreach (GameObject go in tree)
				foreach (Component c in go.m_Components)
					if (c is MonoBehaviour && !c.m_Destroyed) { c.m_Dying = true; scripts.Add((MonoBehaviour)c); }
			foreach (MonoBehaviour b in scripts)
				if (b.m_OnEnabled) { b.m_OnEnabled = false; Message(b, "OnDisable"); }
			foreach (MonoBehaviour b in scripts)
				if (b.m_Awoken) Message(b, "OnDestroy");
			Transform parent = root.m_Transform.m_Parent;
			if (parent != null) parent.m_Children.Remove(root.m_Transform);
			foreach (GameObject go in tree)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components) c.m_Destroyed = true;
			}
			foreach (MonoBehaviour b in scripts) Coroutines.StopAll(b);
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			c.m_Dying = true;
			if ((object)b != null)
			{
				if (b.m_OnEnabled) { b.m_OnEnabled = false; Message(b, "OnDisable"); }
				if (b.m_Awoken) Message(b, "OnDestroy");
				Coroutines.StopAll(b);
			}
			c.m_GameObject.m_Components.Remove(c);
			c.m_Destroyed = true;
		}

		// ---- messages ----

		static readonly Dictionary<(Type, string, Type), MethodInfo> s_Methods = new Dictionary<(Type, string, Type), MethodInfo>();

		// A loop message: the parameterless method of that name (a coroutine if it returns IEnumerator).
		static void Message(MonoBehaviour b, string name)
		{
			MethodInfo m = FindMethod(b.GetType(), name, null, false);
			if (m != null) Run(b, m, null);
		}

		// A message to every script of the active objects (with its one value, or none if the method takes none).
		static void SendToAll(string name, object value)
		{
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (!b.m_Destroyed && (object)b.m_GameObject != null && b.m_GameObject.activeInHierarchy) Call(b, name, value, value != null);
		}

		// SendMessage's work: true if the script has a method of that name.
		internal static bool Call(MonoBehaviour b, string name, object value, bool hasValue)
		{
			MethodInfo m = FindMethod(b.GetType(), name, value, hasValue);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			Run(b, m, ps.Length == 0 ? null : new[] { ConvertArg(value, ps[0].ParameterType) });
			return true;
		}

		static void Run(MonoBehaviour b, MethodInfo m, object[] args)
		{
			IEnumerator routine = Invoke(b, m, args) as IEnumerator;
			if (routine != null && typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) Coroutines.Start(b, routine, m.Name);
		}

		internal static object Invoke(MonoBehaviour b, MethodInfo m, object[] args)
		{
			try { return m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e) { Debug.Exception(e, b.GetType().Name + "." + m.Name + " (" + b.name + ")"); }
			return null;
		}

		// The most derived method of that name: with one parameter that takes the value when there is one,
		// else without parameters.
		internal static MethodInfo FindMethod(Type type, string name, object value, bool hasValue)
		{
			Type vt = hasValue ? (value == null ? typeof(void) : value.GetType()) : null;
			var key = (type, name, vt);
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo zero = null, one = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.ContainsGenericParameters) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0) zero = m;
					else if (ps.Length == 1 && hasValue && CanConvert(value, ps[0].ParameterType)) one = m;
				}
				found = one ?? zero;
			}
			s_Methods[key] = found;
			return found;
		}

		static bool CanConvert(object value, Type pt)
		{
			if (pt.IsByRef) return false;
			if (value == null) return !pt.IsValueType;
			if (pt.IsInstanceOfType(value)) return true;
			Type vt = value.GetType();
			return (pt.IsEnum || pt.IsPrimitive) && (vt.IsEnum || vt.IsPrimitive);
		}

		internal static object ConvertArg(object value, Type pt)
		{
			if (value == null) return pt.IsValueType ? Activator.CreateInstance(pt) : null;
			if (pt.IsInstanceOfType(value)) return value;
			object n = value is Enum ? Convert.ToInt64(value) : value;
			if (pt.IsEnum) return Enum.ToObject(pt, Convert.ToInt64(n));
			return Convert.ChangeType(n, pt);
		}
	}
}
