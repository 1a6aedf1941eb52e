using UnityEngine;
using Xunit;

// A server error on any job's request: the maintenance reply (README, "Where each job's screen stops").
[Collection("Game")]
public class GameServerTests
{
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
