using UnityEngine;
using Xunit;

// The first start's download: its parameter data check, as the login runs it from the start's own boot
// and scene index (README, "Where each job's screen stops").
[Collection("Game")]
public class ParamDataVersionTests
{
	// Newer parameter data (ParamDataVersion.ExecCheck) shows ParamUpdateDialog, which leads back to login.
	[Fact]
	public void NewerParamDataAsksThenReturnsToLogin()
	{
		ServerFixture.NewGlobals();
		ParamDataVersion.Save(5);
		Assert.False(ParamDataVersion.ExecCheck(5, 1, -1));
		Assert.True(ParamDataVersion.ExecCheck(6, 1, -1));
		EngineLoop.RunFrames(2);
		Assert.Equal("", Application.loadedLevelName);
		EngineLoop.Press("OK");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "MobageLogin", 600));
		Assert.Null(GameObject.Find("ParamUpdateDialog"));
		Assert.NotNull(Object.FindObjectOfType(typeof(MobageLogin)));
	}
}
