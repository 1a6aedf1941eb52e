// Stand-in for the Unity engine (UnityEngine.dll): Application, the running player: scene loading through the
// host's scene loader (EngineLoop.SceneLoader) at the end of the frame, paths, platform.
using System.IO;

namespace UnityEngine
{
	public sealed class Application
	{
		internal static string s_LoadedLevelName = "";

		public static string loadedLevelName { get { return s_LoadedLevelName; } }

		// Carried out at the end of the frame: the scene's objects go (not DontDestroyOnLoad ones), the new
		// scene's roots are made, OnLevelWasLoaded follows.
		public static void LoadLevel(string name) { EngineLoop.RequestLevel(name, null); }
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			EngineLoop.RequestLevel(levelName, op);
			return op;
		}

		// The game is built for Android devices.
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isWebPlayer { get { return false; } }
		// The game server is on this machine's network (the host may take the network away: EngineLoop.Reachability).
		public static NetworkReachability internetReachability { get { return EngineLoop.Reachability; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }

		// The folder that holds the Resources folder.
		public static string dataPath
		{
			get
			{
				string root = EngineLoop.ResourcesRoot;
				return (root != null ? Path.GetDirectoryName(Path.GetFullPath(root).TrimEnd('/', '\\')) : System.AppContext.BaseDirectory.TrimEnd('/', '\\')).Replace('\\', '/');
			}
		}
		internal static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(EngineLoop.PersistentDataPath);
				return EngineLoop.PersistentDataPath.Replace('\\', '/');
			}
		}
		public static string temporaryCachePath
		{
			get
			{
				string path = Path.Combine(EngineLoop.PersistentDataPath, "Cache");
				Directory.CreateDirectory(path);
				return path.Replace('\\', '/');
			}
		}

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
		// The host decides when the program ends.
		public static void Quit() { Debug.Log("Application.Quit"); }
	}

	public static class Screen
	{
		// A 640x960 portrait phone screen, the layout the game is drawn for.
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
