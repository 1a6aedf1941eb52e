using UnityEngine;
using Xunit;

[Collection("Game")]
public class GameServerTests
{
	// A new user logs in through the game's own AppWebLogin: login.php, then every master table, then the
	// game status; UserStatus ends up holding the user and the tables hold the server's rows.
	[Fact]
	public void NewUserLoginLoadsUserAndTables()
	{
		ServerFixture.NewGlobals();
		AppWebLogin.DownloadError = false;
		GameObject obj = new GameObject("Login");
		AppWebLogin login = obj.AddComponent<AppWebLogin>();
		login.Request(16001, "Tester", 1);
		Assert.True(EngineLoop.RunUntil(() => login.IsDone() || AppWebLogin.DownloadError, 2000));
		Assert.False(AppWebLogin.DownloadError);

		Assert.Equal(0, login.IntroSeqState);			// a new user has not chosen a starter yet
		Assert.Equal(16001, UserStatus.systemInfo.UserID);
		Assert.Equal("Tester", UserStatus.systemInfo.UserName);
		Assert.Equal(UserProfile.Gender.Female, UserStatus.systemInfo.Gender);
		Assert.False(string.IsNullOrEmpty(UserStatus.systemInfo.LoginKey));

		Assert.Equal("Fangpup", MonsterTbl.Instance.GetData(0).Name);
		Assert.NotNull(MonsterUpgrowthCurveTbl.GetCurve(1));
		Assert.Equal("Leather Cap", ItemTbl.GetData(100).Base.Name);
		Assert.NotNull(ItemTbl.GetData(100).Equip);			// the equip row is joined to its base row
		Assert.NotNull(EquipPartsTbl.GetData(1));
		Assert.Equal("Bite", SkillTbl.Instance.GetData(1).Name);
		Assert.Equal("Keen Nose", PassiveAdvTbl.GetData(1).Name);
		Assert.Equal("Tough Hide", PassiveBtlTbl.GetData(1).Name);
		Assert.Equal("Brave ", OpHeadNameTbl.GetName(1));
		Assert.Equal(" of Dawn", OpTailNameTbl.GetName(1));
		Assert.Equal(3, TutorialData.Tbl.Length);

		AppWebGameStatus status = obj.AddComponent<AppWebGameStatus>();
		status.RequestGameStatus(UserStatus.systemInfo.UserID);
		Assert.True(EngineLoop.RunUntil(() => status.IsDone(), 300));
		Assert.False(status.IsError());
		Assert.Equal(1000, UserStatus.gameInfo.Gold);
		Assert.Equal(100, UserStatus.gameInfo.SummonPoint);
	}

	// While the server is in maintenance, AppWebBase sees the maintenance reply: it hands the error to
	// ServerErrorScene and stops the request without calling back (other server errors call the error callback).
	[Fact]
	public void MaintenanceReplyStopsRequestAsMaintenance()
	{
		ServerFixture.NewGlobals();
		ServerErrorScene.ClearError();
		GameObject obj = new GameObject("Status");
		AppWeb web = obj.AddComponent<AppWeb>();
		web.CodePath = "Game2/GetParamVersion.php";
		web.SetWWWForm(new WWWForm());
		bool called = false;
		GameServer.Server.Maintenance = true;
		try
		{
			web.ExecRequest(text => called = true, err => called = true, true);
			Assert.True(EngineLoop.RunUntil(() => ServerErrorScene.CheckError(), 300));
			EngineLoop.RunFrames(5);
		}
		finally
		{
			GameServer.Server.Maintenance = false;
			ServerErrorScene.ClearError();
		}
		Assert.False(called);
		Assert.False(web.IsError());
		Assert.False(web.IsDone());
	}
}
