using UnityEngine;
using Xunit;

// The start itself: its boot, scene index and commands, on the debug login (debug scenes; README,
// "Where each job's screen stops").
[Collection("Game")]
public class HostTests
{
	// The start's own boot with the Title scene, then the debug login through the start's commands:
	// the typed user logs in against the server stand-in and the next scene is loaded.
	[Fact]
	public void TitleDebugLoginLogsInAndLoadsNextScene()
	{
		Host.Start.Boot("Title");
		Assert.Equal("Title", Application.loadedLevelName);
		Host.Start.Command("press old LOGIN");
		Host.Start.Command("type 1001");
		Host.Start.Command("press LOGIN");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "MobageLogin", 600));
		Assert.Equal(1001, UserStatus.systemInfo.UserID);
		Assert.False(string.IsNullOrEmpty(UserStatus.systemInfo.LoginKey));
		Assert.NotNull(Object.FindObjectOfType(typeof(MobageLogin)));
	}
}
