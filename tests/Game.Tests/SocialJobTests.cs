using System;
using LitJson;
using UnityEngine;
using Xunit;
using static GameTestKit;

// Jobs: friends, another player's home, invite, info box, bulletin board and the
// guest sign-in prompt, through the game's own classes against the server stand-in. The screens stop on
// inspector prefabs (README, "Where each job's screen stops"); their senders, lists and state machines are
// driven here as the screens drive them.
[Collection("Game")]
public class SocialJobTests
{
	static T New<T>() where T : Component { return new GameObject(typeof(T).Name).AddComponent<T>(); }

	// The home info that HomeLoadingProcess pre-sends and HomeMenu reads.
	static HomeMenuInfo HomeInfo()
	{
		HomeLoadingProcess.StartProcess();
		Wait(() => HomeLoadingProcess.GetHomeMenuInfo().IsDone(), 300);
		HomeMenuInfo info = JsonMapper.ToObject<HomeMenuInfo>(HomeLoadingProcess.GetHomeMenuInfoResponse());
		HomeLoadingProcess.Finish();
		return info;
	}

	// The other home's info as HomeOtherRoot fetches it.
	static string OtherHomeText(int user_id) { return Post("Game2/Home/GetOtherHomeInfo.php", "user_id", user_id, "pl_user_id", UserStatus.systemInfo.UserID); }
	static OtherHomeMenuInfo OtherHome(int user_id) { return JsonMapper.ToObject<OtherHomeMenuInfo>(OtherHomeText(user_id)); }

	// Signs the platform user in or out (PlatformAccountManager) for the body, then puts the sign-in back.
	static void Platform(int signed_in_as, Action body)
	{
		object oldId = Get(typeof(PlatformAccountManager), "s_PlatformID"), oldOut = Get(typeof(PlatformAccountManager), "s_SignedOut");
		try
		{
			if (signed_in_as > 0)
			{
				Environment.SetEnvironmentVariable("MOBAGE_USER_ID", signed_in_as.ToString());
				PlatformAccountManager.PauseLoginDlg(false);
				PlatformAccountManager.RequestLoginWindow(false, null, null);
				Wait(() => PlatformAccountManager.GetPlatformID() == signed_in_as, 300);
			}
			else
			{
				PlatformAccountManager.LogoutUser(null, null);
				Wait(() => !PlatformAccountManager.isPlatformLogin(), 300);
			}
			body();
		}
		finally
		{
			Environment.SetEnvironmentVariable("MOBAGE_USER_ID", null);
			Set(typeof(PlatformAccountManager), "s_PlatformID", oldId);
			Set(typeof(PlatformAccountManager), "s_SignedOut", oldOut);
			TimeScale.SetSystemScaleOne();
		}
	}

	// ---- Friend list

	// A name search finds the player; the friend request goes out after the blacklist check; the
	// other side sees it in its home info and accepts it as FriendList does; both friend lists hold it.
	[Fact]
	public void FriendSearchRequestAndAccept()
	{
		ServerFixture.NewGlobals();
		LogIn(14102, "abc14", loadTables: false);
		LogIn(14101, "Sender14", loadTables: false);
		AppWebUserProfile search = Run(New<AppWebUserProfile>(), w => w.RequestGetByName("ABC1"), 300);
		UserProfile found = Array.Find(search.GetProfileArray(), p => p.user_id == 14102);
		Assert.Equal("abc14", found.name);

		FriendRequestSend send = New<FriendRequestSend>();
		send.Send(14101, found.user_id);
		Wait(() => send.isEnd, 300);
		Assert.True(send.isSuccess);
		Assert.True(OtherHome(14102).isFriendReq);

		LogIn(14102, "abc14", loadTables: false);
		Assert.Contains(14101, HomeInfo().friend_request);
		Assert.False(Run(New<AppWebFriendList>(), w => w.RequestAddFriend(14101), 300).failedAdd);
		Assert.True(UserStatus.socialInfo.CheckAlreadyFriend(14101));

		LogIn(14101, "Sender14", loadTables: false);
		Run(New<AppWebFriendList>(), w => w.RequestGetFriendList(14101), 300);
		Assert.True(UserStatus.socialInfo.CheckAlreadyFriend(14102));
	}

	// A denied request (DeleteFriendRequest) leaves the home info; accepting a player who is gone fails
	// (FriendList's AcceptFailed) and the friend list stays as it was.
	[Fact]
	public void DeniedRequestIsGoneAndAcceptingAVanishedPlayerFails()
	{
		ServerFixture.NewGlobals();
		LogIn(14103, "Denier14", loadTables: false);
		Assert.Contains(9002, HomeInfo().friend_request);
		Run(New<AppWebFriendList>(), w => w.DeleteFriendRequest(9002), 300);
		Assert.Empty(HomeInfo().friend_request);

		Run(New<AppWebFriendList>(), w => w.RequestGetFriendList(14103), 300);
		Assert.True(Run(New<AppWebFriendList>(), w => w.RequestAddFriend(987654), 300).failedAdd);
		Assert.Equal(1, UserStatus.socialInfo.GetFriendNum());
	}

	// A player the other side has blocked (Ren blocks Mio) gets the blacklist error and
	// nothing is sent: no friend request, no bell, no invite.
	[Theory]
	[InlineData("request")]
	[InlineData("bell")]
	[InlineData("invite")]
	public void BlockedPlayerIsStoppedByTheBlacklistCheck(string what)
	{
		ServerFixture.NewGlobals();
		LogIn(9003, "Mio", gender: 1, loadTables: false);
		string before = OtherHomeText(9002);
		bool ok = true;
		switch (what)
		{
		case "request":
			FriendRequestSend request = New<FriendRequestSend>();
			request.Send(9003, 9002);
			Wait(() => request.isEnd, 300);
			ok = request.isSuccess;
			break;
		case "bell":
			HappyBellSend bell = New<HappyBellSend>();
			bell.Send(9003, 9002);
			Wait(() => bell.isEnd, 300);
			ok = bell.isSuccess;
			break;
		case "invite":
			InviteIDSend invite = New<InviteIDSend>();
			invite.Send(9003, 9002);
			Wait(() => invite.isEnd, 300);
			ok = invite.isSuccess;
			break;
		}
		Assert.False(ok);
		Assert.Equal(before, OtherHomeText(9002));
	}

	// ---- Another player's home

	// FriendListUtil hands the visited id over the load of HomeOther, whose root the scene index
	// makes (it stops on its HomeMonsterPrefab); the bell rung from the visit (HappyBellSend) reaches the
	// other home's menu: the owner's bell count, gold and recent ringers.
	[Fact]
	public void VisitAnotherHomeAndRingTheBell()
	{
		ServerFixture.NewGlobals();
		LogIn(14201, "Visitor14", loadTables: false);
		Assert.False(FriendListUtil.CraeteOtherUserIdObj(14201));
		Assert.True(FriendListUtil.CraeteOtherUserIdObj(9003));
		BMApplication.LoadLevel("HomeOther");
		Wait(() => Application.loadedLevelName == "HomeOther" && HomeOtherRoot.instance != null, 300);
		HomeOtherUserID carried = (HomeOtherUserID)UnityEngine.Object.FindObjectOfType(typeof(HomeOtherUserID));
		Assert.Equal(9003, carried.UserID);

		OtherHomeMenuInfo info = OtherHome(9003);
		int point = info.bell_info.point, gold = info.gold;
		HomeOtherMenu menu = New<HomeOtherMenu>();
		menu.Create(null, info, new MonsterInfo[0], 9003);
		HappyBellSend bell = menu.gameObject.AddComponent<HappyBellSend>();
		bell.Send(14201, 9003);
		Wait(() => bell.isEnd, 300);
		Assert.True(bell.isSuccess);
		OtherHomeMenuInfo shown = menu.GetOtherHomeMenuInfo();
		Assert.Equal(point + 100, shown.bell_info.point);
		Assert.Equal(gold + 100, shown.gold);
		Assert.Equal(14201, shown.bell_info.recent_list[0].user_id);
		Assert.Equal(1, shown.bell_info.recent_list[0].total_cnt);
	}

	// The visited friend's list (FriendList with its UserID, as HomeOtherMenu sets it) is that player's;
	// removing the friend from their home (FriendRemove) ends the friendship on both sides.
	[Fact]
	public void FriendRemovalEndsBothSides()
	{
		ServerFixture.NewGlobals();
		LogIn(14203, "Other14", loadTables: false);		// also a friend of 9001's
		LogIn(14202, "Remover14", loadTables: false);
		Assert.True(OtherHome(9001).isfriend);
		Run(New<AppWebFriendList>(), w => w.RequestGetFriendList(9001), 300);
		Assert.True(UserStatus.socialInfo.CheckAlreadyFriend(14203));
		FriendRemove remove = New<FriendRemove>();
		remove.Send(14202, 9001);
		Wait(() => remove.isEnd, 300);
		Assert.True(remove.isSuccess);
		Assert.False(OtherHome(9001).isfriend);
		Run(New<AppWebFriendList>(), w => w.RequestGetFriendList(9001), 300);
		Assert.False(UserStatus.socialInfo.CheckAlreadyFriend(14202));
	}

	// ---- Invite

	// The invite menu's bonus list loads (InviteBonusList, as InviteRoot instantiates it); an entered
	// inviter id goes out after the blacklist check (InviteIDSend); an id nobody has is refused with a message.
	[Fact]
	public void InviteBonusListAndInviteById()
	{
		ServerFixture.NewGlobals();
		LogIn(14301, "Invitee14", loadTables: false);
		New<InviteBonusList>();
		Wait(() => InviteBonusList.IsSuccess(), 300);

		InviteIDSend send = New<InviteIDSend>();
		send.Send(14301, 9001);
		Wait(() => send.isEnd, 300);
		Assert.True(send.isSuccess);

		InviteIDSend unknown = New<InviteIDSend>();
		unknown.Send(14301, 987654);
		Wait(() => unknown.isEnd, 300);
		Assert.False(unknown.isSuccess);
	}

	// A platform invite that fails (EntryInvite needs the platform sign-in) keeps its ids on the
	// device (InvitePlatform); the next home load (HomeMenu's info) sends them again, and the invited
	// player's home info names the inviter.
	[Fact]
	public void FailedPlatformInviteIsKeptAndResentOnTheNextHomeLoad()
	{
		ServerFixture.NewGlobals();
		LogIn(14303, "Friend14", loadTables: false);
		LogIn(14302, "Inviter14", loadTables: false);
		InvitePlatform.DeleteIDsLocalStorage();
		Platform(0, () => {
			InvitePlatform failed = New<InvitePlatform>();
			failed.ForceSendInvite(new[] { 14303 });
			Wait(() => failed == null, 300);
		});
		Assert.Equal(new[] { 14303 }, InvitePlatform.GetIDsLocalStorage());

		Platform(14302, () => {
			HomeMenu menu = New<HomeMenu>();
			Wait(() => !InvitePlatform.CheckHasIDsLocalStorage(), 300);		// taken out as the resend starts
			Wait(() => menu.GetComponent<InvitePlatform>() == null, 300);
		});
		Assert.False(InvitePlatform.CheckHasIDsLocalStorage());
		LogIn(14303, "Friend14", loadTables: false);
		HomeMenuInfo info = HomeInfo();
		Assert.Equal(new[] { 14302 }, info.invite_list);
		Assert.Contains("Inviter14", info.invite_msg);
	}

	// ---- Info box

	// "Receive all" in the present box (InfoBoxPresentList, made by InfoBox with the home info)
	// empties the list and adds the gold; the server's box is empty too.
	[Fact]
	public void ReceiveAllEmptiesThePresentList()
	{
		ServerFixture.NewGlobals();
		LogIn(14501, "Presents14", loadTables: false);
		HomeMenuInfo info = HomeInfo();
		Assert.Equal(2, info.present_num);
		int gold = info.gold;
		InfoBoxPresentList list = New<InfoBoxPresentList>();
		EngineLoop.NextFrame(() => list.Create(info, null, null));	// in a frame, as InfoBox makes it (it stops on PanelPrefab)
		EngineLoop.RunFrames(1);
		list.OnRecieveAllBtn();
		Wait(() => info.present_num == 0, 300);
		Assert.Empty(info.present);
		Assert.Equal(gold + 500, info.gold);
		Assert.Equal(0, HomeInfo().present_num);
	}

	// Receiving one present (ReceivePresentPage) adds a gold present to the shown gold and leaves the
	// rest of the page in the list.
	[Fact]
	public void ReceivingOnePresentLeavesTheRest()
	{
		ServerFixture.NewGlobals();
		LogIn(14502, "OnePresent14", loadTables: false);
		HomeMenuInfo info = HomeInfo();
		int gold = info.gold;
		InfoBoxPresentList list = New<InfoBoxPresentList>();
		EngineLoop.NextFrame(() => list.Create(info, null, null));
		EngineLoop.RunFrames(1);
		list.OnRecieveBtn(0);
		Wait(() => info.present_num == 1, 300);
		Assert.Equal(gold + 500, info.gold);
		Assert.Equal(3330, Assert.Single(info.present).item_id);
	}

	// The community history tab (InfoBoxCommunityHistory) downloads the history when the home info has
	// none and lists it newest first: the friendship made after the bell was rung heads the list.
	[Fact]
	public void CommunityHistoryListsFriendshipsAndBells()
	{
		ServerFixture.NewGlobals();
		LogIn(14503, "Owner14", loadTables: false);
		LogIn(14504, "Ringer14", loadTables: false);
		Post("Game2/HappyBell/SendHappyBell.php", "from", 14504, "to", 14503);
		LogIn(14503, "Owner14", loadTables: false);
		Run(New<AppWebFriendList>(), w => w.RequestAddFriend(9002), 300);
		HomeMenuInfo info = HomeInfo();
		Assert.Empty(info.com_history);
		InfoBoxCommunityHistory history = New<InfoBoxCommunityHistory>();
		history.TextPrefab = EngineLoop.NewPrefab("Text");		// a row of the list, set in the editor
		history.TextPrefab.AddComponent<tk2dTextMesh>();
		history.Create(info, null);
		Wait(() => history.transform.Find("panelroot") != null, 300);
		tk2dTextMesh[] rows = history.transform.Find("panelroot").gameObject.GetComponentsInChildren<tk2dTextMesh>();
		Assert.Equal(2, rows.Length);
		Assert.Contains("Ren", rows[0].text);
		Assert.Contains("Ringer14", rows[1].text);
	}

	// ---- Bulletin board

	// A post to another player's board goes as KeijibanKakiko sends it (blacklist check, profanity
	// check, the platform's text data) and the board's list (GetEntries, as Kejiban.Req) gives it back first.
	[Fact]
	public void BoardPostIsKeptAndListedBack()
	{
		ServerFixture.NewGlobals();
		LogIn(14401, "Poster14", loadTables: false);
		Platform(14401, () => {
			bool done = false, blackOk = false, clean = false, posted = false;
			MobageMessageBox.CheckBlackList(9001, PlatformAccountManager.GetPlatformID(), ok => { blackOk = ok; done = true; });
			Wait(() => done, 300);
			done = false;
			MobageMessageBox.CheckMessageProfanity("hello", ok => { clean = ok; done = true; });
			Wait(() => done, 300);
			done = false;
			MobageMessageBox.CreateEntry(9001, PlatformAccountManager.GetPlatformID(), "hello", ok => { posted = ok; done = true; });
			Wait(() => done, 300);
			Assert.True(blackOk && clean && posted);

			MobageMessageBox.Data data = null;
			MobageMessageBox.GetEntries(9001, 0, 15, d => data = d);
			Wait(() => data != null, 300);
			Assert.Equal("hello", data.msg[0].text);
			Assert.Equal(14401, data.msg[0].user_id);
			Assert.Equal("Poster14", data.msg[0].user_name);
		});
	}

	// A post holding an emoji, or a word the platform refuses, fails the profanity check.
	[Theory]
	[InlineData("hi \U0001F600", true)]
	[InlineData("hi \u263A", true)]
	[InlineData("badword here", true)]
	[InlineData("こんにちは hello", false)]
	public void ProfanityCheckRefusesEmojiAndNgWords(string text, bool refused)
	{
		ServerFixture.NewGlobals();
		Environment.SetEnvironmentVariable("MOBAGE_NG_WORDS", "badword");
		try
		{
			bool done = false, ok = false;
			MobageMessageBox.CheckMessageProfanity(text, r => { ok = r; done = true; });
			Wait(() => done, 300);
			Assert.Equal(refused, !ok);
		}
		finally { Environment.SetEnvironmentVariable("MOBAGE_NG_WORDS", null); }
	}

	[Theory]
	[InlineData("abcdefgh", 4, "abcd\nefgh")]
	[InlineData("abcd.efgh", 4, "abcd.\nefgh")]
	[InlineData("ab\ncdefg", 4, "ab\ncdef\ng")]
	[InlineData("abc", 4, "abc")]
	public void MakeInsertedNewLineTextBreaksLines(string src, int per_line, string expected)
	{
		Assert.Equal(expected, Util.MakeInsertedNewLineText(src, per_line, true));
	}

	// ---- Guest sign-in prompt

	// A guest who presses the board button (HomeUserStatusMenu.OnBbsButton) gets no board but the
	// sign-in prompt (MobageBucketTestLoginAny); once its info window is gone the platform's login window
	// (PlatformAccountManager.RequestLoginWindow) signs in and the game returns to the login scene.
	[Fact]
	public void GuestIsAskedToSignInBeforeTheBoard()
	{
		ServerFixture.NewGlobals();
		LogIn(14601, "Guest14", loadTables: false);
		try
		{
			Platform(0, () => {
				HomeUserStatusMenu status = New<HomeUserStatusMenu>();
				status.OnBbsButton();
				MobageBucketTestLoginAny prompt = (MobageBucketTestLoginAny)UnityEngine.Object.FindObjectOfType(typeof(MobageBucketTestLoginAny));
				Assert.NotNull(prompt);
				Wait(() => prompt.GetComponent<MobageBucketInfoWindow>() != null, 300);
				UnityEngine.Object.Destroy(prompt.GetComponent<MobageBucketInfoWindow>());	// its web view window is a Resources prefab not in the tree
				Wait(() => Application.loadedLevelName == "MobageLogin", 300);
				Assert.True(PlatformAccountManager.isPlatformLogin());
			});
		}
		finally
		{	// the return to login (BMApplication.ReturnLogin) leaves these for the login scene's next start
			foreach (string f in new[] { "s_SkipTitle", "s_ForceUpdateAssetBundle" })
				Set(typeof(MobageLogin), f, false);
		}
	}

	// A guest who presses the board button again while the prompt is still open gets no board either.
	[Fact]
	public void GuestPressingAgainWhileAskedGetsNoBoard()
	{
		ServerFixture.NewGlobals();
		LogIn(17402, "Guest17", loadTables: false);
		Platform(0, () => {
			HomeUserStatusMenu status = New<HomeUserStatusMenu>();
			status.OnBbsButton();
			status.OnBbsButton();		// the first press's prompt still open
			Assert.Null(Get(status, "m_Keijiban"));
			UnityEngine.Object.Destroy(((MobageBucketTestLoginAny)UnityEngine.Object.FindObjectOfType(typeof(MobageBucketTestLoginAny))).gameObject);
			EngineLoop.Frame();
		});
	}

	// A signed-in player passes straight on: no prompt.
	[Fact]
	public void SignedInPlayerIsNotPrompted()
	{
		ServerFixture.NewGlobals();
		Platform(14602, () => {
			Assert.False(MobageBucketTestLoginAny.RequestAny());
			Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(MobageBucketTestLoginAny)));
		});
	}
}
