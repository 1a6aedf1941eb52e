// The start: does the engine's part that Unity's player would do. It starts the game server stand-in on
// localhost, registers the scene index as the engine stand-in's scene loader, builds the first scene
// (the global objects and the scene's root class) and runs frames, taking commands from standard input.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Host
{
	public static class Start
	{
		// Scene name (as the code loads it) -> the root classes that scene holds. Nothing more of a scene is written.
		public static readonly Dictionary<string, string[]> SceneIndex = new Dictionary<string, string[]>
		{
			{ "MobageLogin", new[] { "MobageLogin" } },
			{ "Title", new[] { "TitleManage" } },
			{ "title", new[] { "TitleManage" } },
			{ "HomeIntro", new[] { "HomeIntroRoot" } },
			{ "HomeMain", new[] { "HomeRoot" } },
			{ "HomeOther", new[] { "HomeOtherRoot" } },
			{ "HomeStorage", new[] { "StorageRoot" } },
			{ "QuestSelect", new[] { "QuestMapManage" } },
			{ "TansakuMap01", new[] { "TansakuManage" } },
			{ "BattleMain", new[] { "BattleMain" } },
			{ "FusionMain", new[] { "FusionMain" } },
			{ "CraftMain", new[] { "NewCraftMain" } },
			{ "MonsterSlotSelect", new[] { "MonsterSlotSelect" } },
			{ "MonsterSlotMain", new[] { "MonsterSlotMain" } },
			{ "ItemShop", new[] { "ItemShop" } },
			{ "Option", new[] { "OptionSequence" } },
			{ "EventBattleSetting", new[] { "EventBattleManager", "EventBattleMain" } },		// the manager starts first: the lobby's first state asks it at once
			{ "EventBattleParty", new[] { "EventBattleParty" } },
			{ "Ranking", new[] { "RankingMain", "RankingManager" } },
			{ "TargetAward", new[] { "TargetAwardMain", "RankingManager" } },
			{ "SpotRankingHome", new[] { "SpotRanking" } },
			{ "ItemExchangeMain", new[] { "ItemExchangeMain" } },
			{ "QuestEventRoot", new[] { "TansakuEventRootManage" } },
			{ "ServerErrorScene", new[] { "ServerErrorScene" } },
			{ "DebugMenu", new[] { "DebugMenu" } },
			{ "DebugNetworkLogin", new[] { "DebugNetworkLogin" } },
			{ "DebugAutoLogin", new[] { "DebugAutoLogin" } },
			{ "DebugOwnMonster", new[] { "DebugOwnMonster" } },
			{ "DebugSystemWindow", new[] { "DebugSystemWindow" } },
			{ "MonsterViewer", new[] { "MonsterViewer" } },
			{ "MonsterCutinViewer", new[] { "MonsterCutinViewer" } },
			{ "EffectViewer", new[] { "EffectViewer" } },
			{ "DebugBattleSetting", new[] { "BattleDebugSetting" } },
			{ "SlotViewer", new[] { "MonsterSlotDebug" } },
			{ "Top", new[] { "Top" } },
			{ "WWWTest", new[] { "LoadAsset" } },
		};

		static GameServer.Server s_Server;

		/// <summary>Starts the server stand-in, registers the scene index and builds the first scene
		/// (only the global objects when scene is null).</summary>
		public static GameGlobalObj Boot(string scene = "MobageLogin")
		{
			EngineLoop.Reset();
			GameGlobalObj.CancelLoadRequest();		// a new start holds no scene request (a static of the last run's global object)
			if (s_Server == null)
			{
				try { s_Server = GameServer.Server.Start(); }
				catch (Exception e) { Debug.LogWarning("game server stand-in not started here: " + e.Message); }
			}
			EngineLoop.ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
			EngineLoop.SceneLoader = LoadScene;

			// The first scene holds the global objects, as the engine's first scene does.
			GameObject global = new GameObject("GameGlobalObj");
			global.SetActive(false);
			GameGlobalObj game = global.AddComponent<GameGlobalObj>();
			game.m_Server = AppWeb.Server.LOCAL;
			game.m_ServerVersion = GameServer.Server.Version;
			game.LoadingObjPrefab = EngineLoop.NewPrefab("BMLoadingObj").AddComponent<BMLoadingObj>();
			global.AddComponent<MobageGlobalObj>();
			global.AddComponent<EscapeButton>();		// the back key, heard on every screen
			global.SetActive(true);
			if (scene != null) EngineLoop.LoadFirstScene(scene);
			return game;
		}

		/// <summary>The engine's scene loader: creates the root objects that the scene index names, or for another name the game's MonoBehaviour class of that name.</summary>
		static void LoadScene(string scene)
		{
			string[] roots;
			if (!SceneIndex.TryGetValue(scene, out roots))
			{
				// A root that no scene name reaches (a debug or test screen) sits in a scene of its own: the game's class of that name.
				Type own = typeof(GameGlobalObj).Assembly.GetType(scene);
				if (own == null || !own.IsSubclassOf(typeof(MonoBehaviour)))
				{
					Debug.LogError("scene '" + scene + "' is not in the scene index");
					return;
				}
				roots = new[] { scene };
			}
			GameObject root = new GameObject(scene);
			foreach (string name in roots)
			{
				Type type = typeof(GameGlobalObj).Assembly.GetType(name);
				if (type == null)
				{
					Debug.LogError("scene '" + scene + "': root class " + name + " is not in the build");
					continue;
				}
				root.AddComponent(type);
			}
		}

		/// <summary>Carries out one command; returns false on quit.</summary>
		public static bool Command(string line)
		{
			line = line.TrimStart();		// a label may end in a space (DebugMessageBox's "get text ")
			int sp = line.IndexOf(' ');
			string verb = sp < 0 ? line : line.Substring(0, sp);
			string arg = sp < 0 ? "" : line.Substring(sp + 1).TrimStart();
			switch (verb)
			{
				case "quit":
					return false;
				case "press":
					EngineLoop.Press(arg);
					if (!EngineLoop.RunUntil(() => !EngineLoop.IsPressed(arg), 1800))
					{
						Debug.LogWarning("no button '" + arg + "' was drawn");
						EngineLoop.TakePress(arg);
					}
					break;
				case "type":
					EngineLoop.Type(arg);
					if (!EngineLoop.RunUntil(() => !EngineLoop.IsTyping, 1800))
						Debug.LogWarning("no text field was drawn");
					break;
				case "key":
					KeyCode key;
					if (Enum.TryParse(arg, true, out key)) { EngineLoop.PressKey(key); EngineLoop.Frame(); }
					else Debug.LogWarning("no key '" + arg + "'");
					break;
				case "frames":
					int n;
					EngineLoop.RunFrames(int.TryParse(arg, out n) ? n : 1);
					break;
				case "scene":
					Application.LoadLevel(arg);
					EngineLoop.Frame();
					break;
				case "show":
					foreach (string drawn in EngineLoop.Drawn) Console.WriteLine(drawn);
					break;
				case "":
					break;
				default:
					Debug.LogWarning("commands: press LABEL | type TEXT | key KEY | frames N | scene NAME | show | quit");
					break;
			}
			return true;
		}

		public static void Main(string[] args)
		{
			// The device's saved data (PlayerPrefs) stays between runs of the program.
			EngineLoop.PersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-standin");
			Boot(args.Length > 0 ? args[0] : "MobageLogin");
			EngineLoop.RunFrames(2);
			if (Console.IsInputRedirected)
			{
				// Piped commands run one after another; the frames run as the commands ask.
				string line;
				while ((line = Console.ReadLine()) != null && Command(line)) { }
			}
			else
			{
				// At a terminal the frames run in real time between commands.
				var lines = new System.Collections.Concurrent.BlockingCollection<string>();
				var reader = new System.Threading.Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.Add("quit"); });
				reader.IsBackground = true;
				reader.Start();
				while (true)
				{
					string cmd;
					if (lines.TryTake(out cmd, (int)(EngineLoop.FrameStep * 1000)))
					{
						if (!Command(cmd)) break;
					}
					else EngineLoop.Frame();
				}
			}
			EngineLoop.Reset();
			if (s_Server != null) s_Server.Stop();
		}
	}
}
