using System;
using UnityEngine;
using Xunit;
using static GameTestKit;

// Quest select, exploration, battle and result. Each screen's root comes from the start's scene
// index; where it stops on an inspector reference (README, "Where each job's screen stops"), its own
// requests, replies and rules are driven from the program's own members.
[Collection("Game")]
public class QuestBattleJobTests
{
	static void Wait(object o, string busyFlag)
	{
		Assert.True(EngineLoop.RunUntil(() => !(bool)Get(o, busyFlag), 300));
	}

	// A user signed in on the platform and logged in (tables loaded), holding the starter of intro slot 1.
	static int LogIn(int uid)
	{
		ServerFixture.NewGlobals();
		PlatformAccountManager.PlatformInitialize();
		PlatformAccountManager.Initialize();
		Assert.True(EngineLoop.RunUntil(() => PlatformAccountManager.isPlatformLogin(), 10));
		GameTestKit.LogIn(uid, "Quester", 1);
		Run(new GameObject("Party").AddComponent<AppWebQuest>(), w => w.RequestMonsterOwnIDTbl(uid), 300);
		return uid;
	}

	static T Scene<T>(string scene) where T : UnityEngine.Object
	{
		Application.LoadLevel(scene);
		EngineLoop.RunFrames(2);
		T root = (T)UnityEngine.Object.FindObjectOfType(typeof(T));
		Assert.NotNull(root);
		return root;
	}

	// The quest select screen as its states run it: init data, then the supporter list, then the start.
	static QuestMapManage QuestSelect()
	{
		QuestMapManage quest = Scene<QuestMapManage>("QuestSelect");
		Call(quest, "Update_InitData");
		Wait(quest, "m_NetworkProcess");
		return quest;
	}

	static SupporterMonsInfo[] Supporters(QuestMapManage quest)
	{
		Call(quest, "Init_GetSupporterMonsInfo");
		Wait(quest, "m_NetworkProcess");
		return (SupporterMonsInfo[])Get(quest, "m_FriendMonsInfo");
	}

	static void Join(QuestMapManage quest, int difficulty)
	{
		Set(typeof(BMApplication), "s_next_lv", "");
		QuestMapManage.QuestNo = QuestMapManage.PlaceNo = 1;
		QuestMapManage.QuestDifficulty = difficulty;
		Call(quest, "JoinQuest");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "TansakuMap01", 600));
		EngineLoop.RunFrames(2);
	}

	// The init data sets stamina and status; the supporters come friends first; StartQuest2 hands the
	// boss to the battle settings and loads the exploration map, whose root the scene index creates.
	[Fact]
	public void QuestSelectJoinsTheQuestWithASupporterAndLoadsTheMap()
	{
		LogIn(18101);
		QuestMapManage quest = QuestSelect();
		Assert.Equal(20, UserStatus.gameInfo.ActPoint);

		SupporterMonsInfo[] supporters = Supporters(quest);
		Assert.Equal("Aki", supporters[0].name);
		Assert.Equal(1, supporters[0].is_friend);
		QuestMonsterOwnID.Data.Friend_A = supporters[0].info.id;

		Join(quest, 1);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(TansakuManage)));
		Assert.Equal(77, QuestDataTbl.Instance.GetBossData().MonsterID);
		Assert.Equal(77, BattleSetting.GetBattleData(1).m_MonsterID);
	}

	// Leaving the supporter choice while no own party member is set: the guest check has no party average to hold a
	// guest to, and warns of none.
	[Fact]
	public void GuestCheckWithNoOwnPartyMemberWarnsOfNone()
	{
		LogIn(17501);
		QuestMapManage quest = QuestSelect();
		QuestMonsterOwnID.Data.SetData(-1, -1, -1, -1, -1);
		Assert.False((bool)Call(quest, "CheckGuestCapDone"));
	}

	// The participant list of the accept screen, as Init_AcceptQuest loads it (its plates are prefabs).
	static void LoadUserList(QuestMapManage quest)
	{
		QuestSelect_UserList list = new GameObject("UserList").AddComponent<QuestSelect_UserList>();
		Set(quest, "m_UserList", list);
		Call(list, "UpdateQuestUserList");
		Assert.True(EngineLoop.RunUntil(() => Get(list, "m_UserList") != null, 300));
	}

	// The stamina check against what the server has left after a start; each yell sent lowers the
	// cost, on both sides. A start the server refuses (not enough stamina) leaves the held adventure as it was:
	// the resume data the home reads still holds the first start's difficulty.
	[Fact]
	public void StaminaCheckCountsYellsAgainstTheQuestCost()
	{
		int uid = LogIn(18102);
		Join(QuestSelect(), 1);

		QuestMapManage quest = QuestSelect();
		LoadUserList(quest);
		Assert.Equal(10, UserStatus.gameInfo.ActPoint);
		Assert.True((bool)Call(quest, "CheckStamina", 1, 1));
		Assert.False((bool)Call(quest, "CheckStamina", 1, 2));
		QuestMapManage.QuestDifficulty = 2;
		Call(quest, "JoinQuest");
		Wait(quest, "m_NetworkProcess");
		Run(new GameObject("Resume").AddComponent<AppWebQuestResumeData>(), w => w.UpdateLocalData(uid), 300);
		Assert.Equal(1, QuestResumeData.GetQuestDifficulty());

		for (int i = 0; i < 5; i++)
		{
			YaleSend yell = new GameObject("Yell").AddComponent<YaleSend>();
			yell.Send(uid, 9001);
			Assert.True(EngineLoop.RunUntil(() => yell.isEnd, 300));
			Assert.True(yell.isSuccess);
		}
		LoadUserList(quest);
		Assert.True((bool)Call(quest, "CheckStamina", 1, 2));
		Join(quest, 2);
	}

	// The quest select's stamina gauge (its layout an inspector prefab) shows the points left after a start from its
	// first frame, not an empty bar.
	[Fact]
	public void StaminaGaugeShowsThePointsLeft()
	{
		LogIn(17504);
		Join(QuestSelect(), 1);
		QuestSelect();
		GameObject prefab = Layout("walk_bar", "Text_01");
		tk2dSprite bar = prefab.transform.Find("walk_bar").GetComponent<tk2dSprite>();
		bar.Collection = new GameObject("Bar").AddComponent<tk2dSpriteCollectionData>();
		bar.Collection.spriteDefinitions = new[] { new tk2dSpriteDefinition { positions = new[] { Vector3.zero, Vector3.one } } };
		GameObject gauge = (GameObject)UnityEngine.Object.Instantiate(prefab);
		gauge.AddComponent<QuestSelect_StaminaGage>();
		EngineLoop.RunFrames(3);
		Assert.Equal("10/20", Text(gauge, "Text_01"));
	}

	// The map's start, its steps (each point's event as the server names it, the boss last) and a
	// continue that brings the resume data back. The first fight is won (Tansaku_SeqBattle takes the last of its
	// records, side, damage, critical, as the killing blow: the party's, side 0), and the enemy's blow leaves the party
	// hurt, not dead, so the heal item is offered (CheckHP_Full); the trap's damage and the spring's heal come off and
	// back on; the game over's continue takes a continue stone the user holds and the party's HP back. Its Awake stops
	// before it adds its AppWeb, so the test adds it.
	[Fact]
	public void ExplorationStepsIntoEachPointsEvent()
	{
		LogIn(18103);
		Join(QuestSelect(), 0);
		TansakuManage map = (TansakuManage)UnityEngine.Object.FindObjectOfType(typeof(TansakuManage));
		Set(map, "m_AppWeb", map.gameObject.AddComponent<AppWeb>());
		Call(map, "GetStartInfo");
		Wait(map, "m_NetworkProcess_NextPoint");
		Assert.Equal(UserStatus.gameInfo.PartyStatus.max.HP, UserStatus.gameInfo.PartyStatus.now.HP);

		var types = new System.Collections.Generic.List<ePointEventType>();
		for (int point = 1; point <= 5; point++)
		{
			Call(map, "UpdateNextPointType", point);
			Wait(map, "m_NetworkProcess_NextPoint");
			types.Add((ePointEventType)Get(map, "m_PointType_Next"));
			if (point == 1)
			{
				int[] fight = (int[])Get(Get(map, "m_EventData"), "Opt");
				Assert.Equal(0, fight[fight.Length - 3]);
				Assert.False((bool)Call(map, "CheckHP_Full"));
				Assert.False((bool)Call(map, "CheckDead"));
			}
		}
		Assert.Equal(new[] { ePointEventType.Enemy, ePointEventType.Item, ePointEventType.Trap, ePointEventType.Heal, ePointEventType.Target }, types);
		Assert.Equal(UserStatus.gameInfo.PartyStatus.max.HP - 5, UserStatus.gameInfo.PartyStatus.now.HP);
		Assert.True(Run(map.gameObject.AddComponent<AppWebBattle>(), w => w.CheckContinue(false)).continueData.isContinue);

		// The continue's reply is read before the screen's gauge (an inspector prefab) is reached.
		Assert.False(QuestResumeData.CheckValid());
		Call(map, "UpdateContinue");
		Assert.True(EngineLoop.RunUntil(() => QuestResumeData.CheckValid(), 300));
		Assert.Equal(1, QuestResumeData.GetPlaceID());
		Assert.True((bool)Call(map, "CheckHP_Full"));
	}

	// The heal item's use that the server refuses (the one held was spent already): the dialog stays, its input
	// unlocked, for a cancel or the shop.
	[Fact]
	public void RefusedHealItemUseLeavesTheDialogOpen()
	{
		LogIn(17503);
		Quest_ItemUse dialog = new GameObject("ItemUse").AddComponent<Quest_ItemUse>();
		for (int use = 0; use < 2; use++)
		{
			Call(dialog, "RequestUseItem");
			Wait(dialog, "m_NetworkProcess");
		}
		Assert.False(dialog == null);
	}

	// While the map's sound (its prefab, as the map's start instantiates it) still loads its sound bundle, a
	// fight's voices are skipped like its sound effects, and the blows go ahead.
	[Fact]
	public void ExplorationFightVoicesWaitForTheSoundBundle()
	{
		GameObject prefab = EngineLoop.NewPrefab("TansakuSound");
		prefab.AddComponent<TansakuSound>();
		GameObject sound = (GameObject)UnityEngine.Object.Instantiate(prefab);
		EngineLoop.Frame();
		TansakuScreen_SeqBattle fight = new TansakuScreen_SeqBattle();
		Set(fight, "m_BattleInit", true);		// as BattleInitialize leaves it, once the models stand
		try
		{
			Assert.True(fight.SetAct_PlyrAtck(10, true, false));
			Assert.True(fight.SetAct_EnmyAtck(10, false, false));
		}
		finally { UnityEngine.Object.DestroyImmediate(sound); }
	}

	// The map's camera, made as the map's screen makes it, for a party whose main is a BD monster (the free first
	// summon, a Blue Ooze): its battle view stands back the BD battle length from the fighter.
	[Fact]
	public void ExplorationBattleCameraStandsBackTheBdLength()
	{
		int uid = LogIn(19002);
		Post("Game2/MonsterSlot/CallMonsterSlot.php", "user_id", uid, "SlotType", 300);
		Run(new GameObject("Own").AddComponent<AppWebUserOwnMonster>(), w => w.RequestMonsterList(true));
		MonsterInfo ooze = Array.Find(UserStatus.gameInfo.MonsterTbl, m => m.type == 12);
		Assert.Equal((int)eMonsterBaseType.BD, MonsterTbl.Instance.GetData(ooze.type).BaseType);
		QuestMonsterOwnID.Data.SetData(ooze.id, -1, -1, -1, -1);

		GameObject camObj = new GameObject("TansakuCamera");
		camObj.AddComponent<Camera>();
		TansakuScreen_Camera cam = camObj.AddComponent<TansakuScreen_Camera>();
		Assert.True(cam.Initialize(new[] { new AnimationClip() }, new AnimationClip[0], new AnimationClip(), new GameObject("Chara").transform));
		cam.SetBattleMode(Vector3.zero);
		EngineLoop.Frame();
		Assert.Equal(-0.7f * 6.5f, camObj.transform.position.x, 3);
	}

	// An exploration event card with its Animation (the engine's animations end at once): once its Start has taken
	// the Animation, the card's animation check reports the animation as ended, as it does for a card without one.
	[Fact]
	public void EventCardAnimationCheckReportsTheEndOnceItStopsPlaying()
	{
		GameObject obj = new GameObject("EventCard");
		obj.AddComponent<Animation>();
		Tansaku_EventCard card = obj.AddComponent<Tansaku_EventCard>();
		EngineLoop.Frame();
		try { Assert.True(card.CheckAnimEnd()); }
		finally { UnityEngine.Object.DestroyImmediate(obj); }
	}

	// A quest with no supporter (on its own map, or another), then the battle scene as the start's scene
	// index builds it, with the inspector prefabs its Start and InitConnection instantiate set before its Start
	// (its fighter's model prefab is not: the models come from asset bundles that are not in the tree). Its own
	// state machine then loads the battle's data and makes the player, and waits there for the player's model.
	static BattleMain Battle(int uid, bool homeMap = true)
	{
		LogIn(uid);
		QuestMapManage quest = QuestSelect();
		QuestMonsterOwnID.Data.Friend_A = -1;
		Join(quest, 0);
		if (!homeMap) BattleSetting.mapMotifID++;
		Application.LoadLevel("BattleMain");
		EngineLoop.Frame();
		BattleMain battle = (BattleMain)UnityEngine.Object.FindObjectOfType(typeof(BattleMain));
		battle.TutorialArrowPrefab = EngineLoop.NewPrefab("TutorialArrow").AddComponent<TutorialArrow>();
		battle.BattleMapPrefab = EngineLoop.NewPrefab("BattleMap");
		battle.BattleMapPrefab.AddComponent<BattleMap>().MapPrefabName[BattleSetting.mapMotifID] = "Map01_A";
		battle.BattleEffectPrefab = EngineLoop.NewPrefab("BattleEffect");
		battle.BattleEffectPrefab.AddComponent<BattleEffectManager>().EffectFileName = new string[0];
		battle.BattleCharaPrefab = EngineLoop.NewPrefab("BattleChara");
		battle.BattleCharaPrefab.AddComponent<BattleChara>();
		GameTestKit.Wait(() => BattleCommon.Instance.GetFgt(0) != null && BattleCommon.Instance.GetFgt(0).GetStatus() != null, 300);
		return battle;
	}

	// BattleMain's own start loads the battle's data (party, calc version) and makes the player from the
	// quest's party (its size from MonsterTbl's MonsterBaseTbl.csv); a loss goes through BattleMain's exit home.
	[Fact]
	public void BattleLoadsItsDataAndPlayerAndALossGoesHome()
	{
		BattleMain battle = Battle(18104);
		Assert.Equal((int)BattleMain.eState.Create, StateOf(battle));
		Assert.Equal(55, BattleSetting.GetBattleData(0).m_MonsterID);
		Assert.Equal(eBattleCalc.Ver1_1, BattleSetting.battleCalcVer);
		Assert.Equal(UserStatus.gameInfo.PartyStatus.max.HP, BattleCommon.Instance.GetFgt(0).GetStatus().HP);

		// The game over's end leads to Exit (no log was collected: each log entry saves the fighters'
		// inputs, which come with their models). Its update, held while the start waits, is called as its
		// FixedUpdate would. HomeMain holds the loading object until HomeRoot lets it go (it stops first): let go here.
		Set(typeof(BMApplication), "s_next_lv", "");
		ChangeState(battle, (int)BattleMain.eState.Exit);
		EngineLoop.Frame();
		Call(battle, "UpdateExit");
		try { Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "HomeMain", 600)); }
		finally { BMLoadingObj.SetEnableDestroy(true); }
	}

	// A terrain passive of the player's monster raises its attack on its own map only.
	[Theory]
	[InlineData(true, 22f)]
	[InlineData(false, 10f)]
	public void TerrainPassiveRaisesAttackOnItsHomeMap(bool home, float atk)
	{
		Battle(18110 + (home ? 1 : 0), home);
		Assert.Equal(atk, BattleCommon.Instance.GetFgt(0).GetStatus().AtkBase);
	}

	// The enemy AI's think delay (one second of frames before its first skill) counts down once per cooldown update,
	// like the skill cooldowns: half a second in, half of it is left. The AI is added to the fighter and made as
	// BattleChara.Create makes an enemy's (the enemy itself waits for the player's model); its updates run once the
	// friend attacks have ended, each a frame's step as the battle's FixedUpdate takes it.
	[Fact]
	public void EnemyThinkDelayCountsDownOncePerUpdate()
	{
		Battle(19001);
		BattleChara fgt = BattleCommon.Instance.GetFgt(0);
		BattleInputAI ai = fgt.gameObject.AddComponent<BattleInputAI>();
		ai.Create(fgt);
		BattleCommon.Instance.isEndFriendAttack = true;
		EngineLoop.Frame();
		GameDefine.Instance.TimeUpdate();
		for (int i = 0; i < GameDefine.FPS / 2; i++) ai.CoolTimeUpdate();
		Assert.InRange(Get<float>(ai, "m_AtkCoolTime"), GameDefine.FPS / 2 - 1, GameDefine.FPS / 2 + 1);
	}

	// The quest's end as the exploration map calls it. SetQuestComplete's reply names the guest
	// supporter (the sequence then waits for its sound bank, a scene object); the friend request goes to
	// that guest, and a fed food's power becomes the buddy's experience.
	[Fact]
	public void QuestClearReportsTheResultAndSendsAFriendRequestToTheGuest()
	{
		LogIn(18120);
		QuestMapManage quest = QuestSelect();
		QuestMonsterOwnID.Data.Friend_A = Array.Find(Supporters(quest), s => s.name == "Mio").info.id;
		Join(quest, 0);

		QuestClearSeq clear = new GameObject("QuestClearSeq").AddComponent<QuestClearSeq>();
		clear.Init(QuestClearSeq.Type.CallInQuestMap, null);
		Assert.True(EngineLoop.RunUntil(() => Get(clear, "m_ResultInfo") != null, 300));
		QuestCompInfo result = (QuestCompInfo)Get(clear, "m_ResultInfo");
		Assert.Equal(100, result.result.bonus_gold);
		Assert.Null(result.supporter.friend);
		Assert.Equal("Mio", result.supporter.guest.GetUserName(0));

		// Its plates are prefabs: the guest and the first plate's button press are set as Initialize and the
		// button would set them, then its Wait state sends the request.
		QuestClear_RequestFriend request = new GameObject("RequestFriend").AddComponent<QuestClear_RequestFriend>();
		Set(request, "m_Info", result.supporter.guest);
		Set(request, "m_HitBtnIdx", 0);
		ChangeState(request, 1);
		EngineLoop.RunFrames(2);
		FriendRequestSend send = request.GetComponent<FriendRequestSend>();
		Assert.True(EngineLoop.RunUntil(() => send.isEnd, 300));
		Assert.True(send.isSuccess);
		Assert.Equal(9003, Get(send, "m_ToUserID"));

		ResultCtrl ctrl = new GameObject("ResultCtrl").AddComponent<ResultCtrl>();
		Call(ctrl, "StartPraise", 4001);
		Wait(ctrl, "m_NetworkProcess");
		Assert.Equal(10, UserStatus.gameInfo.PartyStatus.buddy_exp);
	}

	// A result opened with no level-up info (the battle's reply held none): its info update still ends, so the
	// result goes on to the praise buttons.
	[Fact]
	public void ResultWithNoLevelUpInfoEndsItsInfoUpdate()
	{
		LogIn(17502);
		ResultCtrl ctrl = new GameObject("ResultCtrl").AddComponent<ResultCtrl>();
		ctrl.Open(false, null, 0);
		ctrl.StartCoroutine((System.Collections.IEnumerator)Call(ctrl, "Update_Info"));
		Wait(ctrl, "m_NetworkProcess");
	}

	// Praise for a buddy at its level cap (no experience gained, cost unchanged), shown as ResultCtrl shows
	// it (SetVal, SetOpen): the window keeps the food's comment and adds the HP the buddy recovered.
	[Fact]
	public void PraiseAtTheLevelCapKeepsTheCommentAndAddsTheRecoveredHp()
	{
		ServerFixture.NewGlobals();
		GameObject layout = Layout("Text_01");
		layout.AddComponent<Animation>();
		ResultWindow_Praise praise = new GameObject("Praise").AddComponent<ResultWindow_Praise>();
		Assert.True(praise.Initialize(layout));
		praise.SetVal(new PraiseResult { level_max = true, exp_old = 500, exp_new = 500, cost_old = 3, cost_new = 3, recv_per = 10, favorite_rank = 3 }, null, null);
		Assert.True(praise.SetOpen(false));
		EngineLoop.Frame();
		Assert.Equal(AllText.GetString(AllText.QuestFoodResultPlus) + "\n" + string.Format(AllText.GetString(AllText.QuestFoodRecoverHp), 10),
			Text(Get<GameObject>(praise, "m_Layout"), "Text_01"));
	}

	// The store review page as the area-open exit adds it while the init reply asks for a review (open_review).
	// The home button is the one Awake makes from its prefab (an inspector reference, here with no button art);
	// Awake runs in a frame: it stops later on the quest UI prefabs.
	static StoreReviewPage AddReviewPage(QuestMapManage quest)
	{
		quest.Prefab_HomeBtn = EngineLoop.NewPrefab("HomeBtn").AddComponent<CommonHomeButton>();
		quest.Prefab_HomeBtn.HomeButtonPrefab = EngineLoop.NewPrefab("MenuBtn");
		EngineLoop.NextFrame(() => Call(quest, "Awake"));
		EngineLoop.Frame();
		Call(quest, "Exit_AreaOpen");
		return quest.GetComponent<StoreReviewPage>();
	}

	// On the platform's own market the review page removes itself; on the Google Play market its dialog's
	// OK posts the review bonus, whose reply opens the store page and ends it with no retry.
	[Fact]
	public void StoreReviewRemovesItselfOnThePlatformsMarketAndSendsTheBonusOnGooglePlay()
	{
		LogIn(18340);
		StoreReviewPage page = AddReviewPage(QuestSelect());
		Assert.NotNull(page);
		EngineLoop.RunFrames(2);
		Assert.True(page == null);

		Environment.SetEnvironmentVariable("MOBAGE_MARKET", "GOOGLE_PLAY");
		try
		{
			page = AddReviewPage(QuestSelect());
			EngineLoop.RunFrames(2);
			EngineLoop.Press("OK");
			Assert.True(EngineLoop.RunUntil(() => Get(page, "m_Web") != null, 10));
			Assert.True(EngineLoop.RunUntil(() => page == null, 300));
			Assert.Equal(0, Get(page, "m_RetryCnt"));
		}
		finally { Environment.SetEnvironmentVariable("MOBAGE_MARKET", null); }
	}
}
