using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameTestKit;

// Jobs: party, equip change, storage, fusion and craft through the classes their
// screens join (the screens themselves stop on inspector references: README, "Where each job's screen stops"),
// then the rules they rest on.
[Collection("Game")]
public class StorageCraftJobTests
{
	// A fresh user logged in through AppWebLogin with every master table loaded, its gold read; with
	// monsters it also holds the chosen starter (the party's main) and ten summoned monsters.
	static GameObject LogIn(int user_id, bool monsters = false)
	{
		ServerFixture.NewGlobals();
		GameTestKit.LogIn(user_id, "Storage", monsters ? 1 : -1);
		GameObject obj = new GameObject("Test");
		if (monsters) {
			Post("Game2/MonsterSlot/CallMonsterSlot.php", "user_id", user_id, "SlotType", 200);
			Run(obj.AddComponent<AppWebUserOwnMonster>(), w => w.RequestMonsterList(true));
			Run(obj.AddComponent<AppWebQuest>(), w => w.RequestMonsterOwnIDTbl(user_id));
		}
		Run(obj.AddComponent<AppWebGameStatus>(), w => w.RequestGameStatus(user_id));
		return obj;
	}

	// The storage is entered from the home, whose menu (made as HomeRoot makes it from its inspector prefab) keeps
	// the home information it reads (HomeMenu.Info). The menu also takes the user's intro step from it: put back.
	static void VisitHome()
	{
		int intro = IntroSequence.GetSequenceNo();
		HomeMenu menu = new GameObject("HomeMenu").AddComponent<HomeMenu>();
		menu.Create(null);
		Wait(() => StateOf(menu) >= 2);		// WaitInformation(PreScene), then DispLoop
		UnityEngine.Object.Destroy(menu.gameObject);
		IntroSequence.SetSequenceNo(intro);
	}

	static void Reload(GameObject obj) { Run(obj.AddComponent<AppWebUserOwnMonster>(), w => w.RequestMonsterList(true)); }

	static MonsterInfo Own(int own_id) { return UserStatus.gameInfo.GetOwnMonsterInfoByID(own_id); }

	static int[] UserIds(ItemList list, int item_id)
	{
		return Enumerable.Range(0, list.GetListMax()).Select(list.GetItemData).Where(d => d.Base.ItemID == item_id).Select(d => d.UserData.id).ToArray();
	}

	// The party panel reads the party (AppWebQuest); with a second monster picked into the second slot, the
	// main slot's list (given its inspector prefabs) swaps the two on its dialog's Yes (CheckAndExchangeMonster)
	// and posts the party (SetPartyDataFromQuestSetting); a friend supporter is set (FriendSupporterSetter); the
	// server keeps both.
	[Fact]
	public void PartySwapAndFriendSupporterAreKept()
	{
		GameObject obj = LogIn(17201, true);
		int main = QuestMonsterOwnID.Data.Main;
		int[] others = UserStatus.gameInfo.MonsterTbl.Select(m => m.id).Where(id => id != main).ToArray();
		HomePartyUI party = new GameObject("Party").AddComponent<HomePartyUI>();
		party.Init(null, HomePartyUI.eCallScene.Home);
		party.MonsterThumnailManagerPrefab = EngineLoop.NewPrefab("MonsterThumnailManager").AddComponent<MonsterThumnailManager>();
		party.PartyUiPrefab = EngineLoop.NewPrefab("PartyUI");		// Start's UI stops next, on HomeButtonPrefab
		party.MonsterSelectPrefab = EngineLoop.NewPrefab("MonsterSelect").AddComponent<FilterMonsterSelect>();
		party.MonsterSelectPrefab.Prefab_Plate = EngineLoop.NewPrefab("Plate");
		GameObject ui = EngineLoop.NewPrefab("UI"), all = EngineLoop.NewPrefab("All"), icon = EngineLoop.NewPrefab("Icon");		// UI/All/Icon: the list's top menu
		icon.AddComponent<tk2dSprite>().transform.parent = all.transform;
		all.transform.parent = ui.transform;
		ui.transform.parent = party.MonsterSelectPrefab.transform;
		party.MonsterSelectPrefab.UI = ui;
		GameObject windows = new GameObject("WindowManage");		// the scene's dialog manager, given its window
		windows.SetActive(false);
		CommonWindow window = EngineLoop.NewPrefab("CommonWindow").AddComponent<CommonWindow>();
		window.Prefab_WindowA = EngineLoop.NewPrefab("WindowA");
		window.Prefab_WindowAPlus01 = EngineLoop.NewPrefab("WindowAPlus01");
		windows.AddComponent<WindowManage>().Prefab_CommonWindow = window;
		windows.SetActive(true);
		QuestMonsterOwnID.Clear();
		Wait(() => QuestMonsterOwnID.Data.Main == main);

		QuestMonsterOwnID.Data.Sub_A = others[0];		// as the second slot's list pick leaves it
		Call(party, "CreateMonsterSelect", 0);		// the main slot's list, as its card's tap opens it
		party.StartCoroutine((IEnumerator)Call(party, "CheckAndExchangeMonster", 0, 1, others[0]));		// others[0] tapped there
		CommonWindow dialog = WindowManage.GetInstance().GetComponent<CommonWindow>();
		dialog.enabled = false;		// its Update clears each frame the push that only a button's hit sets
		Set(dialog, "m_NowPushedBtn", 0);		// Yes, as its button's hit sets it (no touch reaches a button here)
		Wait(() => Own(others[0]).home_flag == 1);		// the swap's end closes the list, which posts the party
		FriendSupporterSetter setter = new GameObject("Setter").AddComponent<FriendSupporterSetter>();
		setter.MonsterID = others[1];
		Wait(() => setter == null);

		QuestMonsterOwnID.Clear();
		Run(obj.AddComponent<AppWebQuest>(), w => w.RequestMonsterOwnIDTbl(17201));
		Assert.Equal(new[] { others[0], main, -1 }, new[] { QuestMonsterOwnID.Data.Main, QuestMonsterOwnID.Data.Sub_A, QuestMonsterOwnID.Data.Sub_B });
		Reload(obj);
		Assert.Equal(new[] { main, others[0] }, UserStatus.gameInfo.MonsterTbl.Where(m => m.home_flag == 1).Select(m => m.id));
		Assert.Equal(others[1], UserStatus.gameInfo.GetFriendSupporterID());
	}

	// The equip manager downloads the main monster, shows the totals with a head item (its +10 HP and
	// +3 guard, and its Stout Heart skill: +10 HP and 10% of the base), and the server keeps the equip
	// until it is removed.
	[Fact]
	public void EquipHeadItemRaisesTotalsAndIsKept()
	{
		GameObject obj = LogIn(17301, true);
		EquipChangeManager mgr = obj.AddComponent<EquipChangeManager>();
		Assert.True(mgr.AllDataDownload());
		Wait(() => !mgr.isExec);
		Assert.Equal(QuestMonsterOwnID.Data.Main, mgr.selectMonster);
		UserOwnMonsterState bare = mgr.GetSelectMonsterState(false);

		mgr.SetEquipData((int)eEquipArea.Head, 100, UserIds(mgr.userItemList.data, 100)[0]);
		UserOwnMonsterState worn = mgr.GetSelectMonsterState(false);
		Assert.Equal(new[] { bare.HP + 10 + 10 + bare.HP / 10, bare.Guard + 3, bare.Attack }, new[] { worn.HP, worn.Guard, worn.Attack });
		SkillDispData gear = mgr.skillDispData.Last(s => s.m_IsBattle);		// the gear's skill comes last, with no base level
		Assert.Equal(new[] { 3, 1, 0 }, new[] { gear.m_SkillID, gear.m_LV, gear.m_BaseLV });
		Assert.True(mgr.ChangeEquip());
		Wait(() => !mgr.isExec);

		Assert.True(mgr.AllDataDownload());
		Wait(() => !mgr.isExec);
		Assert.Equal(100, mgr.selectMonsterInfo.equip.Head);
		Assert.Equal(worn.HP, mgr.GetSelectMonsterState(false).HP);
		Assert.True(mgr.userItemList.data.GetItemData(mgr.userItemList.data.GetIndex(100)).UserData.CheckFlag(UserItemData.eFlag.Equip));

		mgr.selectEquipArea = (int)eEquipArea.Head;
		Assert.True(mgr.RemoveEquip());
		Wait(() => !mgr.isExec);
		Assert.True(mgr.AllDataDownload());
		Wait(() => !mgr.isExec);
		Assert.Equal(-1, mgr.selectMonsterInfo.equip.Head);
		Assert.Equal(bare.HP, mgr.GetSelectMonsterState(false).HP);
	}

	// The storage scene's root runs from the loader (given its thumbnail manager prefab, an inspector
	// reference) and downloads the item list (CraftDataManager); then a lock (AppWebUserItem), a stack sale of
	// two leaves and the cap (the ids the stack sale picks, sold by StorageSell) and an item use
	// (AppWebStorageItem): the locked leaf stays, the gold rises by the sold items' prices, the storage count drops.
	[Fact]
	public void StorageLocksSellsAndUsesItems()
	{
		LogIn(17101);
		VisitHome();
		Application.LoadLevel("HomeStorage");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "HomeStorage", 30));
		StorageRoot storage = (StorageRoot)UnityEngine.Object.FindObjectOfType(typeof(StorageRoot));
		storage.MonsterThumnailManagerPrefab = EngineLoop.NewPrefab("MonsterThumnailManager").AddComponent<MonsterThumnailManager>();
		Wait(() => Get(storage, "m_CraftDataMgr") != null && !Get<CraftDataManager>(storage, "m_CraftDataMgr").isExec);
		CraftDataManager mgr = Get<CraftDataManager>(storage, "m_CraftDataMgr");		// it stops next on TopMenuButtonPrefab
		GameObject root = storage.gameObject;
		int[] leaves = UserIds(mgr.userItemList, 1500);
		Assert.Equal(2, leaves.Length);
		Run(root.AddComponent<AppWebUserItem>(), w => w.RequestItemLock(leaves[0], true));
		Assert.True(mgr.StartUserItemDL());
		Wait(() => !mgr.isExec);

		int[] sell = mgr.userItemList.GetUserItemIDListFromItemID(1500, 2).Concat(UserIds(mgr.userItemList, 100)).ToArray();
		StorageSell seller = root.AddComponent<StorageSell>();
		seller.DispConfirm = false;
		seller.ReqStart(new StorageSell.Data { type = StorageSell.eType.Item, item_name = "", price = 0, sell_data_id = sell });
		Wait(() => seller.IsEnd());
		Assert.Equal(StorageSell.Result.Success, seller.result);
		Assert.Equal(1000 + 10 + 50, UserStatus.gameInfo.Gold);
		ItemList after = seller.craftDataMgr.userItemList;
		Assert.Equal(new[] { leaves[0] }, UserIds(after, 1500));
		Assert.True(after.GetItemDataFromUserItemID(leaves[0]).UserData.CheckFlag(UserItemData.eFlag.ItemLock));
		Assert.Empty(UserIds(after, 100));
		Assert.Equal(3, HomeMenu.Info.item_num);		// leaf, hide, stone: drinks and food take no room

		AppWebStorageItem use = Run(root.AddComponent<AppWebStorageItem>(), w => w.RequestUseItem(UserIds(after, 3300)[0]));
		Assert.Equal("Stamina Drink was used.", use.UseMessage);
	}

	// Storage list (given its row prefab, an inspector reference): the kit ticked with select-all in the kit tab is
	// not carried over to the monster tab, though the user owns as many monsters (the starter) as kits.
	[Fact]
	public void StorageMonsterTabStartsUntickedAfterTickedKits()
	{
		GameObject obj = LogIn(19101);
		Post("Game2/Home/SetIntroSelectMonster.php", "user_id", 19101, "select_idx", 0);
		Reload(obj);
		CraftDataManager mgr = obj.AddComponent<CraftDataManager>();
		Assert.True(mgr.StartUserItemDL());
		Wait(() => !mgr.isExec);
		StorageSelectContainers list = obj.AddComponent<StorageSelectContainers>();
		GameObject row = Layout("Btn_Green/Btn_Push", "Btn_Green2/Btn_Push", "Check_Box/Btn_Push", "Check_Mark", "Btn_Key/Btn_Push", "Icon_Item");
		list.Init(row, null, mgr.userItemList, new GameObject("GUICamera").AddComponent<Camera>(), 0.0f);

		list.SetCategory((int)StorageRoot.eCategory.Kit);
		list.SelectAll();
		Assert.Equal(new[] { true }, list.SelectFlags);
		list.SetCategory((int)StorageRoot.eCategory.Monster);
		Assert.Equal(new[] { false }, list.SelectFlags);
		UnityEngine.Object.Destroy(obj);
	}

	// Storage skill book: the forget book, sent as StorageRoot sends it with the skill chosen to forget, takes that
	// skill from the monster.
	[Fact]
	public void ForgetBookTakesTheChosenSkill()
	{
		GameObject obj = LogIn(17601, true);
		int main = QuestMonsterOwnID.Data.Main, skill = Own(main).passive_btl[0].SkillID;
		CraftDataManager mgr = obj.AddComponent<CraftDataManager>();
		Assert.True(mgr.StartUserItemDL());
		Wait(() => !mgr.isExec);
		Run(obj.AddComponent<AppWebStorageItem>(), w => w.RequestUseSkillbook(UserIds(mgr.userItemList, 3700)[0], main, 1, skill));
		Reload(obj);
		Assert.DoesNotContain(Own(main).passive_btl, s => s.SkillID == skill);
	}

	// Storage monsters: a sale of three monsters keeps the locked one and pays the table price of the others;
	// a monster the storage assigns to the home (StorageHomeAsign) comes back with its home flag.
	[Fact]
	public void StorageSellsUnlockedMonstersAndAssignsOneHome()
	{
		GameObject obj = LogIn(17102, true);
		VisitHome();
		MonsterInfo[] spare = UserStatus.gameInfo.MonsterTbl.Where(m => m.home_flag == 0).ToArray();
		Run(obj.AddComponent<AppWebUserOwnMonster>(), w => w.RequestMonsterLock(spare[0].id, true));
		Reload(obj);

		StorageSell seller = obj.AddComponent<StorageSell>();
		seller.DispConfirm = false;
		seller.ReqStart(new StorageSell.Data { type = StorageSell.eType.Monster, item_name = "", price = 0, sell_data_id = spare.Take(3).Select(m => m.id).ToArray() });
		Wait(() => seller.IsEnd());
		Assert.Equal(1000 + MonsterTbl.Instance.GetData(spare[1].type).SalePrice + MonsterTbl.Instance.GetData(spare[2].type).SalePrice, UserStatus.gameInfo.Gold);
		Assert.NotNull(Own(spare[0].id));
		Assert.Null(Own(spare[1].id));

		StorageHomeAsign asign = obj.AddComponent<StorageHomeAsign>();
		asign.ReqStart(Own(spare[3].id), MonsterTbl.Instance.GetData(spare[3].type));
		Wait(() => asign.GetResult() == StorageHomeAsign.Result.Asign);
		Assert.Equal(1, Own(spare[3].id).home_flag);
	}

	// Storage monster status: opened from the storage list on its third monster (given the equip screen, a scene
	// object, and its button prefabs, inspector references), it shows the sell button and the page arrows with
	// that monster's place in the list.
	[Fact]
	public void MonsterStatusShowsTheSellButtonAndThePage()
	{
		LogIn(17610, true);
		EquipChangeMain equip = new GameObject("EquipChangeMain").AddComponent<EquipChangeMain>();
		equip.Manager = equip.gameObject.AddComponent<EquipChangeManager>();
		StorageMonsterStatus status = new GameObject("MonsterStatus").AddComponent<StorageMonsterStatus>();
		status.ButtonPrefab = Layout("Btn02/Btn_Push", "Btn02/Text_Btn");
		status.ArrowPrefab = Layout("Text_Page", "Main_arrowL01/Btn_Push", "Main_arrowR01/Btn_Push");
		MonsterInfo[] list = UserStatus.gameInfo.MonsterTbl.ToArray();
		status.Create(new GameObject("GUICamera").AddComponent<Camera>(), list[2].id, list, sell => { });
		Assert.Equal("3/" + list.Length, Text(Get<GameObject>(status, "m_ArrowObj"), "Text_Page"));
		Assert.Equal(AllText.GetString(AllText.CommonSell), Text(Get<GameObject>(status, "m_ButtonObj"), "Text_Btn"));
	}

	// The fusion manager reads the fusion parameters, feeds two commons (as the rarity-C tab lists
	// them) into the main monster, then one more into its level cap; the results show the level (and the
	// added cap) before and after, the gold FusionMain reckons (100 a common) is paid, the server keeps them.
	[Fact]
	public void FusionFeedsCommonsIntoTheBase()
	{
		GameObject obj = LogIn(17401, true);
		FusionDataManager mgr = obj.AddComponent<FusionDataManager>();
		Assert.True(mgr.StartUserItemDL());
		Wait(() => !mgr.isExec);
		Assert.True(mgr.StartRequestMonsterFusionParam());
		Wait(() => !mgr.isExec);
		Assert.Equal(5, mgr.MonsterFusionParam.MaxFusionNum);

		int base_id = QuestMonsterOwnID.Data.Main;
		int[] feeds = FusionSorter.CheckCategory(UserStatus.gameInfo.MonsterTbl, FusionMonsterGousei.eCategory.RarityC).Select(m => m.id).Where(id => id != base_id).ToArray();
		Assert.True(mgr.StartRequestFusionExpUp(base_id, feeds.Take(2).ToArray(), mgr.MonsterFusionParam.ID, mgr.MonsterFusionParam.Version));
		Wait(() => !mgr.isExec);
		Assert.True(mgr.FusionExpUpResult.Success);
		Assert.Equal(new[] { 1, 3 }, new[] { mgr.FusionExpUpResult.Level, mgr.FusionExpUpResult.LevelUp });

		Assert.True(mgr.StartRequestFusionMaxLevelUp(base_id, feeds[2], mgr.MonsterFusionParam.ID, mgr.MonsterFusionParam.Version));
		Wait(() => !mgr.isExec);
		Assert.Equal(new[] { 0, 1 }, new[] { mgr.FusionMaxLevelUpResult.MaxLevel, mgr.FusionMaxLevelUpResult.MaxLevelUp });
		Assert.True(mgr.StartUserItemDL());
		Wait(() => !mgr.isExec);
		Assert.Equal(new[] { 3, 21 }, new[] { Own(base_id).level, Own(base_id).MaxLV });
		Assert.Equal(1000 - 300, UserStatus.gameInfo.Gold);
		Assert.All(feeds.Take(3), id => Assert.Null(Own(id)));
	}

	// Fusion limit break: the fusion scene's root, given its inspector references up to its top menu, stops in its
	// download on the blank sound bundle; with the fusion parameters its manager reads, the top menu's limit
	// break lists as bases the fresh monsters that have a feed of their base type and model (all but type 35):
	// the ceiling each comes with (FusionMaxLV, the table's MaxLV plus MaxLevelUpCap) is above its max level.
	[Fact]
	public void LimitBreakListsFreshMonstersAsBases()
	{
		const int TopMenu = 2, SelectMaxLevelUpBase = 7;		// FusionMain's states
		LogIn(17402, true);
		Application.LoadLevel("FusionMain");
		EngineLoop.Frame();
		FusionMain fusion = (FusionMain)UnityEngine.Object.FindObjectOfType(typeof(FusionMain));
		fusion.GUICamera = new GameObject("GUICamera").AddComponent<Camera>();
		fusion.GUICamera.gameObject.AddComponent<AudioListener>();
		fusion.Fader = fusion.gameObject.AddComponent<CameraFader>();
		fusion.MonsterThumnailManagerPrefab = EngineLoop.NewPrefab("MonsterThumnailManager").AddComponent<MonsterThumnailManager>();
		FusionTopMenu top = EngineLoop.NewPrefab("TopMenu").AddComponent<FusionTopMenu>();
		top.TopMenuBasePrefab = EngineLoop.NewPrefab("TopMenuBase");
		top.TopMenuButtonPrefab = EngineLoop.NewPrefab("TopMenuButton");
		fusion.TopMenuButtonPrefab = top.gameObject;
		Call(fusion, "Awake");		// again, given them
		FusionDataManager mgr = Get<FusionDataManager>(fusion, "Manager");
		Assert.True(mgr.StartRequestMonsterFusionParam());		// the parameters its download reads next
		Wait(() => !mgr.isExec);

		ChangeState(fusion, TopMenu);		// as the download's end would; it stops after the top menu, on its window
		Wait(() => StateOf(fusion) == TopMenu);
		ChangeState(fusion, SelectMaxLevelUpBase);		// as the top menu's limit-break button does
		Wait(() => StateOf(fusion) == SelectMaxLevelUpBase);		// the list is made, then it stops on MonsterSelectPrefab
		MonsterInfo[] bases = Get<MonsterInfo[]>(fusion, "m_MaxLevelUpMonsterList");
		Assert.Equal(UserStatus.gameInfo.MonsterTbl.Where(m => m.type != 35).Select(m => m.id), bases.Select(m => m.id));
	}

	// The craft scene's manager (NewCraftMain.manager) reads the craft list, starts the claw (its gold
	// is paid; no timer yet), adds three materials the material list checks: their points make the base at
	// the second (Result 1), each costs MatAddGold, and the timer runs; then it cancels.
	[Fact]
	public void CraftStartsTakesMaterialsAndCancels()
	{
		LogIn(17501);
		Application.LoadLevel("CraftMain");
		EngineLoop.RunFrames(2);
		CraftDataManager mgr = NewCraftMain.manager;
		Assert.True(mgr.StartUserItemDL());
		Wait(() => !mgr.isExec);
		Assert.True(mgr.StartCraftEquipDL());
		Wait(() => !mgr.isExec);
		Assert.Equal(-1, mgr.IsNowCraft());
		Assert.Equal(new[] { 100, 101, 102 }, Enumerable.Range(0, mgr.craftItemList.GetListMax()).Select(i => mgr.craftItemList.GetItemData(i).Base.ItemID));

		Assert.True(mgr.StartEntryEquipItem(ItemTbl.GetData(101).Equip.Base.EquipID));
		Wait(() => !mgr.isExec);
		Assert.Equal((int)AppWebCraft.eCraftStart.OK, mgr.lastEntryEqip);
		Assert.Equal(101, mgr.IsNowCraft());
		Assert.Equal(900, UserStatus.gameInfo.Gold);
		Assert.False(mgr.craftTimeData.isEnable);

		ItemContainerDataList list = new ItemContainerDataList();
		list.CreateList(mgr.userItemList);
		Assert.Equal(new[] { ItemContainerData.eType.Leaf, ItemContainerData.eType.Leaf, ItemContainerData.eType.Skin, ItemContainerData.eType.Stone }, list.listData.Select(d => d.Type));
		list.AllAdd(true, ItemContainerData.eType.Leaf);
		list.listData[2].Check = true;
		list.GenAddList(-1);
		Assert.True(mgr.StartEquipAddMaterialArray(list.GetAddItemIDArray()));
		Wait(() => !mgr.isExec);
		Assert.Equal(new[] { 0, 1, 1 }, mgr.addMaterialResult.Select(r => r.Result));
		Assert.Equal(new[] { 1, 1, 1 }, mgr.addMaterialResult.Select(r => r.AddNum));
		Assert.True(mgr.StartCraftEquipDL());
		Wait(() => !mgr.isExec);
		Assert.Equal(new[] { 3, 1, 0 }, new[] { mgr.GetNowCraftData().Mat1, mgr.GetNowCraftData().Mat2, mgr.GetNowCraftData().Mat3 });
		Assert.Equal(900 - 30, UserStatus.gameInfo.Gold);
		Assert.InRange(mgr.craftTimeData.CountTimer.GetRemainingTime(), 590, 600);

		Assert.True(mgr.RequestCraftCancel());
		Wait(() => !mgr.isExec);
		Assert.True(mgr.StartCraftEquipDL());
		Wait(() => !mgr.isExec);
		Assert.Equal(-1, mgr.IsNowCraft());
	}

	// Craft skill list: the craft screen's skill list (its ShowSkill button) of the head item, which has a battle
	// skill and no adventure skill, lists that skill, Stout Heart.
	[Fact]
	public void CraftSkillListShowsTheItemsBattleSkill()
	{
		LogIn(17250);
		CraftSkillListWindow window = new GameObject("SkillList").AddComponent<CraftSkillListWindow>();
		SkillDispData skill = Assert.Single((SkillDispData[])Call(window, "CalcSkillDispData", null, ItemTbl.GetData(100)));
		Assert.Equal(new[] { 3, 1 }, new[] { skill.m_SkillID, skill.m_LV });
	}

	// The force complete of a running craft timer shows its coin cost and is a purchase: the bank answers
	// unpaid, so the craft runs on; only the test's own paid setting completes it.
	[Fact]
	public void CraftForceCompleteNeedsPayment()
	{
		GameObject obj = LogIn(17502);
		MobageAuth.login(null, null);		// signed in on the platform, so the purchase reaches the bank
		CraftDataManager mgr = obj.AddComponent<CraftDataManager>();
		Assert.True(mgr.StartUserItemDL());
		Wait(() => !mgr.isExec);
		Assert.True(mgr.StartEntryEquipItem(ItemTbl.GetData(100).Equip.Base.EquipID));
		Wait(() => !mgr.isExec);
		Assert.True(mgr.StartEquipAddMaterialArray(UserIds(mgr.userItemList, 1500).Select(id => new AddMaterialData { isItem = 1, ID = id }).ToArray()));
		Wait(() => !mgr.isExec);		// two leaves make the base: the timer runs
		Assert.True(mgr.StartCraftEquipDL());
		Wait(() => !mgr.isExec);
		Assert.Equal(100, mgr.craftTimeData.ForceCompleteCost);

		Assert.True(mgr.RequestForceComplete());
		Wait(() => !mgr.isExec);
		Assert.Equal((int)AppWebCraft.eForceComplete.ForceCompleteNG, mgr.forceComplete);
		Assert.True(mgr.StartCraftEquipDL());
		Wait(() => !mgr.isExec);
		Assert.Equal(100, mgr.IsNowCraft());
		Assert.True(mgr.craftTimeData.CountTimer.GetRemainingTime() > 0);

		Func<string, bool> paid = GameServer.Server.IsPaidTransaction;
		try {
			MobageBankStandIn.TestPaid = true;
			GameServer.Server.IsPaidTransaction = id => true;
			Assert.True(mgr.RequestForceComplete());
			Wait(() => !mgr.isExec);
		} finally {
			MobageBankStandIn.TestPaid = false;
			GameServer.Server.IsPaidTransaction = paid;
		}
		Assert.Equal((int)AppWebCraft.eForceComplete.ForceCompleteOK, mgr.forceComplete);
		Assert.True(mgr.StartCraftEquipDL());
		Wait(() => !mgr.isExec);
		Assert.Equal(-1, mgr.IsNowCraft());
		Assert.True(mgr.CheckCraftDone(100));
	}

	// FusionSorter.SortByMonsterLevel: higher levels first, equal levels in their first order (a long list
	// too, where the sort itself is not stable).
	[Theory]
	[InlineData(new[] { 3, 5, 3 })]
	[InlineData(new[] { 3, 5, 3, 5, 3, 5, 3, 5, 3, 5, 3, 5, 3, 5, 3, 5, 3, 5, 3, 5, 1, 9 })]
	public void FusionSortPutsHigherLevelsFirstKeepingTies(int[] levels)
	{
		MonsterInfo[] infos = levels.Select((lv, i) => new MonsterInfo { id = i, level = lv }).ToArray();
		int[] expected = Enumerable.Range(0, levels.Length).OrderByDescending(i => levels[i]).ToArray();
		Assert.Equal(expected, FusionSorter.SortByMonsterLevel(infos).Select(m => m.id));
	}

	// The storage lists and filters read the item and monster tables: monsters sort home ones first, then
	// by rarity down and type up (MonsterComparer); other items by item id (OtherItemComparer); each item
	// falls in the sub-category of its kind (StorageRoot's tables) and only kits and materials take room.
	[Fact]
	public void StorageSortsAndFiltersByTheTables()
	{
		LogIn(17103, true);
		StorageItemContainer.Data[] mons = UserStatus.gameInfo.MonsterTbl.Select(m => {
			StorageItemContainer.Data d = new StorageItemContainer.Data();
			d.CreateMonsterData(m.id, m.is_lock != 0, m.home_flag != 0, "", "", "", StorageItemContainer.eIcon.Monster_WV);
			return d;
		}).ToArray();
		Array.Sort(mons, new MonsterComparer());
		Assert.Equal(new[] { 55, 77, 77, 20, 20, 12, 12, 0, 0, 35, 54 }, mons.Select(d => d.MonsType));

		StorageItemContainer.Data[] other = new[] { 3700, 3050, 3300, 3200 }.Select(id => {
			StorageItemContainer.Data d = new StorageItemContainer.Data();
			d.CreateUseItemData(id, "", "", "", StorageItemContainer.eIcon.Item, 1, ItemTbl.GetData(id));
			return d;
		}).ToArray();
		Array.Sort(other, new OtherItemComparer());
		Assert.Equal(new[] { 3050, 3200, 3300, 3700 }, other.Select(d => d.DataID));

		// item id, its category, the sub-category row of its kind (field the storage list filters on), takes room
		var cases = new (int id, StorageRoot.eCategory cat, int sub, Func<ItemData, int> kind, bool room)[] {
			(100, StorageRoot.eCategory.Kit, (int)StorageRoot.eKitSubCategory.Head, d => d.Equip.Base.EquipArea, true),
			(2500, StorageRoot.eCategory.MaterialItem, (int)StorageRoot.eMaterialItemSubCategory.Leather, d => d.Material.type, true),
			(4001, StorageRoot.eCategory.Food, (int)StorageRoot.eFoodSubCategory.Fruit, d => d.Food.FoodType, false),
			(4002, StorageRoot.eCategory.Food, (int)StorageRoot.eFoodSubCategory.Meat, d => d.Food.FoodType, false),
			(3300, StorageRoot.eCategory.Item, (int)StorageRoot.eItemSubCategory.Other, d => d.Other.Type, false),
			(3700, StorageRoot.eCategory.Item, (int)StorageRoot.eItemSubCategory.SkillBook, d => d.Other.Type, false),
			(3330, StorageRoot.eCategory.Item, (int)StorageRoot.eItemSubCategory.SummonTicket, d => d.Other.Type, false),
		};
		foreach (var c in cases) {
			ItemData d = ItemTbl.GetData(c.id);
			Assert.Equal(StorageRoot.ConvCategoryItemType(c.cat), d.Base.ItemType);
			int[] subs = Enumerable.Range(1, StorageRoot.GetSubCategoryNum(c.cat) - 1).Where(s => StorageRoot.IsCategorizedType(c.cat, s, c.kind(d))).ToArray();
			Assert.Equal(new[] { c.sub }, subs);
			Assert.Equal(c.room, StorageUtil.IsStorageSizeItem(d));
		}
	}

	// A finished craft's timer shows zero, whatever time the server reported left.
	[Theory]
	[InlineData(3725, 1, "00:00:00", "00:00")]
	public void CraftTimerShowsTheTimeLeft(int remaining, int complete, string hhmmss, string mmss)
	{
		CraftTimeData time = new CraftTimeData { Enable = 1, Complete = complete, RemainingTime = remaining };
		time.CreateTimer();
		Assert.Equal(hhmmss, time.CountTimer.GetRemainingTime_HHMMSS());
		Assert.Equal(mmss, time.CountTimer.GetRemainingTime_MMSS());
	}
}
