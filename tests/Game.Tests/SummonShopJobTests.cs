using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameTestKit;

// Jobs: monster summon, item shop and item exchange. Each screen's root is made by the host's
// loader and stops on an inspector reference (README, "Where each job's screen stops"); the tests go on through
// the screen's own state functions and managers against the server stand-in.
[Collection("Game")]
public class SummonShopJobTests
{
	// A state entered as the screen's input would lead to it (its init runs, then its exec each frame).
	static void Enter(StateBehaviour sb, int state) { Call(sb, "InitStateMachine", state); }

	// MonsterSlotSelect's states, by number.
	const int SelectSummon = 2, SendData = 3;

	// A user logged in (login.php) and signed in to the platform, as the login scene leaves them.
	static List<string> LogIn(int user_id)
	{
		ServerFixture.NewGlobals();
		SignIn(user_id);
		GameTestKit.LogIn(user_id, "Summoner");
		List<string> loaded = new List<string>();
		Action<string> loader = EngineLoop.SceneLoader;
		EngineLoop.SceneLoader = scene => { loaded.Add(scene); loader(scene); };
		return loaded;
	}

	static T Load<T>(string scene) where T : Component
	{
		BMApplication.LoadLevel(scene);
		EngineLoop.Frame();
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	static int Owned(int item_id)
	{
		AppWebUserItem items = Run(new GameObject("Items").AddComponent<AppWebUserItem>(), w => w.GetUserItem());
		return UserItemData.GetItemNum(items.itemList, item_id);
	}

	// The summon select screen given the magician its scene holds (an inspector reference, set before the Awake that
	// then adds the manager): its Download state downloads the summon data, then SelectSummon stops on its UI prefab.
	static MonsterSlotSelect SelectScreen(out MonsterLotManager mgr)
	{
		MonsterSlotSelect sel = Load<MonsterSlotSelect>("MonsterSlotSelect");
		GameObject model = EngineLoop.NewPrefab("MagicianModel");
		model.AddComponent<Animation>();
		sel.MagicianObj = new GameObject("Magician").AddComponent<Magician>();
		sel.MagicianObj.ModelList = new[] { model };
		sel.MagicianObj.AnimList = new AnimationClip[0];
		sel.MagicianObj.AnimNameList = new string[0];
		EngineLoop.NextFrame(() => Call(sel, "Awake"));		// in a frame: it stops later on TutorialArrowPrefab
		EngineLoop.Frame();
		MonsterLotManager m = mgr = (MonsterLotManager)Get(sel, "m_Manager");
		Wait(() => StateOf(sel) == SelectSummon && !m.isExec);
		return sel;
	}

	// The summon select screen downloads the summons, the normal summon (10 summon points) is drawn, and
	// the select screen opens MonsterSlotMain, whose reload shows the monster in storage and "one more" possible.
	[Fact]
	public void FreeSummonPutsAMonsterIntoStorage()
	{
		LogIn(18101);
		MonsterSlotSelect sel = SelectScreen(out MonsterLotManager mgr);
		LotTblData normal = MonsterLotManager.lotTbl.GetNormalSummon();
		Assert.Equal(0, normal.CostType);
		Assert.Equal(100, UserStatus.gameInfo.SummonPoint);
		int stored = MonsterLotManager.itemNum;

		MonsterLotManager.selectType = normal.ID;	// ConfirmSummon, then Yes: SendData
		ChangeState(sel, SendData);
		Wait(() => Application.loadedLevelName == "MonsterSlotMain");

		MonsterSlotMain main = (MonsterSlotMain)UnityEngine.Object.FindObjectOfType(typeof(MonsterSlotMain));
		EngineLoop.Frame();
		Wait(() => !main.m_IsReloadData);
		MonsterLotData lot = (MonsterLotData)Get(main, "m_LotData");
		Assert.True(lot.isMonster);
		Assert.Equal(lot.ID, lot.MonsterData.type);
		Assert.Equal(stored + 1, MonsterLotManager.itemNum);
		Assert.Equal(90, UserStatus.gameInfo.SummonPoint);
		Assert.True(((MonsterLotManager)Get(main, "m_Manager")).CanLot(normal.ID));
		Run(main.gameObject.AddComponent<AppWebUserOwnMonster>(), w => w.RequestMonsterList(true));
		Assert.Equal(lot.ID, UserStatus.gameInfo.GetOwnMonsterInfoByID(lot.MonsterData.own_id).type);
	}

	// Paid draws (the coin summon and the coin box) go through MobagePurchase to the bank, which does not pay:
	// the draw ends as PLATFORM_ERR, the select screen reloads itself, and nothing is spent or given.
	[Theory]
	[InlineData(1)]
	[InlineData(1000)]
	public void PaidSummonEndsUnpaid(int summon)
	{
		List<string> loaded = LogIn(18102 + summon);
		MonsterSlotSelect sel = SelectScreen(out MonsterLotManager mgr);
		int stored = MonsterLotManager.itemNum;
		Assert.True(mgr.CanLot(summon));

		MonsterLotManager.selectType = summon;
		loaded.Clear();
		ChangeState(sel, SendData);
		Wait(() => StateOf(sel) == SendData && !mgr.isExec);
		Assert.Equal(MonsterLotManager.PLATFORM_ERR, MonsterLotManager.monsterLotData.ID);
		Assert.Equal(MobagePurchase.Error.BankCancel, Get(sel.GetComponent<MobagePurchase>(), "m_Error"));
		Wait(() => loaded.Count > 0);
		Assert.Equal(new[] { "MonsterSlotSelect" }, loaded);

		mgr = ((MonsterSlotSelect)UnityEngine.Object.FindObjectOfType(typeof(MonsterSlotSelect))).gameObject.AddComponent<MonsterLotManager>();
		mgr.UserStateUpdate();
		Wait(() => !mgr.isExec);
		Assert.Equal(stored, MonsterLotManager.itemNum);
		Assert.Equal(100, UserStatus.gameInfo.SummonPoint);
	}

	// The ticket box: a draw takes the box's next prize for a ticket, so one fewer is left; with no ticket left
	// it cannot be drawn, and a reset fills the box again and uses up one reset.
	[Fact]
	public void TicketBoxDrawTakesThePrizeAndResetRefillsTheBox()
	{
		LogIn(18111);
		AppWeb gift = new GameObject("Gift").AddComponent<AppWeb>();
		gift.CodePath = "Game2/Present/ReceivePresentAll.php";
		gift.SetWWWForm(new WWWForm());
		Run(gift, w => w.ExecRequest(null, null, true));		// the welcome present holds one summon ticket
		MonsterLotManager mgr = new GameObject("Lot").AddComponent<MonsterLotManager>();
		mgr.RequestDownload();
		Wait(() => !mgr.isExec);
		LotBoxSummon box = MonsterLotManager.lotBoxSummon_Ticket;
		Assert.Equal(new[] { 5, 2 }, new[] { box.GetRemainNum(), box.GetResetNum() });
		Assert.True(mgr.CanLot(1100));
		Assert.False(mgr.CanLot(1101));		// three tickets a draw

		MonsterLotManager.selectType = 1100;
		mgr.RequestSendData();
		Wait(() => !mgr.isExec);
		MonsterLotData lot = MonsterLotManager.monsterLotDataArr.Single();
		Assert.True(lot.isMonster);
		Assert.Equal(35, lot.ID);
		Assert.Equal(35, lot.MonsterData.type);

		mgr.RequestDownload();
		Wait(() => !mgr.isExec);
		Assert.Equal(4, MonsterLotManager.lotBoxSummon_Ticket.GetRemainNum());
		Assert.False(mgr.CanLot(1100));

		mgr.RequestBoxSummonReset(MonsterLotManager.lotBoxSummon_Ticket.GetBoxSummonData(0));
		Wait(() => !mgr.isExec);
		mgr.RequestDownload();
		Wait(() => !mgr.isExec);
		Assert.Equal(new[] { 5, 1 }, new[] { MonsterLotManager.lotBoxSummon_Ticket.GetRemainNum(), MonsterLotManager.lotBoxSummon_Ticket.GetResetNum() });
	}

	// CanLot, which the select screen's and the result screen's summon buttons rest on: summon points must
	// cover the cost, a coin summon is left to the bank, tickets must cover CostNum, a box must hold SummonNum.
	[Theory]
	[InlineData(0, 10, 5, true)]
	[InlineData(0, 9, 5, false)]
	[InlineData(1, 0, 5, true)]
	[InlineData(2, 100, 5, false)]
	[InlineData(1001, 0, 3, true)]
	[InlineData(1001, 0, 2, false)]
	public void WhichSummonCanBeDrawn(int summon, int points, int boxRemain, bool canLot)
	{
		LogIn(18120);
		MonsterLotManager mgr = new GameObject("Lot").AddComponent<MonsterLotManager>();
		mgr.RequestDownload();
		Wait(() => !mgr.isExec);
		UserStatus.BeginEdit();
		UserStatus.gameInfo.SummonPoint = points;
		UserStatus.EndEdit();
		LotBoxSummon box = MonsterLotManager.lotBoxSummon;
		box.SetData(new[] { box.GetBoxSummonData(0), box.GetBoxSummonData(1) }, box.GetBoxSummonPeriod(), boxRemain, box.GetResetNum());
		Assert.Equal(canLot, mgr.CanLot(summon));
	}

	// The summon table: which entry each button draws, and the confirm text each cost type makes.
	[Fact]
	public void LotTableNamesTheSummonsAndTheirConfirmText()
	{
		LogIn(18121);
		MonsterLotManager mgr = new GameObject("Lot").AddComponent<MonsterLotManager>();
		mgr.RequestDownload();
		Wait(() => !mgr.isExec);
		LotTbl tbl = MonsterLotManager.lotTbl;
		Assert.Equal(new[] { 0, 200, 1, 100 }, new[] { tbl.GetNormalSummon().ID, tbl.GetNormalComboSummon().ID, tbl.GetSplSummon().ID, tbl.GetSplComboSummon().ID });
		Assert.Equal(new[] { 2 }, tbl.GetTicketSummon().Select(d => d.ID));
		Assert.True(LotTbl.IsBoxSummonTbl(1000) && !LotTbl.IsBoxSummonTbl(999));
		MonsterLotManager.isIntro = true;
		Assert.Equal(300, tbl.GetNormalSummon().ID);
		MonsterLotManager.isIntro = false;

		Assert.Equal("Use 10 summon points?", tbl.SearchData(0).GetMes());
		Assert.Equal("Use 300 " + AllText.GetString(AllText.CommonSummonMC) + "?", tbl.SearchData(1).GetMes());
		Assert.Equal("Use Summon Ticket x3?", tbl.SearchData(1101).GetMes());
	}

	// The shop's root downloads the catalogue (the Special tab asked for is taken once); a purchase from it
	// goes through MobagePurchase to the bank, which does not pay: the screen goes back to the list and the
	// user's item list holds none of the bought items.
	[Fact]
	public void ShopScreenPurchaseEndsUnpaidAndGrantsNothing()
	{
		LogIn(18131);
		ShopContentsTbl.SetContentsTbl(null);
		ItemShop.openCategory = ItemShop.Category.Special;
		ItemShop shop = Load<ItemShop>("ItemShop");
		Wait(() => ShopContentsTbl.tbl != null);
		EngineLoop.Frame();
		Assert.Equal(ItemShop.Category.Regular, ItemShop.openCategory);
		ShopContents tickets = ShopContentsTbl.tbl.Single(c => c.category == (int)ItemShop.Category.Special);
		Assert.Equal(200, ShopContentsTbl.storageMax);
		int owned = Owned(3330);

		Set(shop, "m_BuyItemID", tickets.id);		// the info window's decide
		Set(shop, "m_BuyNum", 1);
		Enter(shop, 5);		// Buy
		Wait(() => StateOf(shop) != 5);
		Assert.Equal(2, StateOf(shop));		// SelectContents: no purchase error dialog, no confirm
		Assert.Equal(MobagePurchase.Error.BankCancel, Get(shop.GetComponent<MobagePurchase>(), "m_Error"));
		Assert.Equal(owned, Owned(3330));
	}

	// Only when a test has the bank and the server take the payment does the purchase go through: the screen
	// goes on to its confirm and the items are the user's.
	[Fact]
	public void ShopPurchasePaidByTheTestGrantsTheItems()
	{
		LogIn(18132);
		ShopContentsTbl.SetContentsTbl(null);
		ItemShop shop = Load<ItemShop>("ItemShop");
		Wait(() => ShopContentsTbl.tbl != null);
		int owned = Owned(3330);
		MobageBankStandIn.TestPaid = true;
		GameServer.Server.IsPaidTransaction = id => id.StartsWith("T");
		try
		{
			Set(shop, "m_BuyItemID", 3);
			Set(shop, "m_BuyNum", 1);
			Enter(shop, 5);
			Wait(() => StateOf(shop) != 5);
		}
		finally
		{
			MobageBankStandIn.TestPaid = false;
			GameServer.Server.IsPaidTransaction = id => false;
		}
		Assert.Equal(6, StateOf(shop));		// BuyConfirm
		Assert.Equal(owned + 5, Owned(3330));
	}

	// The purchase error rules the shop and the summon screen share: codes from -100 down are purchase errors
	// (from server version 30 on), and the message of one names the platform's coin and the code.
	[Theory]
	[InlineData(-100, 33, true)]
	[InlineData(-99, 33, false)]
	[InlineData(-100, 29, false)]
	public void PurchaseErrorCodes(int code, int serverVersion, bool isError)
	{
		ServerFixture.NewGlobals().m_ServerVersion = serverVersion;
		Assert.Equal(isError, MobagePurchase.IsPurchaseError(code));
		if (!isError) return;
		string coin = AllText.GetString(AllText.CommonSummonMC);
		string message = MobagePurchase.GetPurchaseErrorMsg(code);
		Assert.Contains(coin, message);
		Assert.EndsWith("：-100", message);
		Assert.Equal(coin + "/" + coin, CoinTextConv.ConvertForPlatform(AllText.GetString(AllText.CommonSummonBC) + "/" + AllText.GetString(AllText.CommonSummonBC2)));
	}

	// The exchange screen's root, given the camera fader its scene holds, has run Init: the event, the item
	// list and the game status are loaded.
	static ItemExchangeMain ExchangeScreen(int user_id)
	{
		LogIn(user_id);
		ItemExchangeMain ex = Load<ItemExchangeMain>("ItemExchangeMain");
		ex.camFader = ex.gameObject.AddComponent<CameraFader>();
		Wait(() => (int)Get(ex, "m_ChangeState") == 1);	// Init is done: TopMenu
		return ex;
	}

	// An exchange (two Green Leaves for a Stamina Drink) ends in FinishExchange with the holdings downloaded
	// again; an exchange the running event does not hold is answered "NG": the NG state, nothing exchanged.
	[Fact]
	public void ItemExchangeAndItsNGReply()
	{
		ItemExchangeMain ex = ExchangeScreen(18141);
		ItemExchangeMain.ItemExchangeInfo info = (ItemExchangeMain.ItemExchangeInfo)Get(ex, "m_Info");
		Assert.Equal(2, info.data.Length);
		UserItemList items = (UserItemList)Get(ex, "m_UserItemList");
		Assert.Equal(new[] { 2, 1 }, new[] { items.data.ItemIDNum(1500), items.data.ItemIDNum(3300) });

		Set(ex, "m_SelectIdx", 0);
		Enter(ex, 4);		// RequestExchange, after the confirm's Yes
		Wait(() => StateOf(ex) == 5);
		Assert.Equal("Success", Get(ex, "m_ExchangeResult").ToString());
		Assert.Equal(new[] { 0, 2 }, new[] { items.data.ItemIDNum(1500), items.data.ItemIDNum(3300) });

		info.data[1].event_id = 2;		// an exchange of an event that is not running
		Set(ex, "m_SelectIdx", 1);
		Enter(ex, 4);
		Wait(() => StateOf(ex) == 6);
		Assert.Equal(AllText.GetString(AllText.ItemExchange_EventError), Get(ex, "m_NGText"));
		Assert.Equal(1, Owned(3500));
	}

	// An exchange the user cannot pay for is answered "ERROR": a failed exchange with code 10000.
	[Fact]
	public void ExchangeWithoutTheMaterialsFails()
	{
		ItemExchangeMain ex = ExchangeScreen(18142);
		Set(ex, "m_SelectIdx", 0);
		Enter(ex, 4);
		Wait(() => StateOf(ex) == 5);
		Enter(ex, 4);
		Wait(() => StateOf(ex) == 5);
		Assert.Equal("Failed", Get(ex, "m_ExchangeResult").ToString());
		Assert.Equal(10000, Get(ex, "m_ErrCode"));
	}

	// The reward and cost names the exchange screen shows: a count follows an item's or a monster's name and
	// goes in front of gold and summon points; no count shows the name alone.
	[Fact]
	public void ExchangeItemNames()
	{
		LogIn(18143);
		string x = AllText.GetString(AllText.CommonKakeru);
		Assert.Equal("Stamina Drink" + x + "2", ItemExchangeMain.GetItemName(0, 3300, 2));
		Assert.Equal("300" + AllText.GetString(AllText.CommonMoneyName), ItemExchangeMain.GetItemName(1, 0, 300));
		Assert.Equal(MonsterTbl.Instance.GetData(35).Name + x + "1", ItemExchangeMain.GetItemName(2, 35, 1));
		Assert.Equal("5" + AllText.GetString(AllText.CommonSummonPoint), ItemExchangeMain.GetItemName(3, 0, 5));
		Assert.Equal("Stamina Drink", ItemExchangeMain.GetItemName(0, 3300));
	}
}
