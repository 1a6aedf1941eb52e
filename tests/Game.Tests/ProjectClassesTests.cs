using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;
using static GameTestKit;

// The game's own classes that issue 6 added, each on its callers' path.
[Collection("Game")]
public class ProjectClassesTests
{
	// Scene loads recorded by name; the scene "ServerErrorScene" gets its root class.
	static System.Collections.Generic.List<string> RecordScenes()
	{
		var loaded = new System.Collections.Generic.List<string>();
		EngineLoop.SceneLoader = scene => {
			loaded.Add(scene);
			if (scene == "ServerErrorScene") new GameObject(scene).AddComponent<ServerErrorScene>();
		};
		return loaded;
	}

	// HomeLoadingProcess pre-sends AppWebUserOwnMonster.RequestMonsterList and the party comes from
	// AppWebQuest.RequestMonsterOwnIDTbl: the home screen's monster list is the chosen starter; a lock sent
	// from the storage screen comes back in the next list.
	[Fact]
	public void OwnMonsterListAndPartyReachTheHomeScreen()
	{
		ServerFixture.NewGlobals();
		int uid = LogIn(16101, "Classes", 1, loadTables: false);
		QuestMonsterOwnID.Clear();
		Run(new GameObject("Quest").AddComponent<AppWebQuest>(), q => q.RequestMonsterOwnIDTbl(uid), 300);

		HomeLoadingProcess.StartProcess();
		AppWebUserOwnMonster own = HomeLoadingProcess.GetOwnMonster();
		Assert.True(EngineLoop.RunUntil(() => own.IsDone(), 300));
		Assert.False(own.IsError());
		MonsterInfo[] home = HomeUtil.GetHomeMonsterInfo();
		Assert.Single(home);
		Assert.Equal(55, home[0].type);
		Assert.Equal(1, home[0].home_flag);
		Assert.Equal(0, home[0].is_lock);

		Run(own, o => o.RequestMonsterLock(home[0].own_id, true), 300);
		Run(own, o => o.RequestMonsterList(true), 300);
		Assert.Equal(1, UserStatus.gameInfo.GetOwnMonsterInfoByID(home[0].own_id).is_lock);
		HomeLoadingProcess.Finish();
	}

	// The login's quest step (AppWebQuestData) fills the quest and trap tables from the server.
	[Fact]
	public void QuestDataFillsQuestAndTrapTables()
	{
		ServerFixture.NewGlobals();
		LogIn(16102, "Classes", 0, loadTables: false);
		AppWebQuestData data = new GameObject("QuestData").AddComponent<AppWebQuestData>();
		data.GetQuestData();
		Assert.True(EngineLoop.RunUntil(() => data.isComplete || AppWebLogin.DownloadError, 300));
		Assert.False(AppWebLogin.DownloadError);
		Assert.Equal("Meadow Walk", QuestDataTbl.Instance.GetQuestName(1));
		Assert.Equal(10, QuestDataTbl.Instance.GetStamina(1, 1));
		Assert.Equal(5, TrapDataTbl.count);
	}

	// HomeMenu's quest start (RequestJoinQuest) and resume (RequestRestartQuest) hand the exploration scene
	// its map and party; AppWebQuestResumeData brings the interrupted quest into QuestResumeData and clears it.
	[Fact]
	public void QuestStartRestartAndResumeData()
	{
		ServerFixture.NewGlobals();
		int uid = LogIn(16103, "Classes", 0, loadTables: false);
		AppWebQuest quest = new GameObject("Quest").AddComponent<AppWebQuest>();
		Run(quest, q => q.RequestMonsterOwnIDTbl(uid), 300);
		QuestDataTbl.SetMapData(null);
		Run(quest, q => q.RequestJoinQuest(uid, 1, 0, QuestMonsterOwnID.Data), 300);
		Assert.Equal(5, QuestDataTbl.Instance.GetMapTargetIdx());
		Assert.NotNull(UserStatus.gameInfo.PartyStatus);

		AppWebQuestResumeData resume = new GameObject("Resume").AddComponent<AppWebQuestResumeData>();
		Run(resume, r => r.UpdateLocalData(uid), 300);
		Assert.True(QuestResumeData.CheckValid());
		Assert.Equal(1, QuestResumeData.GetPlaceID());

		QuestDataTbl.SetMapData(null);
		Run(quest, q => q.RequestRestartQuest(uid), 300);
		Assert.Equal(5, QuestDataTbl.Instance.GetMapTargetIdx());

		Run(resume, r => r.ClearData(uid), 300);
		Assert.False(QuestResumeData.CheckValid());
		Run(resume, r => r.UpdateLocalData(uid), 300);
		Assert.Equal(-1, QuestResumeData.GetQuestID());
	}

	// A maintenance reply makes GameGlobalObj load "ServerErrorScene"; closing its dialog clears the error
	// and leads back to the login scene.
	[Fact]
	public void MaintenanceLeadsThroughServerErrorSceneBackToLogin()
	{
		GameGlobalObj game = ServerFixture.NewGlobals();
		game.LoadingObjPrefab = EngineLoop.NewPrefab("BMLoadingObj").AddComponent<BMLoadingObj>();
		Action<string> oldLoader = EngineLoop.SceneLoader;
		var loaded = RecordScenes();
		ServerErrorScene.ClearError();
		try
		{
			AppWeb web = new GameObject("Version").AddComponent<AppWeb>();
			web.CodePath = "Game2/GetParamVersion.php";
			web.SetWWWForm(new WWWForm());
			GameServer.Server.Maintenance = true;
			try
			{
				web.ExecRequest(null, null, true);
				Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "ServerErrorScene", 300));
			}
			finally { GameServer.Server.Maintenance = false; }
			Assert.True(ServerErrorScene.CheckError());

			EngineLoop.RunFrames(2);
			EngineLoop.Press("OK");
			Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "MobageLogin", 600));
			Assert.False(ServerErrorScene.CheckError());
			Assert.Equal(new[] { "ServerErrorScene", "MobageLogin" }, loaded.ToArray());
		}
		finally
		{
			ServerErrorScene.ClearError();
			EngineLoop.SceneLoader = oldLoader;
		}
	}

	// Newer parameter data (ParamDataVersion.ExecCheck) shows ParamUpdateDialog, which leads back to login.
	[Fact]
	public void NewerParamDataAsksThenReturnsToLogin()
	{
		GameGlobalObj game = ServerFixture.NewGlobals();
		game.LoadingObjPrefab = EngineLoop.NewPrefab("BMLoadingObj").AddComponent<BMLoadingObj>();
		Action<string> oldLoader = EngineLoop.SceneLoader;
		var loaded = RecordScenes();
		try
		{
			ParamDataVersion.Save(5);
			Assert.False(ParamDataVersion.ExecCheck(5, 1, -1));
			Assert.True(ParamDataVersion.ExecCheck(6, 1, -1));
			EngineLoop.RunFrames(2);
			Assert.Empty(loaded);
			EngineLoop.Press("OK");
			Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "MobageLogin", 600));
			Assert.Null(GameObject.Find("ParamUpdateDialog"));
		}
		finally { EngineLoop.SceneLoader = oldLoader; }
	}

	// The login scene's sign-in calls: a session signs in by itself; after a logout the login window,
	// held while the title pauses it, signs the player in again.
	[Fact]
	public void PlatformSignInLogoutAndLoginWindow()
	{
		EngineLoop.Reset();
		PlatformAccountManager.PlatformInitialize();
		PlatformAccountManager.Initialize();
		PlatformAccountManager.PauseLoginDlg(true);
		Assert.True(EngineLoop.RunUntil(() => PlatformAccountManager.GetUserID() >= 0 || PlatformAccountManager.isLoginRequired(), 10));
		Assert.True(PlatformAccountManager.isPlatformLogin());
		int id = PlatformAccountManager.GetPlatformID();
		Assert.Equal(id, PlatformAccountManager.GetUserID());

		bool loggedOut = false;
		PlatformAccountManager.LogoutUser(() => loggedOut = true, null);
		Assert.True(EngineLoop.RunUntil(() => loggedOut, 10));
		Assert.Equal(-1, PlatformAccountManager.GetUserID());
		Assert.False(PlatformAccountManager.isPlatformLogin());

		PlatformAccountManager.PlatformInitialize();
		PlatformAccountManager.Initialize();
		PlatformAccountManager.PauseLoginDlg(true);
		EngineLoop.RunFrames(3);
		Assert.True(PlatformAccountManager.isLoginRequired());
		Assert.Equal(-1, PlatformAccountManager.GetUserID());

		bool signedIn = false;
		PlatformAccountManager.RequestLoginWindow(true, () => signedIn = true, null);
		EngineLoop.RunFrames(3);
		Assert.False(signedIn);
		PlatformAccountManager.PauseLoginDlg(false);
		Assert.True(EngineLoop.RunUntil(() => signedIn, 10));
		Assert.Equal(id, PlatformAccountManager.GetUserID());
		Assert.False(PlatformAccountManager.isLoginRequired());
	}

	// StringList and MonsterTbl read their CSV resources through CSVReader: quoted fields keep their commas,
	// doubled quotes and line breaks; CRLF, a BOM and empty lines are no part of the data.
	[Fact]
	public void CsvResourceSplitsQuotedFields()
	{
		string old = EngineLoop.ResourcesRoot;
		string dir = Path.Combine(Path.GetTempPath(), "classes-test-resources");
		Directory.CreateDirectory(dir);
		string text = "\uFEFF\"Hello, world\",1.5\r\nplain,\"2\"\r\n\r\n\"Say \"\"hi\"\"\nagain\",3\r\n";
		File.WriteAllText(Path.Combine(dir, "ClassesCsv.csv"), text);
		EngineLoop.ResourcesRoot = dir;
		try
		{
			StringList list = new StringList("ClassesCsv");
			Assert.Equal(3, list.ListLength);
			Assert.Equal("Hello, world", list.GetData(0));
			Assert.Equal("plain", list.GetData(1));
			Assert.Equal("Say \"hi\"\nagain", list.GetData(2));

			ArrayList rows = CSVReader.CsvToArrayList(((TextAsset)Resources.Load("ClassesCsv")).text);
			Assert.Equal(2f, float.Parse((string)((ArrayList)rows[1])[1]));
			Assert.Equal(1.5f, float.Parse((string)((ArrayList)rows[0])[1], System.Globalization.CultureInfo.InvariantCulture));
		}
		finally { EngineLoop.ResourcesRoot = old; }
	}
}
